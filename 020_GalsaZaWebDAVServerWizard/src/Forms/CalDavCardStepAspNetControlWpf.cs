namespace GalsaZa.WebDAV.Server.Wizard.Forms
{
    using GalsaZa.WebDav.Server.SampleGenerator;
    using System;
    using EnvDTE;


    /// <summary>
    /// Control for setting required options and displaying page description for asp.net and wizard.
    /// </summary>
    ///
    public class CalDavCardStepAspNetControlWpf : StepAspNetControlWpf
    {
        /// <summary>
        /// Control for setting required options and displaying page description for asp.net and wizard.
        /// </summary>
        public CalDavCardStepAspNetControlWpf(ProcessingParams processingParams, Project project, Uri helpUrl)
            : base(processingParams, project, helpUrl)
        {
            // Page text shown above the path field; the base control is given processing params,
            // project and help link, and only the wording differs here.
            lblTopDesc.Text = "Specify HTTP path that will be used as your CalDAV/CardDAV server location. You will be able to access calendars, contacts, create and update events, to-dos and contacts under this folder.";
            // The {0} placeholder is left for formatting with the site root, so keep it when
            // editing this text.
            lbDescription.Text = "In addition your website will be configured to process OPTIONS and PROPFIND requests on site root ({0}), thereby your server supports discovery (/.well-known/caldav & /.well-known/carddav) and CalDAV/CardDAV clients can connect using short URLs.";
        }
    }
}
