/*
 * WPF authentication step for CalDAV/CardDAV wizards that keeps all Step4ControlWpf behaviour,
 * only replacing the Basic and Digest descriptions with CalDAV/CardDAV wording and hiding the
 * Basic help link.
 */
using GalsaZa.WebDav.Server.SampleGenerator;
using System;
using System.Windows;

namespace GalsaZa.WebDAV.Server.Wizard.Forms
{
    public class CalDavCardAuthModeStepWpf : Step4ControlWpf
    {
        public CalDavCardAuthModeStepWpf(ProcessingParams processingParams, Uri helpUrl)
            :base(processingParams, helpUrl)
        {
            descBasic.Text = "Supported by majority of CalDAV / CardDAV clients.";
            descDigest.Text = "Can be used both via HTTP and HTTPS. It is more secure comparing to Basic authentication.";

            lnkBasicHelp.Visibility = Visibility.Collapsed;
        }
    }
}
