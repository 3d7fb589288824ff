using System;
using GalsaZa.WebDav.Server.SampleGenerator;

namespace GalsaZa.WebDAV.Server.Wizard.Forms
{
    /// <summary>
    /// Authentication step for a new CalDAV and CardDAV project, with client-specific wording for
    /// Basic and Digest (WinForms twin of CalDavCardAuthModeStepWpf).
    /// </summary>
    public class CalDavCardAuthModeStep : Step4Control
    {
        public CalDavCardAuthModeStep(ProcessingParams processingParams, Uri helpUrl)
            : base(processingParams, helpUrl)
        {
        }

        /// <summary>
        /// The wording is set before the base constructor copies the captions for drawing.
        /// </summary>
        protected override void InitializeComponents()
        {
            base.InitializeComponents();
            rbBasic.Text = "Basic. Supported by majority of CalDAV / CardDAV clients.";
            rbDigest.Text = "Digest. Can be used both via HTTP and HTTPS. It is more secure comparing to Basic authentication.";

            // The Basic help link is hidden on this step.
            linkBasicSsl.Visible = false;
        }
    }
}
