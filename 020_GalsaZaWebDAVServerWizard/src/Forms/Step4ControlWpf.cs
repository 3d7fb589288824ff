/*
 * Chooses the authentication type for the generated server. Entering reads the project's
 * authentication mode, the ACL, CalDAV/CardDAV and hosting settings, and whether web.config
 * declares a membership provider. From these it decides which radio buttons are usable, then tries
 * to leave an enabled one selected. SetSettings maps the selection to AuthenticationType. Picking
 * Digest may also rewrite membership provider attributes in web.config, after the user confirms,
 * so that passwords can be retrieved.
 */
using GalsaZa.WebDav.Server.SampleGenerator;
using GalsaZa.WebDAV.Server.Wizard.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace GalsaZa.WebDAV.Server.Wizard.Forms
{
    public partial class Step4ControlWpf : XstepWpf
    {
        private Dictionary<string, string> rbTexts = new Dictionary<string, string>(4);

        public Step4ControlWpf(ProcessingParams processingParams, Uri helpUrl)
            : base(helpUrl)
        {
            InitializeComponents();
            pParams = processingParams;
            // For a VSIX implementation hosted in IIS, Basic and Digest are relabelled as combined
            // with Forms.
            if (processingParams.VsixImplementation && processingParams.Hosting == HostingEnvironment.IIS)
            {
                nameBasic.Text = "Forms + Basic.";
                nameDigest.Text = "Forms + Digest.";
            }
            // Anonymous is the starting selection; Entering may change it.
            rbAnonymous.IsChecked = true;
        }

        /// <summary>
        /// Being virtual, this lets a derived class replace how the controls are built, since the
        /// constructor calls it instead of InitializeComponent directly.
        /// </summary>
        protected virtual void InitializeComponents()
        {
            InitializeComponent();            
        }

        public override bool SetSettings()
        {
            if (rbBasic.IsChecked.Value)
            {
                pParams.AuthenticationType = AuthenticationType.Basic;
            }
            else if (rbAnonymous.IsChecked.Value)
            {
                pParams.AuthenticationType = AuthenticationType.None;
            }
            else if (rbDigest.IsChecked.Value)
            {
                pParams.AuthenticationType = AuthenticationType.Digest;
                // Digest also checks web.config and may modify it; declining that edit still lets
                // the step succeed.
                fixMembershipProviderParameters();
            }
            else if (rbWindows.IsChecked.Value)
            {
                pParams.AuthenticationType = AuthenticationType.Ntlm;
            }
            else
            {
                // Reached only when no radio button is checked, which Entering can leave when no
                // button is enabled.
                MessageBox.Show("Please choose an authentication type.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Adjust UI to get ready for the user input.
        /// </summary>
        public override void Entering()
        {
            // Mode strings are matched ignoring case; any value other than Forms or Windows falls
            // to the last branch.
            if (String.Equals(pParams.WebConfigAuthMode, "Forms", StringComparison.InvariantCultureIgnoreCase))
            {
                // Under Forms, Basic needs a membership provider, Digest needs one and no ACL,
                // Anonymous is closed when ACL is on, and Windows is not offered.
                bool correctMembershipProviderConfigured = hasCorrectMembershipProvider();

                rbAnonymous.IsEnabled = !pParams.ACL;
                rbBasic.IsEnabled = correctMembershipProviderConfigured;
                rbDigest.IsEnabled = correctMembershipProviderConfigured && !pParams.ACL;
                rbWindows.IsEnabled = false;

                lblAspNetForms.Visibility = lblNoteAspNetForms.Visibility = Visibility.Visible;
                lblAspNetWindows.Visibility = Visibility.Collapsed;
                lblNoteAspNetWindows.Visibility = !correctMembershipProviderConfigured ? Visibility.Visible : Visibility.Collapsed;
            }
            else if (String.Equals(pParams.WebConfigAuthMode, "Windows", StringComparison.InvariantCultureIgnoreCase))
            {
                rbAnonymous.IsEnabled = rbDigest.IsEnabled = rbBasic.IsEnabled = false;
                rbWindows.IsEnabled = true;
                rbWindows.IsChecked = true;

                lblAspNetForms.Visibility = lblNoteAspNetForms.Visibility = Visibility.Collapsed;
                lblAspNetWindows.Visibility = lblNoteAspNetWindows.Visibility = Visibility.Visible;
            }
            else //None or not set
            {
                bool correctMembershipProviderConfigured = hasCorrectMembershipProvider();

                rbAnonymous.IsEnabled = !pParams.ACL;
                // With no Forms or Windows mode, CalDAV or CardDAV opens Basic and Digest
                // regardless of provider or ACL, and preselects Basic.
                rbBasic.IsEnabled = rbDigest.IsEnabled = (correctMembershipProviderConfigured && !pParams.ACL) || pParams.CalDav || pParams.CardDav;
                rbBasic.IsChecked = pParams.CalDav || pParams.CardDav;
                lblAspNetForms.Visibility = lblNoteAspNetForms.Visibility = lblAspNetWindows.Visibility = Visibility.Collapsed;
                lblNoteAspNetWindows.Visibility = !correctMembershipProviderConfigured ? Visibility.Visible : Visibility.Collapsed;
            }

            //if current choice is not available - set Anonymous as default
            RadioButton[] rbs = new RadioButton[] { rbAnonymous, rbBasic, rbDigest, rbWindows}; 
            // Falls back when the selection is unusable. With nothing checked, Anonymous is
            // chosen; a disabled choice is swapped for the first enabled button in the order
            // Anonymous, Basic, Digest, Windows. Example: Forms mode with ACL on and no provider
            // disables all four, so Anonymous is unchecked and nothing stays selected.
            RadioButton currentSelected = rbs.Where(rb => rb.IsChecked.Value).FirstOrDefault();
            if (currentSelected == null)
            {
                currentSelected = rbAnonymous;
                rbAnonymous.IsChecked = true;
            }
            if (currentSelected != null && !currentSelected.IsEnabled)
            {
                currentSelected.IsChecked = false;
                RadioButton firstEnabled = rbs.Where(rb => rb.IsEnabled).FirstOrDefault();
                if (firstEnabled != null)
                {
                    firstEnabled.IsChecked = true;
                }
            }

            //override IIS Express settings to guide user toward most secure settings
            if (pParams.Hosting == HostingEnvironment.IIS)
            {
                // Under IIS the ASP.NET mode notes are hidden. This runs after the fallback above,
                // so it can override that selection.
                lblAspNetForms.Visibility = lblAspNetWindows.Visibility = Visibility.Collapsed ;
                lblNoteAspNetForms.Visibility = Visibility.Collapsed;

                // CalDAV or CardDAV under IIS forces Basic and closes Anonymous.
                if (pParams.CalDav || pParams.CardDav)
                {
                    rbAnonymous.IsChecked = rbAnonymous.IsEnabled = false;
                    rbBasic.IsChecked = true;
                }

                // Windows is enabled here but not selected, so in the all-disabled example above
                // the user must still pick it before SetSettings accepts the step.
                rbWindows.IsEnabled = true;//always enabled under IIS
            }
        }

        private bool hasCorrectMembershipProvider()
        {
            // Returns false only when web.config exists, loads, and has no
            // membership/providers/add element anywhere. A missing file, or a load error after its
            // message, counts as a provider being present.
            string webConfigPath = System.IO.Path.Combine(pParams.ProjectRootFolder, "web.config");
            if (System.IO.File.Exists(webConfigPath))
            {
                try
                {
                    System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                    doc.Load(webConfigPath);
                    System.Xml.XmlElement el = (System.Xml.XmlElement)doc.SelectSingleNode("//membership/providers/add");
                    return el != null;
                }
                catch (Exception ex)
                {
					MessageBox.Show("Could not check if compatible membership provider is configured: " + ex.Message);
                }
            }
            return true;
        }

        /// <summary>
        /// For Digest authentication ASP.NET membership provider must be able to retrieve password.
        /// Adjust membershipProvider settings in web.config enablePasswordRetrieval="true" requiresQuestionAndAnswer="false" passwordFormat="Clear".
        /// </summary>
        private void fixMembershipProviderParameters()
        {
            string webConfigPath = System.IO.Path.Combine(pParams.ProjectRootFolder, "web.config");
            if (System.IO.File.Exists(webConfigPath))
            {
                try
                {
                    System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                    doc.Load(webConfigPath);

                    string xpath = "//membership/providers/add";
                    bool fixNeeded = false;
                    // A fix is needed when any provider lacks enablePasswordRetrieval="true" or
                    // requiresQuestionAndAnswer="false", or uses a passwordFormat other than Clear
                    // or Encrypted; values are compared case-sensitively.
                    foreach (System.Xml.XmlElement el in doc.SelectNodes(xpath))
                    {
                        if (el.GetAttribute("enablePasswordRetrieval") != "true" || el.GetAttribute("requiresQuestionAndAnswer") != "false" || 
                            (el.GetAttribute("passwordFormat") != "Clear" && el.GetAttribute("passwordFormat") != "Encrypted"))
                        {
                            fixNeeded = true;
                            break;
                        }
                    }

                    string msg = "Digest authentication requires ASP.NET membership provider to be able to retrieve password. You can store password as clear text or as encrypted, but not as hash. "+
                        "In your web.config file enablePasswordRetrieval=\"true\", passwordFormat=\"Clear\" and requiresQuestionAndAnswer=\"false\" will be set. "+
                        "Make sure your ASP.NET membership provider supports password retrieval.\\n\\nSelect 'OK' to modify membership provider options in web.config. "+
                        "Select 'Cancel' if you wish to do this manually.";
                    // The literal holds an escaped backslash-n pair, which is turned into real
                    // line breaks here.
                    msg = msg.Replace("\\n",Environment.NewLine);
                    // When no fix is needed, no dialog appears. On OK, every provider is
                    // rewritten, so one already using Encrypted is switched to Clear, and the file
                    // is saved in place.
                    if (fixNeeded && MessageBox.Show(msg, "Confirm", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                    {
                        foreach (System.Xml.XmlElement el in doc.SelectNodes(xpath))
                        {
                            el.SetAttribute("enablePasswordRetrieval", "true");
                            el.SetAttribute("requiresQuestionAndAnswer", "false");
                            el.SetAttribute("passwordFormat", "Clear");
                        }
                        doc.Save(webConfigPath);
                    }
                }
                catch (Exception ex)
                {
					MessageBox.Show("Could not check if compatible membership provider is configured: " + ex.Message);
                }
            }
        }          

        private void linkBasicSsl_LinkClicked(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            // Starts a process for the link's address and marks the event handled, so WPF does not
            // also navigate.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }

    }
}
