/*
 * Records optional server behaviours (Microsoft extensions, hiding macOS files, resumable upload
 * and a custom GET handler) into ProcessingParams when SetSettings runs, and always turns IEUpload
 * off.
 */
using GalsaZa.WebDav.Server.SampleGenerator;
using System;
using System.Windows.Controls;

namespace GalsaZa.WebDAV.Server.Wizard.Forms
{
    public partial class Step3ControlWpf : XstepWpf
    {
        public Step3ControlWpf(ProcessingParams processingParams, Uri helpUrl)
            : base(helpUrl)
        {
            InitializeComponent();
            pParams = processingParams;
        }

        public override bool SetSettings()
        {
            pParams.MicrosoftExtensions = ckBoxMsExtensions.IsChecked.Value;
            pParams.MarkMacOsFilesHidden = ckBoxMarkHidden.IsChecked.Value;
            pParams.ResumableUpload = ckBoxResumableUpload.IsChecked.Value;

            pParams.AddCustomGetHandler = ckBoxCustomGetHandler.IsChecked.Value;

            // No checkbox feeds IEUpload; it is set false whatever the UI shows.
            pParams.IEUpload = false;
            return true;
        }

        private void ckBoxMsExtensions_CheckedChanged(object sender, EventArgs e)
        {
            if (this.IsLoaded)
            {
                // The hide-macOS-files box follows the Microsoft extensions box and depends on it,
                // so unchecking extensions also unchecks and disables it.
                ckBoxMarkHidden.IsChecked = ckBoxMsExtensions.IsChecked;
                ckBoxMarkHidden.IsEnabled = ckBoxMsExtensions.IsChecked.GetValueOrDefault();
            }
        }

        public override void Entering()
        {
        }        
    }
}
