using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using System.Web;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Resources;
using System.DirectoryServices.AccountManagement;
using System.Windows.Forms;
using GalsaZa.WebDAV.Server.License;
using System.Threading.Tasks;

namespace GalsaZa.WebDAV.Server.Wizard.RegistrationWizard
{
    /// <summary>
    /// Registration Wizard step 3.
    /// </summary>
    public partial class Step3Control : RegStep
    {
        /// <summary>
        /// Reference to the main registration form.
        /// </summary>
        RegistrationForm registrationForm;

        /// <summary>
        /// Initializes new instance of RegStep3Control.
        /// </summary>
        /// <param name="regForm">Reference to the main registration form.</param>
        public Step3Control(RegistrationForm regForm)
        {
            InitializeComponent();
            registrationForm = regForm;
        }

        /// <summary>
        /// This method reads and validates the selected license file and moves to the next step.
        /// </summary>
        public override void Next()
        {
            // DoEvents lets the wait cursor appear before the blocking file read and license check
            // below.
            this.UseWaitCursor = true;
            Application.DoEvents();
            try
            {
                string license;

                // Whitespace-only input counts as empty, so the user gets a prompt instead of a
                // file lookup.
                if (string.IsNullOrEmpty(tbPath.Text.Trim()))
                {
                    MessageBox.Show(this, "Please specify path to license file.", RegistrationForm.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                if (!File.Exists(tbPath.Text))
                {
                    MessageBox.Show(this, "License file not found.", RegistrationForm.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // The file is read in full before validation, so the license text held afterwards
                // does not depend on the file still existing.
                using (StreamReader sr = File.OpenText(tbPath.Text.Trim()))
                {
                    license = sr.ReadToEnd();
                }

                //Validate license
                try
                {
                    // Task.Run moves the async check off the UI thread before Wait blocks on it.
                    // Wait wraps failures in an AggregateException, which is why the handler below
                    // prefers InnerException.Message.
                    if (!string.IsNullOrEmpty(license))
                        Task.Run(() => LicenseValidator.CheckLicenseIsValidAsync(license)).Wait();
                }
                catch (Exception ex)
                {
                    // Climbs the parent chain to the hosting Form so the error box is owned by the
                    // wizard window rather than by this control.
                    Control current = this;
                    do
                    {
                        current = current.Parent;
                    } while (!(current is Form));

                    UrlMessageBox.Show(current as Form, ex.InnerException != null ? ex.InnerException.Message : ex.Message, RegistrationForm.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // The license is stored on the form only after the check returned without
                // throwing; any failure returns above and leaves the previous value untouched.
                registrationForm.License = license;

                this.State = State.Step4;
            }
            finally
            {
                // Runs on every early return as well, so the wait cursor never stays on after a
                // message box.
                this.UseWaitCursor = false;
            }
        }

        /// <summary>
        /// This method moves to the previous step.
        /// </summary>
        public override void Back()
        {
            this.State = State.Step1;
        }

        /// <summary>
        /// Handles the Click event of the btSelectLicense control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void btSelectLicense_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
            dialog.Filter = "License files (*.lic)|*.lic";
            dialog.Title = "Select license file.";

            // The last chosen path is reused as the starting location when the dialog reopens.
            if (!string.IsNullOrEmpty(tbPath.Text))
                dialog.InitialDirectory = tbPath.Text;

            if (dialog.ShowDialog() == DialogResult.OK)
                tbPath.Text = dialog.FileName;
        }
    }
}
