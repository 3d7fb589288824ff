using System.Windows.Forms;

namespace GalsaZa.WebDAV.Server.Wizard.RegistrationWizard
{
    /// <summary>
    /// Steps of the registration wizard, in the order RegistrationForm shows them.
    /// </summary>
    public enum State
    {
        Step1,
        Step2,
        Step3,
        Step4,
        Finished,
    }

    /// <summary>
    /// Base of the registration wizard pages. Next and Back move the wizard by setting State.
    /// </summary>
    public class RegStep : UserControl
    {
        /// <summary>
        /// The registration wizard's current step, shared with RegistrationForm.
        /// </summary>
        protected State State
        {
            get { return RegistrationForm.State; }
            set { RegistrationForm.State = value; }
        }

        public virtual void Next()
        {
        }

        public virtual void Back()
        {
        }
    }
}
