/*
 * Wizard step that collects Google service-account credentials when the G Suite option is checked.
 * The user can type the account ID and private key, or pick a JSON key file whose client_email and
 * private_key fields fill the two text boxes. Toggling the checkbox enables or disables every
 * related control and writes the flag into the shared processing parameters. SetSettings checks
 * the values and copies them into those parameters when the step is committed, returning false to
 * keep the wizard on this step.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Dynamic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using GalsaZa.WebDav.Server.SampleGenerator;
using Microsoft.Win32;

namespace GalsaZa.WebDAV.Server.Wizard.Forms
{
    /// <summary>
    /// Interaction logic for EngineAndGSuiteWpf.xaml
    /// </summary>
    public partial class EngineAndGSuiteWpf : XstepWpf
    {

        /// <summary>
        /// Caption shared by every message box this step shows about key problems.
        /// </summary>
        private const string INVALID_KEY_ERROR_HEADER = "Invalid key.";
        

        public EngineAndGSuiteWpf(ProcessingParams processingParams, Uri helpUrl) : base(helpUrl)
        {
            InitializeComponent();

            this.pParams = processingParams;
        }

        public override bool SetSettings()
        {

            // Empty fields only raise a warning: OK carries on with whatever is filled in, and
            // Cancel keeps the user on this step.
            if (cbGSuite.IsChecked.Value
                &&
                (string.IsNullOrEmpty(tbGoogleServicePrivateKey.Text)  || string.IsNullOrEmpty(tbGoogleServiceAccountID.Text)))
            {
                if (MessageBox.Show(RS.GoogleServiceAccountMissedFieldsWarningMessage, INVALID_KEY_ERROR_HEADER, MessageBoxButton.OKCancel, MessageBoxImage.Exclamation) == MessageBoxResult.Cancel)
                {
                    return false;
                }
            }

            pParams.GSuite = cbGSuite.IsChecked.Value;
            if (cbGSuite.IsChecked.Value)
            {
                pParams.GoogleServiceAccountID = tbGoogleServiceAccountID.Text;
                // Carriage returns are stripped, so a key with Windows line endings is stored with
                // bare line feeds.
                pParams.GoogleServicePrivateKey = tbGoogleServicePrivateKey.Text.Replace("\r", "");
            }

            return true;
        }


        private void cbGSuite_CheckedChanged(object sender, EventArgs e)
        {
            // IsChecked changes fired while the XAML is still initializing arrive before the
            // window is loaded and are skipped, so pParams and sibling controls are touched only
            // afterwards.
            if (this.IsLoaded)
            {
                // Chained assignment copies the checkbox state to each related control's IsEnabled
                // and to pParams.GSuite in one statement.
                pParams.GSuite = btSelectKeyFile.IsEnabled = tbKeyPath.IsEnabled = lblSpecifyKeyFile.IsEnabled = lblKeyFile.IsEnabled = lbGoogleServiceAccountID.IsEnabled = tbGoogleServiceAccountID.IsEnabled = lbGoogleServicePrivateKey.IsEnabled = tbGoogleServicePrivateKey.IsEnabled = cbGSuite.IsChecked.Value;
            }
        }

        private void btSelectKeyFile_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "JSON files (*.json)|*.json";
            ofd.Title = "Select key file.";
            if (!string.IsNullOrEmpty(tbKeyPath.Text))
                ofd.InitialDirectory = tbKeyPath.Text;

            // ShowDialog returns a nullable bool, and Value is true only when the user confirmed a
            // file.
            if (ofd.ShowDialog().Value)
            {
                tbKeyPath.Text = ofd.FileName;

                try
                {
                    // The JObject is used dynamically, so a field that is absent from the file
                    // reads as null instead of throwing.
                    dynamic obj = ReadKeyFile(tbKeyPath.Text);

                    if (obj.client_email == null || obj.private_key == null)
                    {
                        MessageBox.Show(RS.GoogleServiceAccountMissedFieldsErrorMessage, INVALID_KEY_ERROR_HEADER);
                    }

                    tbGoogleServiceAccountID.Text = obj.client_email;
                    tbGoogleServicePrivateKey.Text = obj.private_key;
                }
                catch (JsonException)
                {
                    // Malformed JSON gets a format-specific message, while other failures, such as
                    // an unreadable file, show the exception text below.
                    MessageBox.Show(RS.WrongJsonFormatErrorMessage, INVALID_KEY_ERROR_HEADER);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, INVALID_KEY_ERROR_HEADER);
                }
            }
        }

        /// <summary>
        /// Parses the whole file into a JObject, and the using blocks close the reader and stream
        /// on return or on error.
        /// </summary>
        private static dynamic ReadKeyFile(string keyFilePath)
        {
            var serializer = new JsonSerializer();
            serializer.Converters.Add(new JavaScriptDateTimeConverter());
            serializer.NullValueHandling = NullValueHandling.Ignore;

            using (var sr = new StreamReader(keyFilePath))
            using (var reader = new JsonTextReader(sr))
            {
                return JObject.Load(reader);
            }
        }

        private void linkGSuiteServiceAccount_LinkClicked(object sender, RequestNavigateEventArgs e)
        {
            // Opens the link's absolute URI through the shell, which normally means the default
            // browser; Handled stops the hosting element from navigating itself.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }

        /// <summary>
        /// For an ExpandoObject the name is looked up among its keys; for any other type it must be
        /// a public property found by reflection.
        /// </summary>
        public static bool HasProperty(dynamic obj, string name)
        {
            Type objType = obj.GetType();

            if (objType == typeof(ExpandoObject))
            {
                return ((IDictionary<string, object>)obj).ContainsKey(name);
            }

            return objType.GetProperty(name) != null;
        }
    }
}
