namespace GalsaZa.WebDAV.Server.Wizard.Forms
{
    using System;
    using GalsaZa.WebDav.Server.SampleGenerator;
    using System.Windows.Controls;

    /// <summary>
    /// WPF twin of Xstep: base of the steps shown in WizardDialogWindow.
    /// </summary>
    public class XstepWpf : UserControl
    {
        public Uri HelpUri { get; private set; }

        protected ProcessingParams pParams;

        /// <summary>
        /// Used by the XAML compiler only; pages are built with a help link.
        /// </summary>
        protected XstepWpf() { }

        public XstepWpf(Uri helpUrl)
        {
            HelpUri = helpUrl;
        }

        /// <summary>
        /// The base accepts every page; overrides return false to block moving on.
        /// </summary>
        public virtual bool SetSettings()
        {
            return true;
        }

        public virtual void Entering()
        {
        }

        public virtual void SetButtons(Button btnBack, Button btnNext, Button btnCancel)
        {
        }
    }
}
