/*
 * Wizard step for choosing authentication in an existing CalDAV/CardDAV project; it reuses the
 * base WPF step and only swaps in CalDAV/CardDAV wording for Basic and Digest and hides the Basic
 * help link.
 */
using GalsaZa.WebDav.Server.SampleGenerator;
using System;
using System.Windows;

namespace GalsaZa.WebDAV.Server.Wizard.Forms
{
    public class CalDavCardAuthModeStepForExistingProjectWpf : AuthModeStepForExistingProjectWpf
    {
        public CalDavCardAuthModeStepForExistingProjectWpf(ProcessingParams processingParams, WizardType wizardType, Uri helpUrl)
            : base(processingParams, wizardType, helpUrl)
        {
            descBasic.Text = "Supported by majority of CalDAV / CardDAV clients.";
            descDigest.Text = "Can be used both via HTTP and HTTPS. It is more secure comparing to Basic authentication.";

            lnkBasicHelp.Visibility = Visibility.Collapsed;
        }
    }
}
