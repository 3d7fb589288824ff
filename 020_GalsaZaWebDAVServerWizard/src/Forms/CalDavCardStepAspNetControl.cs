namespace GalsaZa.WebDAV.Server.Wizard.Forms
{
    using GalsaZa.WebDav.Server.SampleGenerator;
    using System;
    using EnvDTE;

    /// <summary>
    /// Server folder step for CalDAV/CardDAV (WinForms twin of CalDavCardStepAspNetControlWpf).
    /// </summary>
    public class CalDavCardStepAspNetControl : StepAspNetControl
    {
        public CalDavCardStepAspNetControl(ProcessingParams processingParams, Project project, Uri helpUrl)
            : base(processingParams, project, helpUrl)
        {
            label3.Text = "Specify HTTP path that will be used as your CalDAV/CardDAV server location. You will be able to access calendars, contacts, create and update events, to-dos and contacts under this folder.";
            // The {0} placeholder is formatted with the site root when the step loads.
            lbDescription.Text = "In addition your website will be configured to process OPTIONS and PROPFIND requests on site root ({0}), thereby your server supports discovery (/.well-known/caldav & /.well-known/carddav) and CalDAV/CardDAV clients can connect using short URLs.";
        }
    }
}
