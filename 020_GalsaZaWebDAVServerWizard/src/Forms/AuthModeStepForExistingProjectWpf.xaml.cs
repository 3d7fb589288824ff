/*
 * Lets the user pick how an existing web project authenticates, and records the choice in the
 * shared ProcessingParams (pParams). The constructor sets defaults. Entering enables, disables and
 * re-checks the radio buttons and the Basic/Digest/MSOFBA check boxes from what pParams reports
 * about web.config, OWIN startup code, ACL, CalDAV/CardDAV and .NET Core. The checked-changed
 * handlers adjust the same controls while the page is loaded. SetSettings turns the checked
 * controls into AuthenticationType flags and, for Digest outside OWIN mode, may rewrite web.config
 * after asking the user. Both web.config helpers load the file with XmlDocument and query
 * //membership/providers/add.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;

using GalsaZa.WebDav.Server.SampleGenerator;
using System.Windows.Navigation;
using System.Diagnostics;

namespace GalsaZa.WebDAV.Server.Wizard.Forms
{
    /// <summary>
    /// A wizard step that allows to choose authentication mode for an already existing project.
    /// </summary>
    public partial class AuthModeStepForExistingProjectWpf : XstepWpf
    {
        /// <summary>
        /// Read by the handlers and Entering to keep MSOFBA off and unchecked when the wizard
        /// builds a CalDAV/CardDAV server.
        /// </summary>
        WizardType wizardType;

        private Dictionary<string, string> rbTexts = new Dictionary<string, string>(4);

        /// <summary>
        /// Creates a step.
        /// </summary>
        public AuthModeStepForExistingProjectWpf(ProcessingParams processingParams, WizardType wizardType, Uri helpUrl)
            : base(helpUrl)
        {
            // Runs through the virtual InitializeComponents so a derived class can replace control
            // creation. It runs before wizardType and pParams are assigned, so an override must
            // not read them.
            InitializeComponents();
            this.wizardType = wizardType;
            pParams = processingParams;

            // Anonymous is the default. The CalDAV/CardDAV wizard replaces it with Forms/Cookies
            // plus Basic and makes Anonymous and MSOFBA unavailable.
            rbAnonymous.IsChecked = true;
            if (wizardType ==  WizardType.CalDAVCardDAVServer)
            {
                cbMsofba.IsEnabled = rbAnonymous.IsEnabled = false;
                rbFormsCookies.IsChecked = cbBasic.IsChecked = true;
                cbDigest.IsChecked = cbMsofba.IsChecked = false;
            }
        }

        protected virtual void InitializeComponents()
        {
            InitializeComponent();
        }

        void OnCbBasic_CheckedChanged(object sender, EventArgs args)
        {
            if (this.IsLoaded) //needed to prevent error on jumping between pages
            {
                // Basic and Digest exclude each other: checking one clears the other, and
                // EnableOrDisableCheckButtons then reapplies the Forms/Cookies dependency.
                if (cbBasic.IsChecked.Value)
                {
                    cbDigest.IsChecked = false;
                }

                EnableOrDisableCheckButtons();
            }
        }

        void OnCbDigest_CheckedChanged(object sender, EventArgs args)
        {
            if (this.IsLoaded) //needed to prevent error on jumping between pages
            {
                if (cbDigest.IsChecked.Value)
                {
                    cbBasic.IsChecked = false;
                }
                EnableOrDisableCheckButtons();
            }
        }

        void OnRbFormsCookies_CheckedChanged(object sender, EventArgs args)
        {
            if (this.IsLoaded) //needed to prevent error on jumping between pages
            {
                // In OWIN mode all three boxes need Forms/Cookies checked and the Startup.Auth,
                // IdentityConfig and IdentityModels files found; a web site project does not need
                // IdentityModels. For example, IsStartupAuthFound true and IsIdentityConfigFound
                // false disables all three.
                if (pParams.IsOwinAuthMode == true)
                {
                    bool enabled = rbFormsCookies.IsChecked.Value && pParams.IsStartupAuthFound && pParams.IsIdentityConfigFound && (pParams.IsIdentityModelsFound || pParams.IsWebSite);
                    enabled = pParams.IsNetCore ? false : enabled; // Digest requires IIdentity interface, that is not supported in ASP.NET Core
                    cbBasic.IsEnabled = enabled;
                    cbDigest.IsEnabled = enabled;
                    cbMsofba.IsEnabled = enabled;
                }
                else if (!pParams.IsNetCore)
                {
                    // Outside OWIN and .NET Core, ACL combined with Forms mode in web.config
                    // disables Digest unless CalDav or CardDav is set. It always disables MSOFBA.
                    bool enabled = rbFormsCookies.IsChecked.Value;
                    bool aclFormsMode = pParams.ACL && String.Equals(pParams.WebConfigAuthMode, "Forms", StringComparison.InvariantCultureIgnoreCase);
                    cbBasic.IsEnabled = enabled;
                    cbDigest.IsEnabled = enabled && (!aclFormsMode || pParams.CalDav || pParams.CardDav);
                    cbMsofba.IsEnabled = enabled && !aclFormsMode && wizardType != WizardType.CalDAVCardDAVServer;
                }

                // For .NET Core this overrides both branches above: MSOFBA is enabled and checked
                // unless this is the CalDAV/CardDAV wizard, and Basic and Digest are turned off
                // and unchecked.
                if (pParams.IsNetCore)
                {
                    bool msofbaAllowed = wizardType != WizardType.CalDAVCardDAVServer;
                    cbMsofba.IsEnabled = msofbaAllowed; // IIS Express supports it
                    cbMsofba.IsChecked = msofbaAllowed;
                    cbBasic.IsEnabled = cbDigest.IsEnabled =  false;
                    cbBasic.IsChecked = cbDigest.IsChecked = false;
                }

                // The warning shows only in OWIN mode with Forms/Cookies checked and one of the
                // files required at the branch above missing.
                if (rbFormsCookies.IsChecked.Value && (!pParams.IsStartupAuthFound || !pParams.IsIdentityConfigFound || (!pParams.IsIdentityModelsFound && !pParams.IsWebSite)) && pParams.IsOwinAuthMode)
                {
                    lblNecessaryConfigFilesNotFound.Visibility = Visibility.Visible;
                }
                else
                {
                    lblNecessaryConfigFilesNotFound.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Enable or disable check buttons depending on authentication type
        /// </summary>
        private void EnableOrDisableCheckButtons()
        {
            // Basic and Digest are disabled when Forms/Cookies is not selected, and keep any
            // restriction already applied to them.
            cbBasic.IsEnabled = rbFormsCookies.IsChecked.Value && cbBasic.IsEnabled;
            // Because each box is ANDed with its own current state, this can only turn boxes off.
            // Only Entering and OnRbFormsCookies_CheckedChanged turn them back on.
            cbDigest.IsEnabled = rbFormsCookies.IsChecked.Value && cbDigest.IsEnabled;
        }

        /// <summary>
        /// Read processing parameters value from step controls and put it to the processingParams object.
        /// </summary>
        public override bool SetSettings()
        {
            // Radios are tested in the order Anonymous, Windows, Forms/Cookies, so the first
            // checked one decides the base scheme.
            if (rbAnonymous.IsChecked.Value)
            {
                pParams.AuthenticationType = AuthenticationType.None;
            }
            else if (rbWindows.IsChecked.Value)
            {
                pParams.AuthenticationType = AuthenticationType.Ntlm;
            }
            else if (rbFormsCookies.IsChecked.Value)
            {
                // Extra schemes are OR-ed onto the Cookies flag. Basic is tested first, so it wins
                // if both boxes are checked. For example, Forms/Cookies with Basic and MSOFBA
                // gives Cookies|Basic|Msofba.
                pParams.AuthenticationType = AuthenticationType.Cookies;
                if (cbBasic.IsChecked.Value)
                {
                    pParams.AuthenticationType |= AuthenticationType.Basic;
                }
                else if (cbDigest.IsChecked.Value)
                {
                    pParams.AuthenticationType |= AuthenticationType.Digest;
                    // In OWIN mode web.config membership settings are left alone, and only the
                    // flag is recorded.
                    if (!pParams.IsOwinAuthMode)
                    {
                        //We need to fix membership provider parameters in web.config file to support digest.
                        fixMembershipProviderParameters();
                    }
                }
                if (cbMsofba.IsChecked.Value)
                {
                    pParams.AuthenticationType |= AuthenticationType.Msofba;
                }
            }
            else
            {
                // With no radio checked, AuthenticationType is left unchanged and false is
                // returned.
                MessageBox.Show("Please choose an authentication type.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks membership provider in web.config file. 
        /// Fixes web.config file if digest authtype and incorrect membership provider paramethers are used.
        /// </summary>
        private void fixMembershipProviderParameters()
        {
            // Looks only for web.config in ProjectRootFolder. If that file is absent, the method
            // does nothing.
            string webConfigPath = Path.Combine(pParams.ProjectRootFolder, "web.config");
            if (File.Exists(webConfigPath))
            {
                try
                {
                    XmlDocument cfgDoc = new XmlDocument();
                    cfgDoc.Load(webConfigPath);
                    string xpath = @"//membership/providers/add";

                    bool modified = false;

                    // The loop stops at the first provider that needs a change. Because && binds
                    // tighter than ||, passwordFormat counts as wrong only when it is neither
                    // Clear nor Encrypted. For example, passwordFormat="Hashed" with the other two
                    // attributes already correct is still flagged. A missing attribute reads as an
                    // empty string and is flagged too.
                    foreach (XmlElement providerNode in cfgDoc.SelectNodes(xpath))
                    {
                        if (providerNode.GetAttribute("enablePasswordRetrieval") != "true" ||
                            providerNode.GetAttribute("requiresQuestionAndAnswer") != "false" ||
                            providerNode.GetAttribute("passwordFormat") != "Clear" && providerNode.GetAttribute("passwordFormat") != "Encrypted")
                        {
                            modified = true;
                            break;
                        }
                    }

                    // The literal backslash-n pairs in the text are replaced with real line breaks
                    // before display.
                    string message = "Digest authentication requires ASP.NET membership provider to be able to retrieve password. You can store password as clear text or as encrypted, but not as hash. In your web.config file enablePasswordRetrieval=\"true\", passwordFormat=\"Clear\" and requiresQuestionAndAnswer=\"false\" will be set. Make sure your ASP.NET membership provider supports password retrieval.\\n\\nSelect 'OK' to modify membership provider options in web.config. Select 'Cancel' if you wish to do this manually.".Replace("\\n", Environment.NewLine);

                    if (modified)
                    {
                        if (MessageBox.Show(message, "Confirm", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                        {
                            // On OK every provider is rewritten, including ones that already
                            // complied, so Encrypted becomes Clear. The file is saved once. Cancel
                            // leaves the file untouched.
                            foreach (XmlElement providerNode in cfgDoc.SelectNodes(xpath))
                            {
                                providerNode.SetAttribute("enablePasswordRetrieval", "true");
                                providerNode.SetAttribute("requiresQuestionAndAnswer", "false");
                                providerNode.SetAttribute("passwordFormat", "Clear");
                            }
                            cfgDoc.Save(webConfigPath);
                        }
                    }

                }
                catch(Exception ex)
                {
                    // A load, parse or save error is only shown to the user. SetSettings still
                    // returns true with the Digest flag set.
                    MessageBox.Show("Could not check if compatible membership provider is configured: " + ex.Message);
                }
            }

        }


        /// <summary>
        /// Is executed when user goes to the step. Enables or desables options depending on web.config file.
        /// </summary>
        public override void Entering()
        {
            // The branches compare the web.config authentication mode case-insensitively. The last
            // else also covers a null mode and None without OWIN.
            if (String.Equals(pParams.WebConfigAuthMode, "Forms", StringComparison.InvariantCultureIgnoreCase))
            {
                // In Forms mode Windows is unavailable, ACL removes Anonymous, and Forms/Cookies
                // plus its boxes need a membership provider entry.
                bool isProviderCorrect = hasCorrectMembershipProvider();

                rbAnonymous.IsEnabled = !pParams.ACL;

                rbFormsCookies.IsEnabled = isProviderCorrect;
                cbBasic.IsEnabled = rbFormsCookies.IsChecked.Value && isProviderCorrect;
                // With ACL, Digest stays usable only for CalDAV or CardDAV projects. MSOFBA below
                // is blocked by ACL in every case.
                if (pParams.CalDav || pParams.CardDav)
                {
                    cbDigest.IsEnabled = rbFormsCookies.IsChecked.Value && isProviderCorrect;
                }
                else
                {
                    cbDigest.IsEnabled = rbFormsCookies.IsChecked.Value && isProviderCorrect && !pParams.ACL;
                }

                cbMsofba.IsEnabled = rbFormsCookies.IsChecked.Value && isProviderCorrect && !pParams.ACL;

                rbWindows.IsEnabled = false;
                lblAspNetWindows.Visibility = Visibility.Collapsed;
                lblNoteAspNetWindows.Visibility = isProviderCorrect ? Visibility.Collapsed : Visibility.Visible;
            }
            else if (String.Equals(pParams.WebConfigAuthMode, "Windows", StringComparison.InvariantCultureIgnoreCase))
            {
                // Windows mode in web.config forces the Windows radio and disables every other
                // option.
                rbAnonymous.IsEnabled = false;
                cbDigest.IsEnabled = false;
                cbBasic.IsEnabled = false;
                rbFormsCookies.IsEnabled = false;
                cbMsofba.IsEnabled = false;
                rbWindows.IsEnabled = true;
                rbWindows.IsChecked = true;
                lblAspNetWindows.Visibility = lblNoteAspNetWindows.Visibility = Visibility.Visible;
            }
            else if (String.Equals(pParams.WebConfigAuthMode, "None", StringComparison.InvariantCultureIgnoreCase) && pParams.IsOwinAuthMode)
            {
                // OWIN with mode None leaves radio availability as it was and ties the three boxes
                // only to Forms/Cookies being checked.
                cbBasic.IsEnabled = rbFormsCookies.IsChecked.Value;
                cbDigest.IsEnabled = rbFormsCookies.IsChecked.Value;
                cbMsofba.IsEnabled = rbFormsCookies.IsChecked.Value;

                rbWindows.IsEnabled = false;
            }
            else
            {
                if (pParams.WebConfigAuthMode == null || String.Equals(pParams.WebConfigAuthMode, "None", StringComparison.InvariantCultureIgnoreCase))
                {
                    rbWindows.IsEnabled = false;
                }

                // A null mode disables Forms/Cookies outright. Otherwise Forms/Cookies needs a
                // provider without ACL, or a CalDAV or CardDAV project.
                var CorrectMembershipProvider = hasCorrectMembershipProvider();

                if (pParams.WebConfigAuthMode == null)
                {
                    rbFormsCookies.IsEnabled = false;
                }
                else
                {
                    rbFormsCookies.IsEnabled = (CorrectMembershipProvider && !pParams.ACL) || pParams.CalDav || pParams.CardDav;
                }
                rbAnonymous.IsEnabled = !pParams.ACL;
                cbMsofba.IsEnabled = cbBasic.IsEnabled = cbDigest.IsEnabled = rbFormsCookies.IsChecked.Value && ((CorrectMembershipProvider && !pParams.ACL) || pParams.CalDav || pParams.CardDav);
                // Basic is pre-checked only when Forms/Cookies is checked for a CalDAV or CardDAV
                // project. Otherwise it is cleared.
                cbBasic.IsChecked = rbFormsCookies.IsChecked.Value && (pParams.CalDav || pParams.CardDav);
                lblAspNetWindows.Visibility = Visibility.Collapsed;
                lblNoteAspNetWindows.Visibility = CorrectMembershipProvider ? Visibility.Collapsed : Visibility.Visible;
            }

            // Repairs the selection after availability changes. With nothing checked, Anonymous is
            // chosen. If the checked radio is now disabled, the first enabled one in this order is
            // checked. For example, Forms/Cookies disabled with Anonymous enabled moves the choice
            // to Anonymous. If none is enabled, nothing stays checked and SetSettings reports it.
            RadioButton[] rbs = { rbAnonymous, rbFormsCookies, rbWindows }; // It is important to keep initial order the same as in wizard
            var checkedRb = rbs.Where(rb => rb.IsChecked.Value).FirstOrDefault();
            if (checkedRb == null) // If previous authmethod was missing in this setup, check anonymous
            {
                checkedRb = rbAnonymous;
                rbAnonymous.IsChecked = true;
            }
            if (checkedRb != null && !checkedRb.IsEnabled) // If currently checked button is not available, select first available
            {
                checkedRb.IsChecked = false;
                var firstEnabledRb = rbs.Where(rb => rb.IsEnabled).FirstOrDefault();
                if (firstEnabledRb != null)
                {
                    firstEnabledRb.IsChecked = true;
                }
            }

            // Only available if the appropriate config code is in the owin startup.
            if (pParams.IsOwinAuthMode && !pParams.IsFormsCookiesCodeExisting)
            {
                // The labels hidden here are recomputed just below from rbFormsCookies.IsEnabled,
                // which is now false, so they stay collapsed.
                lblAspNetForms.Visibility = lblNoteAspNetForms.Visibility = Visibility.Collapsed;
                rbFormsCookies.IsEnabled = false;
                MessageBox.Show("Forms/Cookies option is disabled becase 'app.UseCookieAuthentication' is not found in your Startup.Auth.cs");
            }

            // The Forms/Cookies labels follow the radio's final availability after every branch
            // above.
            lblAspNetForms.Visibility = lblNoteAspNetForms.Visibility = rbFormsCookies.IsEnabled ? Visibility.Visible : Visibility.Collapsed;


            //MSOFBA can't be added when creating a new CalDAV/CardDAV server
            if (wizardType == WizardType.CalDAVCardDAVServer)
            {
                // This runs after all branches, so no branch can leave MSOFBA on for this wizard.
                cbMsofba.IsEnabled = false;
                cbMsofba.IsChecked = false;
            }

            // Final override: on .NET Core, Basic and Digest are always off and unchecked when the
            // step is shown.
            if (pParams.IsNetCore)
            {
                cbBasic.IsEnabled = cbDigest.IsEnabled = false;
                cbBasic.IsChecked = cbDigest.IsChecked = false;
            }
        }


        /// <summary>
        /// Checks membership provider in web.config file.
        /// </summary>
        private bool hasCorrectMembershipProvider()
        {
            if (pParams.IsNetCore) 
                return true; // For NetCore we always have SQL as external backend

            string webConfigPath = Path.Combine(pParams.ProjectRootFolder, "web.config");
            // Returns true when web.config is missing or cannot be read, so Forms/Cookies is not
            // blocked by the check itself.
            if (File.Exists(webConfigPath))
            {
                try
                {
                    XmlDocument cfgDoc = new XmlDocument();
                    cfgDoc.Load(webConfigPath);
                    string xpath = @"//membership/providers/add";

                    var xmlElement = (XmlElement)cfgDoc.SelectSingleNode(xpath);

                    return xmlElement != null;
                }
                catch(Exception ex)
                {
                    MessageBox.Show("Could not check if compatible membership provider is configured: " + ex.Message);
                }
            }
            return true;
        }

        private void linkBasicSsl_LinkClicked(object sender, RequestNavigateEventArgs e)
        {
            // Opens the clicked link's absolute URI in a separate process. Setting Handled stops
            // the navigation event from going further in WPF.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }
    }
}
