/*
 * Collects the settings of a self-hosted listener server: the listener URL, whether it runs as a
 * console application, a Windows service or both, and the service name and account. Load fills in
 * a free port, a free service name and the three service accounts, and the two run-mode handlers
 * keep at least one mode checked. SetSettings writes the choices into ProcessingParams, then
 * validates the port and the service name. It shows the first error in red and returns false to
 * keep the wizard on this page.
 */
using System;
using System.ServiceProcess;
using System.Windows.Forms;
using GalsaZa.WebDav.Server.SampleGenerator;

namespace GalsaZa.WebDAV.Server.Wizard.Forms
{
    /// <summary>
    /// Listener (console application / Windows service) settings step (WinForms twin of
    /// StepListenerControlWpf).
    /// </summary>
    public class StepListenerControl : Xstep
    {
        private TextBox tbServerUrl;
        private CheckBox cbRunAsConsoleApp;
        private CheckBox cbRunAsWinService;
        private Label lblServiceName;
        private TextBox tbServiceName;
        private Label lblServiceAccount;
        private ComboBox cmbServiceAccount;
        private Label lblServiceError;
        private Label lblNote2;

        public StepListenerControl(ProcessingParams processingParams, Uri helpUrl) : base(helpUrl)
        {
            Controls.Add(new Label { Text = "Server URL:", Location = new System.Drawing.Point(18, 15), AutoSize = true });
            tbServerUrl = new TextBox { Location = new System.Drawing.Point(18, 33), Size = new System.Drawing.Size(450, 20) };
            cbRunAsConsoleApp = new CheckBox { Text = "Run as console application", Location = new System.Drawing.Point(18, 63), Size = new System.Drawing.Size(450, 20), Checked = true };
            cbRunAsWinService = new CheckBox { Text = "Run as Windows service", Location = new System.Drawing.Point(18, 88), Size = new System.Drawing.Size(450, 20) };
            lblServiceName = new Label { Text = "Service name:", Location = new System.Drawing.Point(18, 118), AutoSize = true, Enabled = false };
            tbServiceName = new TextBox { Location = new System.Drawing.Point(18, 136), Size = new System.Drawing.Size(450, 20), Enabled = false };
            lblServiceAccount = new Label { Text = "Service account:", Location = new System.Drawing.Point(18, 163), AutoSize = true, Enabled = false };
            cmbServiceAccount = new ComboBox { Location = new System.Drawing.Point(18, 181), Size = new System.Drawing.Size(200, 21), DropDownStyle = ComboBoxStyle.DropDownList, Enabled = false };
            lblServiceError = new Label { ForeColor = System.Drawing.Color.Red, Location = new System.Drawing.Point(18, 210), Size = new System.Drawing.Size(450, 30), Visible = false };
            Label lblNote = new Label { Text = "The port specified in the server URL must be free.", Location = new System.Drawing.Point(18, 245), Size = new System.Drawing.Size(450, 20) };
            lblNote2 = new Label { Text = "The service user must have permission to listen on a network port.", Location = new System.Drawing.Point(18, 265), Size = new System.Drawing.Size(450, 20), Enabled = false, Visible = false };
            Controls.AddRange(new Control[] { tbServerUrl, cbRunAsConsoleApp, cbRunAsWinService, lblServiceName, tbServiceName, lblServiceAccount, cmbServiceAccount, lblServiceError, lblNote, lblNote2 });
            cbRunAsWinService.CheckedChanged += cbRunAsWinService_CheckedChanged;
            cbRunAsConsoleApp.CheckedChanged += cbRunAsConsoleApp_CheckedChanged;
            cmbServiceAccount.SelectedIndexChanged += cmbServiceAccount_SelectedIndexChanged;
            Load += StepListenerControl_Load;
            pParams = processingParams;
        }

        private void StepListenerControl_Load(object sender, EventArgs e)
        {
            // LocalSystem is first and selected by default, which keeps the permission note hidden
            // until another account is chosen.
            cmbServiceAccount.DataSource = new[] { ServiceAccount.LocalSystem, ServiceAccount.NetworkService, ServiceAccount.LocalService };
            cmbServiceAccount.SelectedIndex = 0;

            // The port follows the last colon of this prefix, which is where SetSettings reads it
            // back from.
            tbServerUrl.Text = "http://+:" + WizardUtil.GetFreeTcpPort(pParams);
            tbServiceName.Text = StepListenerControlWpf.GetFreeServiceName();
        }

        /// <summary>
        /// Runs on every change of the service box. Unchecking it while the console box is off
        /// makes the code below check it again, which reruns this handler and re-enables the
        /// service fields.
        /// </summary>
        private void cbRunAsWinService_CheckedChanged(object sender, EventArgs e)
        {
            tbServiceName.Enabled = cmbServiceAccount.Enabled = lblServiceName.Enabled = lblServiceAccount.Enabled = lblNote2.Enabled = cbRunAsWinService.Checked;

            // Together with the console handler, this keeps at least one run mode checked.
            if (!cbRunAsConsoleApp.Checked)
                cbRunAsWinService.Checked = true;
        }

        private void cbRunAsConsoleApp_CheckedChanged(object sender, EventArgs e)
        {
            // Unchecking the console box while the service box is off checks it again at once.
            if (!cbRunAsWinService.Checked)
                cbRunAsConsoleApp.Checked = true;
        }

        private void cmbServiceAccount_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The note about port permissions is shown for any account other than LocalSystem.
            lblNote2.Visible = cmbServiceAccount.SelectedItem != null && !cmbServiceAccount.SelectedItem.Equals(ServiceAccount.LocalSystem);
        }

        private void setError(string message)
        {
            lblServiceError.Text = message;
            lblServiceError.Visible = true;
        }

        public override bool SetSettings()
        {
            // Parameters are written before validation, so a rejected attempt still leaves the
            // URL, run modes and hosting type in pParams; the service name and account are written
            // only after every check passes.
            lblServiceError.Visible = false;
            pParams.Hosting = HostingEnvironment.Listener;
            pParams.RunAsConsole = cbRunAsConsoleApp.Checked;
            pParams.RunAsService = cbRunAsWinService.Checked;
            pParams.ListenerPrefix = tbServerUrl.Text;

            try
            {
                // The port is the text after the last colon: a prefix ending in :8080 gives 8080.
                // A trailing slash makes int.Parse throw and reports an invalid URL, and text with
                // no colon is parsed whole.
                pParams.SamplePort = int.Parse(pParams.ListenerPrefix.Substring(pParams.ListenerPrefix.LastIndexOf(':') + 1));
            }
            catch (Exception)
            {
                setError(RS.InvalidServerUrl);
                return false;
            }

            if (WizardUtil.IsPortBusy(pParams.SamplePort, null))
            {
                setError(RS.PortBusy);
                return false;
            }
            else if (pParams.SamplePort < 0 || pParams.SamplePort > 65535)
            {
                setError(RS.OutOfPortRange);
                return false;
            }
            else if (StepListenerControlWpf.IsServiceExists(tbServiceName.Text.Trim()))
            {
                setError(RS.ServiceExists);
                return false;
            }

            // CalDAV or CardDAV on any port other than 80 or 443 asks for confirmation; answering
            // No keeps the user on this page.
            if ((pParams.CalDav || pParams.CardDav) && pParams.SamplePort != 80 && pParams.SamplePort != 443)
            {
                string message = $"If you plan to use your CalDAV/CardDAV server at development time with iOS or OS X it is recommended to run your server on port 80. iOS and OS X may fail to connect to ports other than 80 or 443. \n\nContinue using port {pParams.SamplePort}?";
                if (MessageBox.Show(message, WizardForm.FormHeader, MessageBoxButtons.YesNo) == DialogResult.No)
                    return false;
            }

            pParams.ServiceName = tbServiceName.Text.Trim();

            // SelectedItem is a ServiceAccount value, so the stored text is its enum name, such as
            // LocalSystem.
            pParams.ServiceAccount = cmbServiceAccount.SelectedItem.ToString();

            return true;
        }
    }
}
