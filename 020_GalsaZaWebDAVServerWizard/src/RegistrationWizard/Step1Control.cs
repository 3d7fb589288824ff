using System.Windows.Forms;

namespace GalsaZa.WebDAV.Server.Wizard.RegistrationWizard
{
    /// <summary>
    /// Registration Wizard step 1: choose between requesting an evaluation license and
    /// selecting a license file.
    /// </summary>
    public class Step1Control : RegStep
    {
        private Label lblWelcome;
        private RadioButton rbEvaluation;
        private RadioButton rbLicenseFile;

        public Step1Control()
        {
            lblWelcome = new Label { Location = new System.Drawing.Point(16, 16), Size = new System.Drawing.Size(380, 30), Text = "To use the wizard you need a license. Please select:" };
            rbEvaluation = new RadioButton { Location = new System.Drawing.Point(19, 55), Size = new System.Drawing.Size(380, 20), Text = "Request a free evaluation license by e-mail" };
            rbLicenseFile = new RadioButton { Location = new System.Drawing.Point(19, 80), Size = new System.Drawing.Size(380, 20), Text = "I have a license file", Checked = true };
            Controls.AddRange(new Control[] { lblWelcome, rbEvaluation, rbLicenseFile });
            Size = new System.Drawing.Size(412, 227);
        }

        public override void Next()
        {
            State = rbEvaluation.Checked ? State.Step2 : State.Step3;
        }

        /// <summary>
        /// On the first step Back is the Close button.
        /// </summary>
        public override void Back()
        {
            State = State.Finished;
        }
    }
}
