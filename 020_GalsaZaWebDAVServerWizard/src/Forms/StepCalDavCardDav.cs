/*
 * Asks whether the generated server supports CalDAV, CardDAV or both. It stores both choices in
 * ProcessingParams and blocks leaving the page until at least one is checked, showing a red hint
 * in the meantime.
 */
using System;
using System.Windows.Forms;
using GalsaZa.WebDav.Server.SampleGenerator;

namespace GalsaZa.WebDAV.Server.Wizard.Forms
{
    /// <summary>
    /// CalDAV / CardDAV choice step (WinForms twin of StepCalDavCardDavWpf).
    /// </summary>
    public class StepCalDavCardDav : Xstep
    {
        private CheckBox cbxCalDav;
        private CheckBox cbxCardDav;
        private Label lblChooseAtLeastOne;

        public StepCalDavCardDav(ProcessingParams processingParams, Uri helpUrl)
            : base(helpUrl)
        {
            // Both boxes start checked, so by default the server gets both protocols.
            cbxCalDav = new CheckBox { Text = "CalDAV", Location = new System.Drawing.Point(18, 20), Size = new System.Drawing.Size(300, 20), Checked = true };
            cbxCardDav = new CheckBox { Text = "CardDAV", Location = new System.Drawing.Point(18, 45), Size = new System.Drawing.Size(300, 20), Checked = true };
            // The hint starts hidden and is shown only by a failed SetSettings.
            lblChooseAtLeastOne = new Label { Text = "Choose at least one option.", ForeColor = System.Drawing.Color.Red, Location = new System.Drawing.Point(18, 75), AutoSize = true, Visible = false };
            cbxCalDav.CheckedChanged += cbxCalDav_CheckedChanged;
            // Both boxes share one handler, so changing either hides the hint again.
            cbxCardDav.CheckedChanged += cbxCalDav_CheckedChanged;
            Controls.AddRange(new Control[] { cbxCalDav, cbxCardDav, lblChooseAtLeastOne });
            pParams = processingParams;
        }

        public override bool SetSettings()
        {
            pParams.CalDav = cbxCalDav.Checked;
            pParams.CardDav = cbxCardDav.Checked;

            // Both flags are stored before validation; with neither chosen the wizard stays here.
            if (cbxCalDav.Checked || cbxCardDav.Checked)
                return true;
            lblChooseAtLeastOne.Visible = true;
            return false;
        }

        private void cbxCalDav_CheckedChanged(object sender, EventArgs e)
        {
            lblChooseAtLeastOne.Visible = false;
        }
    }
}
