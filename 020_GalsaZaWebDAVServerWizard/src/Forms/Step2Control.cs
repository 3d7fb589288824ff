/*
 * Shows the WebDAV feature check boxes, adjusts which of them can be chosen each time the page is
 * entered, and on leaving copies the choices into ProcessingParams. Entering enables or clears
 * boxes according to the storage type, the CalDAV/CardDAV flags and the DAV URL prefix saved by
 * earlier steps. It then restores the rest from the saved values. SetSettings also adds or removes
 * the ACL and DeltaV option pages in WizardForm.TypesToSkip, so later navigation follows the
 * selection.
 */
using System;
using System.Windows.Forms;
using GalsaZa.WebDav.Server.SampleGenerator;

namespace GalsaZa.WebDAV.Server.Wizard.Forms
{
    /// <summary>
    /// Standard features step (WinForms twin of Step2ControlWpf).
    /// </summary>
    public class Step2Control : Xstep
    {
        private CheckBox ckBoxClass1;
        private CheckBox ckBoxClass2;
        private CheckBox ckBoxQuota;
        private CheckBox ckBoxAcl;
        private CheckBox ckBoxDeltav;
        private CheckBox ckBoxDasl;
        private CheckBox ckBoxCS;

        public Step2Control(ProcessingParams processingParams, Uri helpUrl)
            : base(helpUrl)
        {
            Controls.Add(new Label { Text = "Select features to implement:", Location = new System.Drawing.Point(18, 20), AutoSize = true });
            // Class 1 is always checked and disabled, and SetSettings writes no flag for it.
            ckBoxClass1 = AddCheckBox("Class 1", 45, true);
            ckBoxClass1.Enabled = false;
            ckBoxClass2 = AddCheckBox("Class 2 (locking)", 70, true);
            ckBoxQuota = AddCheckBox("Quota", 95, false);
            ckBoxAcl = AddCheckBox("ACL", 120, false);
            ckBoxDeltav = AddCheckBox("DeltaV (versioning)", 145, false);
            ckBoxDasl = AddCheckBox("DASL (search)", 170, false);
            ckBoxCS = AddCheckBox("Synchronization collection", 195, false);
            pParams = processingParams;
        }

        /// <summary>
        /// Adds a full-width check box at x 18 and the given top; the callers space the boxes 25
        /// apart.
        /// </summary>
        private CheckBox AddCheckBox(string text, int top, bool isChecked)
        {
            CheckBox checkBox = new CheckBox { Text = text, Location = new System.Drawing.Point(18, top), Size = new System.Drawing.Size(450, 20), Checked = isChecked };
            Controls.Add(checkBox);
            return checkBox;
        }

        public override bool SetSettings()
        {
            pParams.Class2 = ckBoxClass2.Checked;
            pParams.Quota = ckBoxQuota.Checked;
            pParams.ACL = ckBoxAcl.Checked;
            pParams.DeltaV = ckBoxDeltav.Checked;
            pParams.DASL = ckBoxDasl.Checked;
            pParams.SynchronizationCollection = ckBoxCS.Checked;

            // ACL and DeltaV option pages are shown only when their features are selected.
            SkipUnless(typeof(AclOptionsControl), ckBoxAcl.Checked);
            SkipUnless(typeof(DeltaVOptionsControl), ckBoxDeltav.Checked);

            return true;
        }

        /// <summary>
        /// Removing the type shows its page; adding it only when absent keeps at most one entry per
        /// type, so repeated passes add no duplicates.
        /// </summary>
        private static void SkipUnless(Type stepType, bool show)
        {
            if (show)
                WizardForm.TypesToSkip.Remove(stepType);
            else if (!WizardForm.TypesToSkip.Contains(stepType))
                WizardForm.TypesToSkip.Add(stepType);
        }

        public override void Entering()
        {
            // ACL can be chosen only when no DAV URL prefix is set; the storage checks below can
            // still disable it.
            ckBoxAcl.Enabled = string.IsNullOrEmpty(pParams.DavUrlPrefix);

            ckBoxQuota.Enabled = true;
            ckBoxDeltav.Enabled = true;
            ckBoxCS.Enabled = false;

            // For NTFS storage, DeltaV is forced off and synchronization collection becomes
            // available; ACL is also forced off unless CalDAV or CardDAV was chosen.
            if (pParams.Storage == StorageType.Ntfs)
            {
                ckBoxDeltav.Checked = false;
                ckBoxDeltav.Enabled = false;
                ckBoxCS.Enabled = true;
                if (!pParams.CalDav && !pParams.CardDav)
                {
                    ckBoxAcl.Checked = false;
                    ckBoxAcl.Enabled = false;
                }
            }

            if (pParams.Storage == StorageType.Db)
            {
                ckBoxAcl.Checked = false;
                ckBoxAcl.Enabled = false;
            }

            // Only enabled boxes are restored from the saved parameters; disabled ones are cleared.
            ckBoxAcl.Checked = ckBoxAcl.Enabled && pParams.ACL;
            // Synchronization collection is never restored from pParams: when enabled it keeps its
            // current on-screen state.
            if (!ckBoxCS.Enabled)
                ckBoxCS.Checked = false;
            if (ckBoxDeltav.Enabled)
                ckBoxDeltav.Checked = pParams.DeltaV;
            // DASL and Quota stay enabled in every case; DASL is reloaded from pParams while Quota
            // keeps its on-screen state.
            ckBoxDasl.Checked = pParams.DASL;
        }
    }
}
