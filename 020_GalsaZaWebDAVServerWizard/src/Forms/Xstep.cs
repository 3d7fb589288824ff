/*
 * Base UserControl for wizard steps, holding a help URI set at construction and shared
 * ProcessingParams; subclasses override the virtual hooks for settings, entry and navigation
 * buttons.
 */
namespace GalsaZa.WebDAV.Server.Wizard.Forms
{
    using System;
    using GalsaZa.WebDav.Server.SampleGenerator;
    using System.Windows.Forms;

    public enum WizardType
    {
        WebDAVServer = 0,
        CalDAVCardDAVServer = 1,
    }
    public class Xstep : UserControl
    {
        public Uri HelpUri { get; private set; }

        protected ProcessingParams pParams;

        private Xstep() { }

        public Xstep(Uri helpUrl)
        {
            HelpUri = helpUrl;
        }

        public virtual bool SetSettings()
        {
            // The default returns true, so steps that don't override it report no failure.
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
