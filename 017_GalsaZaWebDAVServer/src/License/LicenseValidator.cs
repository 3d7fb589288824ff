/*
 * Decides whether the server may run, using a license XML string or, when none is given, a trial
 * check. A license goes through three checks in a fixed order: CheckValidAsync parses it, matches
 * a product name and verifies the RSA signature over its Data element; CheckLicenseExpiredAsync
 * tests the expiration date or asks a remote service about subscriptions; CheckSupportExpiredAsync
 * compares the support or issue date with the build timestamp. The results live in static fields
 * shared by all callers, are refreshed at most hourly per license string, and become
 * InvalidLicenseException in CheckLicenseIsValidAsync.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Xml;


namespace GalsaZa.WebDAV.Server.License
{
    /// <summary>
    /// License validator.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class LicenseValidator
    {
        /// <summary>
        /// Time of the last full check; MinValue forces the first call to run all checks.
        /// </summary>
        static DateTime lastCheckTime = DateTime.MinValue;
        /// <summary>
        /// License string used in the last full check; a different string forces a recheck.
        /// </summary>
        static string lic = null;

        /// <summary>
        /// Cached results read by CheckLicenseIsValidAsync. All of them start in the failing state,
        /// so nothing passes before a check has run.
        /// </summary>
        static bool trialIsValid = false;
        static bool isValid = false;
        static bool isLicenseExpired = true;
        static bool isSupportExpired = true;

        /// <summary>
        /// Cutoffs kept for the obsolete-license message; MinValue in supportExpirationDate means
        /// no support date has been parsed.
        /// </summary>
        static DateTime issuedBefore = DateTime.MinValue;
        static DateTime supportExpirationDate = DateTime.MinValue;

        /// <summary>
        /// Set from the license by CheckValidAsync. type keeps "Evaluation" until a license
        /// supplies its own, and while it does, CheckLicenseModule allows every module.
        /// </summary>
        static string product = null;
        static string type = "Evaluation";

        /// <summary>
        /// Raw date strings set by CheckSupportExpiredAsync; being static, they keep their values
        /// between calls.
        /// </summary>
        static string strIssueDate = null;
        static string strSupportExpirationDate = null;

        /// <summary>
        /// Licensed modules, taken from the top-level modules element or, for bundle licenses, from
        /// the matching bundle item; null until a license with either has been parsed.
        /// </summary>
        internal static LicenseModule[] Modules { get; private set; }

        /// <summary>
        /// One entry of a bundle license: a product name and the modules it grants.
        /// </summary>
        private class BundleItem
        {
            public string Name { get; set; }
            public LicenseModule[] Modules { get; set; }
        }

        /// <summary>
        /// Builds the verifier from a fixed RSA public key, given as exponent and modulus, that is
        /// embedded in the code; CheckValidAsync uses it for the signature check.
        /// </summary>
        private static mRSACryptoServiceProvider GetProvider()
        {

            mRSACryptoServiceProvider RSA = new mRSACryptoServiceProvider();
            RSAParameters RSAKeyInfo = new RSAParameters();
            RSAKeyInfo.Exponent = Convert.FromBase64String("AQAB");
            RSAKeyInfo.Modulus = Convert.FromBase64String("wcNRNBwSLzpEJS6kXUbE0nqrrOQIQ26sAgWf3v88EQgXLTHY7Byb2WmV51VLrTTROeYEoSbTOfaFikTzf6J2+eqpPrI1ZwkbSyz5aRhNweGgGrmsR0xXXFlVJrBIn0h2f3XNrKgZCYG3M7hYU3zPSUfIZKmNT3FUOJMTTcS+ZRE=");
            RSA.ImportParameters(RSAKeyInfo);
            return RSA;
        }


        /// <summary>
        /// Returns whether the signature over the Data element verifies. It throws
        /// InvalidLicenseException when the XML cannot be parsed, a required field is missing or no
        /// accepted product name matches. As a side effect it fills the static product, type and
        /// Modules fields.
        /// </summary>
        private static async Task<bool> CheckValidAsync(string license, string[] productNames)
        {
            bool res = true;
            string licenseData = null;
            string signature = null;
            string licensedTo = null;

            bool canRead = false;

            List<BundleItem> bundleItems = new List<BundleItem>();

            try
            {
                // The first pass captures the Data element verbatim, tags included, because the
                // signature is checked over exactly that text.
                using (XmlReader reader = XmlReader.Create(new System.IO.StringReader(license), new XmlReaderSettings() { Async = true }))
                {
                    if (reader.ReadToFollowing("Data"))
                        licenseData = await reader.ReadOuterXmlAsync();
                }
                // The second pass walks every element in the document at any depth, so fields
                // nested inside Data are found as well.
                using (XmlReader reader = XmlReader.Create(new StringReader(license), new XmlReaderSettings() { Async = true }))
                {
                    await reader.MoveToContentAsync();
                    canRead = await reader.ReadAsync();
                    while (canRead)
                    {
                        canRead = false;
                        // ReadElementContentAsStringAsync already moves the reader past the
                        // element, so each case sets canRead to true to skip the extra ReadAsync
                        // at the bottom; without that, the next sibling element would be skipped.
                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            switch (reader.LocalName.ToLower())
                            {
                                case "signature":
                                    signature = await reader.ReadElementContentAsStringAsync();
                                    canRead = true;
                                    break;
                                case "product":
                                    product = (await reader.ReadElementContentAsStringAsync()).Trim();
                                    canRead = true;
                                    break;
                                case "licensedto":
                                    licensedTo = (await reader.ReadElementContentAsStringAsync()).Trim();
                                    canRead = true;
                                    break;
                                case "type":
                                    type = (await reader.ReadElementContentAsStringAsync()).Trim();
                                    canRead = true;
                                    break;
                                case "modules":
                                    string modules = (await reader.ReadElementContentAsStringAsync()).Trim();
                                    if (!string.IsNullOrEmpty(modules))
                                        Modules = modules?.Split(',').Select(m => (LicenseModule)Enum.Parse(typeof(LicenseModule), m.Trim())).ToArray();
                                    else
                                        Modules = new LicenseModule[] { };
                                    canRead = true;
                                    break;
                                case "bundle":
                                    // The bundle reader consumes everything up to the closing
                                    // bundle tag, so modules elements inside items never reach the
                                    // modules case above.
                                    bundleItems = await ReadBundleItemsAsync(reader);
                                    canRead = true;
                                    break;
                            }
                        }
                        if(!canRead)
                            canRead = await reader.ReadAsync();
                    }
                }

                // Any exception raised in this try block, including this one, is replaced by the
                // generic "Invalid license XML." message.
                if (licenseData == null || signature == null || product == null || licensedTo == null || type == null)
                    throw new InvalidLicenseException("Failed to parse license properties.");
            }
            catch
            {
                throw new InvalidLicenseException("Invalid license XML.");
            }

            bool productNameFound = false;

            // With bundle items, the product element is not compared: the first accepted name, in
            // productNames order, that names a bundle item wins, and that item's modules replace
            // Modules. Without a bundle, product must equal one of the names exactly,
            // case-sensitively.
            if (bundleItems.Count > 0)
            {
                foreach (string productName in productNames)
                {
                    if (bundleItems.Any(p => p.Name == productName))
                    {
                        Modules = bundleItems.First(p => p.Name == productName).Modules;
                        productNameFound = true;
                        break;
                    }
                }
            }
            else
            {
                foreach (string productName in productNames)
                {

                    if (product == productName)
                    {
                        productNameFound = true;
                        break;
                    }
                }
            }


            // The message quotes the product element even when the mismatch came from the bundle
            // items.
            if (!productNameFound)
                throw new InvalidLicenseException(@"This license was issued to be used with a different product: """ + product + @""".");

            res = true;
            mRSACryptoServiceProvider RSA = LicenseValidator.GetProvider();

            try
            {
                // The Data text is hashed as UTF-16 bytes (Encoding.Unicode), so the signer must
                // have used the same encoding. A malformed base64 signature or any other failure
                // gives false instead of an exception.
                res = RSA.VerifyData(Encoding.Unicode.GetBytes(licenseData), new mSHA1CryptoServiceProvider(), Convert.FromBase64String(signature));
            }
            catch
            {
                res = false;
            }
            return res;
        }

        /// <summary>
        /// Check if license passes it's expiration date. Returns True if it passes, False - otherwise.
        /// </summary>
        /// <param name="license">License XML.</param>
        /// <param name="productNames">Product names.</param>
        /// <returns></returns>
        private static async Task<bool> CheckLicenseExpiredAsync(string license, string[] productNames)
        {
            // id is read only for the subscription check below.
            string strExpirationDate = null;
            string id = null;
            bool canRead = false;
            bool isSubscription = false;

            using (XmlReader reader = XmlReader.Create(new StringReader(license), new XmlReaderSettings() { Async = true }))
            {
                await reader.MoveToContentAsync();
                canRead = await reader.ReadAsync();
                while (canRead)
                {
                    canRead = false;
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        switch (reader.LocalName.ToLower())
                        {
                            case "expirationdate":
                                strExpirationDate = (await reader.ReadElementContentAsStringAsync()).Trim();
                                canRead = true;
                                break;
                            case "id":
                                id = (await reader.ReadElementContentAsStringAsync()).Trim();
                                canRead = true;
                                break;
                            case "subscription":
                                // bool.Parse after ToLower accepts "true" or "false" in any case;
                                // any other text throws, and this method does not catch it.
                                isSubscription = bool.Parse((await reader.ReadElementContentAsStringAsync()).Trim().ToLower());
                                canRead = true;
                                break;
                        }
                    }
                    if(!canRead)
                        canRead = await reader.ReadAsync();
                }
            }

            // Subscription licenses skip the local date test and ask the remote service instead.
            if (isSubscription)
            {
                using (var client = new HttpClient())
                {
                    // Posts the license id and every accepted product name as a JSON body built by
                    // string concatenation, for example {"id":"...", "productNames": ["A","B"]}
                    // for two names.
                    var response = await client.PostAsync("https://www.vendor.example/api/subscriptionlicense/check", new StringContent("{\"id\":\"" + id + "\", \"productNames\": [" + string.Join(",",productNames.Select(s => string.Format("\"{0}\"", s))) +"]}", Encoding.UTF8, "application/json"));
                    if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        // The reply is split by hand rather than parsed as JSON: the braces are
                        // trimmed, the text is split on ,\" into pairs, and each pair is split on
                        // \": into key and value. For
                        // {"IsValid":true,"IsExpired":false,"ErrorMessage":null} this gives
                        // IsValid true, IsExpired false and ErrorMessage null, all as strings. A
                        // missing key throws KeyNotFoundException.
                        Dictionary<string, string> values = (await response.Content.ReadAsStringAsync()).TrimStart('{').TrimEnd('}').Split(new string[] { ",\"" }, StringSplitOptions.RemoveEmptyEntries).ToDictionary(s => s.Split(new string[] { "\":" }, StringSplitOptions.RemoveEmptyEntries)[0].Trim().Trim('"'), v => v.Split(new string[] { "\":" }, StringSplitOptions.RemoveEmptyEntries)[1].Trim());
                        bool isValidResult = Convert.ToBoolean(values["IsValid"]);
                        if (!isValidResult || Convert.ToBoolean(values["IsExpired"]))
                        {

                            throw new InvalidLicenseException(values["ErrorMessage"]);
                        }
                        // false means not expired; an expired or invalid subscription throws
                        // instead of returning true, carrying the service's message.
                        return false;
                    }
                    else
                    {
                        // Any status other than 200 throws, with the response body appended to the
                        // message.
                        throw new InvalidLicenseException("Unable to validate subscription license. " + await response.Content.ReadAsStringAsync());
                    }
                }
            }
            else
            {
                if (strExpirationDate != null)
                {
                    DateTime expirationDate;
                    try
                    {
                        // An empty ExpirationDate means the license never expires; dates are
                        // parsed with en-US rules, so the month comes before the day.
                        expirationDate = strExpirationDate == "" ? DateTime.MaxValue : DateTime.Parse(strExpirationDate, new System.Globalization.CultureInfo("en-US"));
                    }
                    catch
                    {
                        throw new InvalidLicenseException("Failed to parse ExpirationDate.");
                    }

                    // Compared with the local clock, unlike support expiry, which uses the build
                    // timestamp.
                    return expirationDate < DateTime.Now;
                }

                return false;
            }
        }

        /// <summary>
        /// Check if license has passed it's support expiration date or issue date. Returns True if it has expired, False - otherwise.
        /// </summary>
        /// <param name="license">License XML.</param>
        /// <returns>True if support period has expired.</returns>
        private static async Task<bool> CheckSupportExpiredAsync(string license)
        {
            bool isSubscription = false;

            using (XmlReader reader = XmlReader.Create(new StringReader(license), new XmlReaderSettings() { Async = true }))
            {
                // Only elements from the start of Data onward are scanned.
                if (reader.ReadToFollowing("Data"))
                {
                    await reader.MoveToContentAsync();
                    bool canRead = await reader.ReadAsync();
                    while (canRead)
                    {
                        canRead = false;
                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            switch (reader.LocalName.ToLower())
                            {

                                case "issuedate":
                                    strIssueDate = (await reader.ReadElementContentAsStringAsync()).Trim();
                                    canRead = true;
                                    break;
                                case "supportexpirationdate":
                                    strSupportExpirationDate = (await reader.ReadElementContentAsStringAsync()).Trim();
                                    canRead = true;
                                    break;
                                case "subscription":
                                    isSubscription = bool.Parse((await reader.ReadElementContentAsStringAsync()).Trim().ToLower());
                                    canRead = true;
                                    break;
                            }
                        }
                        if (!canRead)
                            canRead = await reader.ReadAsync();
                    }
                }
            }

            // Subscription licenses never count as support-expired.
            if (isSubscription)
            {
                return false;
            }

            // An explicit SupportExpirationDate takes precedence over the issue-date rule below.
            if (!string.IsNullOrEmpty(strSupportExpirationDate))
            {
                try
                {
                    supportExpirationDate = DateTime.Parse(strSupportExpirationDate, new System.Globalization.CultureInfo("en-US"));
                }
                catch
                {
                    throw new InvalidLicenseException("Failed to parse SupportExpirationDate.");
                }

                // Support is judged against the build time of this assembly rather than today, so
                // a license keeps working with builds made before its cutoff at any current date.
                return supportExpirationDate <= LicenseValidator.GetLinkerTimestamp();
            }

            // Relies on the static type set by CheckValidAsync, so that check must run first. A
            // non-evaluation license without a support date gets one year plus one day from its
            // issue date, and a build stamped on or after that day counts as expired.
            if (type.ToLower() != "evaluation")
            {
                DateTime issueDate;
                try
                {
                    // A missing IssueDate element leaves strIssueDate null, which DateTime.Parse
                    // rejects, so the result is "Failed to parse IssueDate."
                    issueDate = strIssueDate == "" ? DateTime.MaxValue : DateTime.Parse(strIssueDate, new System.Globalization.CultureInfo("en-US"));
                }
                catch
                {
                    throw new InvalidLicenseException("Failed to parse IssueDate.");
                }
                issuedBefore = issueDate.AddYears(1).AddDays(1);

                return issuedBefore <= LicenseValidator.GetLinkerTimestamp();
            }

            return false;
        }

        /// <summary>
        /// Parses Build.Timestamp with en-US rules; a value that does not parse throws
        /// FormatException.
        /// </summary>
        private static DateTime GetLinkerTimestamp()
        {
            return DateTime.Parse(Build.Timestamp, new System.Globalization.CultureInfo("en-US"));
        }

        /// <summary>
        /// Checks if license is valid.
        /// </summary>
        /// <param name="license">License XML.</param>
        /// <exception cref="InvalidLicenseException">License Invalid, expired or support has expired.</exception>
        public static Task CheckLicenseIsValidAsync(string license)
        {
            // Accepts any of three fixed product names, tried in this order.
            return CheckLicenseIsValidAsync(license, new string[] { "GalsaZa WebDAV Server .Net", "GalsaZa WebDAV Server .Net v3", "GalsaZa WebDAV Server .Net v2" });
        }

        public static void CheckLicenseModule(LicenseModule module)
        {
            // Evaluation licenses, and the state before any license has been parsed, allow every
            // module; any other type needs the module listed in Modules. The type comparison
            // ignores case.
            if (!type.Equals("Evaluation", StringComparison.OrdinalIgnoreCase))
            {
                if (Modules == null || !Modules.Contains(module))
                    throw new InvalidLicenseException(string.Format("The license does not support {0} module. To get a new trial license with iCalendar and vCard support please log-in here: http://www.vendor.example/server/download/", module));
            }

        }

        /// <summary>
        /// Checks if license is valid.
        /// </summary>
        /// <param name="license">License XML.</param>
        /// <param name="productNames">Product names. May not be NULL</param>
        /// <exception cref="InvalidLicenseException">License Invalid, expired or support has expired.</exception>
        public static async Task CheckLicenseIsValidAsync(string license, string[] productNames)
        {
            // Full checks run when the cached result is more than an hour old or the license
            // string has changed; otherwise the cached flags below decide. If a check throws, lic
            // and lastCheckTime are not updated, so the next call checks again.
            if (lastCheckTime.AddHours(1) < DateTime.Now || license != lic)
            {
                if (!string.IsNullOrEmpty(license))
                {

                    // Order matters: CheckSupportExpiredAsync reads the type set by
                    // CheckValidAsync. A false signature does not stop the later checks from
                    // running.
                    isValid = await LicenseValidator.CheckValidAsync(license, productNames);
                    isLicenseExpired = await LicenseValidator.CheckLicenseExpiredAsync(license, productNames);
                    isSupportExpired = await CheckSupportExpiredAsync(license);
                }
                else
                {
                    try
                    {
                        // With no license, the trial is checked by the first product name and the
                        // first suitable network adapter address. An empty productNames array
                        // throws here, and the catch below turns that into an invalid trial.
                        string macAddress = GetMACAddress();
                        if (!string.IsNullOrEmpty(macAddress))
                        {
                            using (var client = new HttpClient())
                            {
                                var response = await client.PostAsync("https://www.vendor.example/api/license/checktriallicense", new StringContent("{ProductName: \"" + productNames[0] + "\", MacAddress: \"" + macAddress + "\"}", Encoding.UTF8, "application/json"));
                                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                                {
                                    // The body must read "true" or "false"; anything else makes
                                    // Convert.ToBoolean throw, which marks the trial invalid.
                                    trialIsValid = Convert.ToBoolean(await response.Content.ReadAsStringAsync());
                                }
                                else
                                {
                                    throw new InvalidLicenseException("Unable to validate subscription license. " + await response.Content.ReadAsStringAsync());
                                }
                            }
                        }
                        else
                            trialIsValid = false;
                    }
                    catch
                    {
                        // Every failure here, including network errors and the exception thrown
                        // above, marks the trial invalid instead of propagating.
                        trialIsValid = false;
                    }
                }

                // Reached only when no check has thrown.
                lic = license;
                lastCheckTime = DateTime.Now;
            }

            if (!string.IsNullOrEmpty(license))
            {
                // Failures are reported in a fixed order: signature, then expiry, then support.
                if (!isValid)
                    throw new InvalidLicenseException("Invalid license signature.");
                if (isLicenseExpired)
                    throw new InvalidLicenseException("License expired.");
                if (isSupportExpired)
                    throw new InvalidLicenseException(
                        string.Format("The license is obsolete. Your license works with updates issued before {0}. " +
                                      "For more information about license upgrade please visit " +
                                      "http://www.vendor.example/pricing/upgrade",
                                      (supportExpirationDate != DateTime.MinValue ? supportExpirationDate : issuedBefore).ToString("D")));
            }
            else
            {
                if (!trialIsValid)
                    throw new InvalidLicenseException("Trial period has expired. To continue evaluation download a 1-month trial license. Please follow this link: http://www.vendor.example/server/download/");
            }
        }

        private static string GetMACAddress()
        {
            // Takes the first adapter that is up, whose description lacks "Virtual"
            // (case-sensitive) and whose address is not empty; returns null when none qualifies,
            // which skips the remote trial check.
            return (from ni in NetworkInterface.GetAllNetworkInterfaces().Where(ni => ni.OperationalStatus == OperationalStatus.Up && !ni.Description.Contains("Virtual")) select ni.GetPhysicalAddress().ToString()).Where(ad => !string.IsNullOrEmpty(ad)).FirstOrDefault();
        }

        /// <summary>
        /// Expects the reader on the bundle start element and leaves it on the bundle end element;
        /// for each item it collects the name and modules until the item's end tag.
        /// </summary>
        private static async Task<List<BundleItem>> ReadBundleItemsAsync(XmlReader reader)
        {
            List<BundleItem> bundleItems = new List<BundleItem>();
            while (await reader.ReadAsync())
            {
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName.Equals("item", StringComparison.OrdinalIgnoreCase))
                {
                    BundleItem bundleItem = new BundleItem();
                    bool canRead = await reader.ReadAsync();
                    while (canRead)
                    {
                        canRead = false;
                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            switch (reader.LocalName.ToLower())
                            {
                                case "name":
                                    bundleItem.Name = (await reader.ReadElementContentAsStringAsync()).Trim();
                                    canRead = true;
                                    break;
                                case "modules":
                                    string moduleContent = (await reader.ReadElementContentAsStringAsync()).Trim();
                                    // Unlike the top-level modules element, empty entries and
                                    // unknown module names are dropped here instead of failing the
                                    // parse: "A,,Bogus" keeps only A, provided A is a defined
                                    // module.
                                    bundleItem.Modules = moduleContent.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                                        .Select(m => m.Trim())
                                        .Where(m => Enum.TryParse(m, out LicenseModule _))
                                        .Select(m => (LicenseModule)Enum.Parse(typeof(LicenseModule), m))
                                        .ToArray();
                                    canRead = true;
                                    break;
                            }
                        }
                        else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName.Equals("item", StringComparison.OrdinalIgnoreCase))
                        {
                            bundleItems.Add(bundleItem);
                            break;
                        }
                        if (!canRead)
                            canRead = await reader.ReadAsync();
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName.Equals("bundle", StringComparison.OrdinalIgnoreCase))
                {
                    break;
                }
            }

            return bundleItems;
        }
    }
}
