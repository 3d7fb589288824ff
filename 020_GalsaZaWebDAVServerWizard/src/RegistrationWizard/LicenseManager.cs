using System;
using System.Reflection;
using System.IO;
using GalsaZa.WebDAV.Server.License;
using Microsoft.Win32;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Collections.Generic;
using GalsaZa.WebDAV.Server.Wizard.Generator;

namespace GalsaZa.WebDAV.Server.Wizard.RegistrationWizard
{
    /// <summary>
    /// Manages the registration process.
    /// </summary>
    public static class LicenseManager
    {
        private const string RegLicense = "License";

        /// <summary>
        /// Gets the license registered with the current version of the product.
        /// </summary>
        /// <returns>The license registered with the current version of the product.</returns>
        private static string GetLicenseFromReg()
        {
            string license = null;
            try
            {
                // CreateSubKey creates the key for this version if it is missing, so a first
                // lookup leaves an empty key behind.
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RegAppKey))
                {
                    license = (string)key.GetValue(RegLicense);
                }

                // Only a missing value falls back to other versions. An empty string is returned
                // as is.
                if (license == null)
                    license = GetOldLicense();

                return license;
            }
            catch (Exception ex)
            {
                // Errors are shown and null is returned, which sends GetLicense on to the wizard.
                MessageBox.Show(ex.ToString());
            }
            return null;
        }

        

        private static string GetOldLicense()
        {
            string license = null;
            // keyPath is the parent key. If it is missing, OpenSubKey returns null, and the
            // exception reaches the catch in GetLicenseFromReg.
            string keyPath = RegAppKey.Remove(RegAppKey.LastIndexOf("\\", StringComparison.Ordinal));
            string[] registredversions = Registry.CurrentUser.OpenSubKey(keyPath).GetSubKeyNames();
            if (registredversions.Length > 0)
            {
                // Select the most recent version of the product.
                string productKeyaname = RegAppKey.Substring(RegAppKey.LastIndexOf("\\", StringComparison.Ordinal) +1);
                // Keeps the product name before " (" so that keys for every version of it match.
                productKeyaname = productKeyaname.Remove(productKeyaname.IndexOf(" ("));
                List<string> registredversionsOfThisProduct = new List<string>();
                foreach (string versionKeyname in registredversions)
                {
                    if (versionKeyname.StartsWith(productKeyaname))
                        registredversionsOfThisProduct.Add(versionKeyname);
                }
                for(int i = registredversionsOfThisProduct.Count-1; i >=0 ; i--)
                {
                    RegistryKey key = Registry.CurrentUser.OpenSubKey(Path.Combine(keyPath, registredversionsOfThisProduct[i]));
                    license = (string)key.GetValue(RegLicense);
                    if (!string.IsNullOrEmpty(license))
                    {
                        try
                        {
                            // Running the check on the thread pool keeps the blocking Wait from
                            // deadlocking on the UI thread. Failures arrive wrapped in
                            // AggregateException.
                            Task.Run(() => LicenseValidator.CheckLicenseIsValidAsync(license)).Wait();
                            // Older license is ok, move it onto new key
                            SaveLicenseToReg(license);
                        }
                        catch
                        {
                            // A license that fails validation is skipped, and the search goes on
                            // with the next key.
                            continue;
                        }
                        break;
                    }
                }
            }
            return license;
        }

        /// <summary>
        /// Gets the license for the current product version. If license doesn't exist runs the registration wizard. If license is invalid or user canceled the 
        /// registration process then returns <see langword="null" />.
        /// </summary>
        /// <param name="standAlone">The specified value indicates whether product is run as a stand-alone application or as an MSI Custom Action. License wizard 
        /// form is shown in the taskbar if the product is run as a stand-alone application.</param>
        /// <returns>The license for the current product version.</returns>
        public static string GetLicense(bool standAlone)
        {
            string license;

            // In stand-alone mode the stored license is ignored and the wizard always runs.
            if (!standAlone)
            {
                license = GetLicenseFromReg();
                if (!string.IsNullOrEmpty(license))
                {
                    try
                    {
                        Task.Run(() => LicenseValidator.CheckLicenseIsValidAsync(license)).Wait();
                        return license;
                    }
                    catch (Exception ex)
                    {
                        // Wait wraps the validator's exception, so its inner message is the one
                        // shown.
                        UrlMessageBox.Show(null, ex.InnerException != null ? ex.InnerException.Message : ex.Message,
                            RegistrationForm.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            // Reached in stand-alone mode, when no license is stored, or when the stored one
            // failed validation.
            license = RunRegistrationWizard(standAlone); 
            if(string.IsNullOrEmpty(license))
            {
                return null;
            }
            else
            {
                try
                {
                    Task.Run(() => LicenseValidator.CheckLicenseIsValidAsync(license)).Wait();
                }
                catch (Exception ex)
                {
                    UrlMessageBox.Show(null, ex.InnerException != null ? ex.InnerException.Message : ex.Message,
                        RegistrationForm.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return null;
                }

                // Only a license that passed validation is stored. A failed save is reported but
                // the license is still returned.
                SaveLicenseToReg(license);
                return license;
            }
        }

        /// <summary>
        /// Runs the registration wizard and returns the new valid license or <see langword="null" /> if user cancelled the registration process.
        /// </summary>
        /// <param name="standAlone">The specified value indicates whether product is run as a stand-alone application or as an MSI Custom Action. License wizard 
        /// form is shown in the taskbar if the product is run as a stand-alone application.</param>
        /// <returns>The new valid license or <see langword="null" /> if user cancelled the registration process.</returns>
        public static string RunRegistrationWizard(bool standAlone)
        {
            RegistrationForm registrationForm = new RegistrationForm();
            registrationForm.ShowInTaskbar = standAlone;
            registrationForm.ShowDialog();
            // Null or empty when the user cancelled.
            return registrationForm.License;
        }

        /// <summary>
        /// Saves the license to the registry, overwriting any existing value.
        /// </summary>
        /// <param name="license">The license to save to the registry.</param>
        private static void SaveLicenseToReg(string license)
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RegAppKey))
                {
                    {
                        // Overwrite license if exists.
                        key.SetValue(RegLicense, license);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        private static string serverVersion = null;
        /// <summary>
        /// Gets or set product version.
        /// </summary>
        public static string ServerVersion
        {
            get
            {
                if (serverVersion == null)
                {
                    serverVersion = Assembly.LoadFrom(Config.PathToGalsaZaWebDavDll).GetName().Version.ToString().TrimEnd('0').TrimEnd('.');
                }
                return serverVersion;
            }
        }

        /// <summary>
        /// Computed once during type initialization, for example "SOFTWARE\GalsaZa\WebDAV Server
        /// Engine .NET (5.1.0)". It relies on serverVersion being declared above it. If the
        /// assembly load fails, the whole class fails to initialize.
        /// </summary>
        private static readonly string RegAppKey = @"SOFTWARE\GalsaZa\WebDAV Server Engine .NET (" + ServerVersion + ")";
    }
}
