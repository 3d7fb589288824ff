using System.Web.Configuration;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

namespace GalsaZa.WebDAV.Server.Wizard.RegistrationWizard
{
    /// <summary>
    /// This class implements registration wizard step 4, "Registration Complete".
    /// </summary>
    public partial class Step4Control : RegStep
    {
        /// <summary>
        /// Initializes a new instance of <see cref="Step4Control"/> class.
        /// </summary>
        public Step4Control()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This method completes the registration process.
        /// </summary>
        public override void Next()
        {
            // The final step only finishes the wizard; the license was already read and checked in
            // step 3.
            State = State.Finished;
        }

        /// <summary>
        /// This method moves user to the step 3 of the registration wizard.
        /// </summary>
        public override void Back()
        {
            // Going back returns to license selection so a different file can be chosen.
            State = State.Step3;
        }

    }
}
