/*
 * Lets the user pick which WebDAV protocol features the generated server will have, and records
 * them in ProcessingParams. Entering enables, disables or clears the checkboxes to fit the storage
 * type and URL prefix chosen earlier. SetSettings copies the boxes back and adds or removes the
 * ACL and DeltaV option pages in the shared WizardDialogWindow.TypesToSkip list, so those later
 * wizard pages appear only when their feature is on.
 */
using GalsaZa.WebDav.Server.SampleGenerator;
using GalsaZa.WebDAV.Server.Wizard.Helpers;
using System;

namespace GalsaZa.WebDAV.Server.Wizard.Forms
{
    public partial class Step2ControlWpf : XstepWpf
    {
        public Step2ControlWpf(ProcessingParams processingParams, Uri helpUrl)
            : base(helpUrl)
        {
            InitializeComponent();
            pParams = processingParams;
        }

        public override bool SetSettings()
        {
            pParams.Class2 = ckBoxClass2.IsChecked.Value;
            pParams.Quota = ckBoxQuota.IsChecked.Value;
            pParams.ACL = ckBoxAcl.IsChecked.Value;
            pParams.DeltaV = ckBoxDeltav.IsChecked.Value;
            pParams.DASL = ckBoxDasl.IsChecked.Value;
            pParams.SynchronizationCollection = ckBoxCS.IsChecked.Value;

            var aclOptions = typeof(AclOptionsControlWpf);
            var deltavOptions = typeof(DeltaVOptionsControlWpf);
		
            // Removing a type that is absent does nothing, and the Contains check keeps a type
            // from being added twice when the step is left more than once.
            if (ckBoxAcl.IsChecked.Value)
                WizardDialogWindow.TypesToSkip.Remove(aclOptions);
            else
            {
                if (!WizardDialogWindow.TypesToSkip.Contains(aclOptions))
                    WizardDialogWindow.TypesToSkip.Add(aclOptions);
            }


            if (ckBoxDeltav.IsChecked.Value)
                WizardDialogWindow.TypesToSkip.Remove(deltavOptions);
            else
            {
                if (!WizardDialogWindow.TypesToSkip.Contains(deltavOptions))
                    WizardDialogWindow.TypesToSkip.Add(deltavOptions);
            }

            return true;
        }

        public override void Entering()
        {
            // ACL starts out available only when no DAV URL prefix is set; the storage checks
            // below can disable it further.
            ckBoxAcl.IsEnabled = string.IsNullOrEmpty(pParams.DavUrlPrefix);

            ckBoxQuota.IsEnabled = true;
            ckBoxDeltav.IsEnabled = true;
            ckBoxCS.IsEnabled = false;

            // NTFS storage rules out DeltaV and allows sync collections. ACL stays possible only
            // with CalDAV or CardDAV, so NTFS without either leaves ACL unchecked and disabled.
            if (pParams.Storage == StorageType.Ntfs)
            {
                ckBoxDeltav.IsChecked = false;
                ckBoxDeltav.IsEnabled = false;
                ckBoxCS.IsEnabled = true;
                if (!pParams.CalDav && !pParams.CardDav)
                {
                    ckBoxAcl.IsChecked = false;
                    ckBoxAcl.IsEnabled = false;
                }
            }

            // Database storage always closes ACL, whatever the prefix.
            if (pParams.Storage == StorageType.Db)
            {
                ckBoxAcl.IsChecked = false;
                ckBoxAcl.IsEnabled = false;
            }

            // Restores earlier choices from pParams for boxes that are still enabled, so returning
            // to this step keeps them; a disabled ACL or sync-collection box is left unchecked.
            ckBoxAcl.IsChecked = ckBoxAcl.IsEnabled && pParams.ACL;
            if (!ckBoxCS.IsEnabled)
                ckBoxCS.IsChecked = false;
            if (ckBoxDeltav.IsEnabled)
                ckBoxDeltav.IsChecked = pParams.DeltaV;
            ckBoxDasl.IsChecked = pParams.DASL;

        }

        private void ckBoxDeltav_CheckedChanged(object sender, EventArgs e)
        {
        }
    }
}
