/*
 * Lets the user pick either the system proxy or a manually entered address, port and optional
 * credentials, and on OK installs the choice as WebRequest.DefaultWebProxy for the whole process.
 * The checked-changed handlers keep the manual fields and the credentials group enabled only when
 * they apply.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Net;
using Microsoft.VisualStudio.PlatformUI;

namespace GalsaZa.WebDAV.Server.Wizard.RegistrationWizard
{
    /// <summary>
    /// Interaction logic for SetProxyWindow.xaml
    /// </summary>
    public partial class SetProxyWindow : DialogWindow
    {

        /// <summary>
        /// Initialize form
        /// </summary>
        public SetProxyWindow()
        {
            InitializeComponent();
        }

        private void rbDefaultProxy_CheckedChanged(object sender, EventArgs e)
        {
            // The IsLoaded check skips changes raised while the XAML is still being applied,
            // before the window is shown.
            if (IsLoaded)
            {
                chbxCredentials.IsEnabled = tbPort.IsEnabled = label4.IsEnabled =
                tbAddress.IsEnabled = label1.IsEnabled = rbUserProxy.IsChecked.Value;

                // Credentials stay enabled only when both the manual proxy and its credentials box
                // are checked.
                grBoxCredentials.IsEnabled = rbUserProxy.IsChecked.Value && chbxCredentials.IsChecked.Value;
            }
        }

        private void chbxCredentials_CheckedChanged(object sender, EventArgs e)
        {
            if (IsLoaded)
            {
                grBoxCredentials.IsEnabled = chbxCredentials.IsChecked.Value;
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {

            try
            {
                IWebProxy proxy;
                if (rbUserProxy.IsChecked.Value)
                {
                    string address = tbAddress.Text.Trim();
                    address = address.Replace("http://", "");

                    // A non-numeric port makes Int32.Parse throw; the catch reports it and the
                    // assignment below is skipped, leaving the previous default proxy in place.
                    proxy = new WebProxy(address, Int32.Parse(tbPort.Text));

                    if (chbxCredentials.IsChecked.Value)
                        proxy.Credentials = new NetworkCredential(tbLogin.Text, tbPassword.Text);
                }
                else
                {
                    proxy = WebRequest.GetSystemWebProxy();
                }

                WebRequest.DefaultWebProxy = proxy;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }

            // The window closes after OK whether or not the proxy was applied.
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
