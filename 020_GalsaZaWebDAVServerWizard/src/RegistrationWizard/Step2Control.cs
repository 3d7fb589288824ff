/*
 * Collects an e-mail address, a first name and a last name. On Next it sends all three, trimmed,
 * to the registration service through RegClient.GetEvaluationLicense, which asks for an evaluation
 * license to be e-mailed. The wizard moves on only when the inherited State is set: a successful
 * call goes to Step3, where the mailed license file is chosen, and Back returns to Step1.
 */
using System;
using System.Windows.Forms;
using GalsaZa.WebDAV.Server.Wizard.WebRef;

namespace GalsaZa.WebDAV.Server.Wizard.RegistrationWizard
{
    /// <summary>
    /// Registration Wizard step 2: asks the registration service to e-mail an evaluation license.
    /// </summary>
    public class Step2Control : RegStep
    {
        private TextBox tbEmail;
        private TextBox tbFirstName;
        private TextBox tbLastName;

        public Step2Control()
        {
            tbEmail = new TextBox { Location = new System.Drawing.Point(100, 16), Size = new System.Drawing.Size(290, 20) };
            tbFirstName = new TextBox { Location = new System.Drawing.Point(100, 42), Size = new System.Drawing.Size(290, 20) };
            tbLastName = new TextBox { Location = new System.Drawing.Point(100, 68), Size = new System.Drawing.Size(290, 20) };
            Controls.AddRange(new Control[] {
                new Label { Location = new System.Drawing.Point(16, 19), AutoSize = true, Text = "E-mail:" }, tbEmail,
                new Label { Location = new System.Drawing.Point(16, 45), AutoSize = true, Text = "First name:" }, tbFirstName,
                new Label { Location = new System.Drawing.Point(16, 71), AutoSize = true, Text = "Last name:" }, tbLastName,
                new Label { Location = new System.Drawing.Point(16, 100), Size = new System.Drawing.Size(380, 30), Text = "The license file will be sent to this e-mail. Then select it on the next step." } });
            Size = new System.Drawing.Size(412, 227);
        }

        public override void Next()
        {
            // All three fields are checked before any call to the service, so blank or space-only
            // input never reaches it. Returning without setting State keeps the user on this step.
            if (tbEmail.Text.Trim().Length == 0 || tbFirstName.Text.Trim().Length == 0 || tbLastName.Text.Trim().Length == 0)
            {
                MessageBox.Show(this, "Please fill in all fields.", RegistrationForm.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            try
            {
                new RegClient().GetEvaluationLicense(tbEmail.Text.Trim(), tbFirstName.Text.Trim(), tbLastName.Text.Trim());
            }
            catch (Exception ex)
            {
                // Any exception from the service call, such as a network failure, is shown only by
                // its message. State stays unchanged, so the user can correct the input and press
                // Next again.
                MessageBox.Show(this, ex.Message, RegistrationForm.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            State = State.Step3;
        }

        public override void Back()
        {
            State = State.Step1;
        }
    }
}
