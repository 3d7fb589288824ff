/*
 * A WinForms wizard step that builds its own DeltaV option controls in code and copies the choices
 * into the shared ProcessingParams. Radio buttons are split into nested panels so that each group
 * is mutually exclusive on its own. The auto-versioning mode panel is enabled or disabled as
 * "Allow auto-versioning" changes. Entering adjusts controls from earlier choices, namely sample
 * data and Class2, and SetSettings writes the selections back. Both read pParams, which is
 * assigned at the end of the constructor.
 */
using System;
using System.Windows.Forms;
using GalsaZa.WebDav.Server.SampleGenerator;

namespace GalsaZa.WebDAV.Server.Wizard.Forms
{
    /// <summary>
    /// A wizard step that allows to change DeltaV options (WinForms twin of DeltaVOptionsControlWpf).
    /// </summary>
    public class DeltaVOptionsControl : Xstep
    {
        private RadioButton rbAutoPutVerControl;
        private RadioButton rbExplicitPutVerControl;
        private CheckBox cbEnableVersionControlOnInitialFiles;
        private RadioButton rbExplicitCheckOut;
        private RadioButton rbAllowAutoVersioning;
        private Label lblAutoVerMode;
        private Panel panelAutoVerMode;
        /// <summary>
        /// These four buttons map one-to-one onto AutoVersionMode values in SetSettings.
        /// </summary>
        private RadioButton rbCheckOutUpdateCheckin;
        private RadioButton rbCheckOutUpdateCheckinIfNotLocked;
        private RadioButton rbCheckOutUpdate;
        private RadioButton rbCheckOutIfLocked;

        /// <summary>
        /// The base constructor receives only helpUrl. No radio button is checked here.
        /// </summary>
        public DeltaVOptionsControl(ProcessingParams processingParams, Uri helpUrl) : base(helpUrl)
        {
            // Each group of radio buttons sits in its own panel, as WinForms groups them by parent.
            Panel panelPutVerControl = AddPanel(this, 10, 50);
            rbAutoPutVerControl = AddRadio(panelPutVerControl, "Automatically put items under version control", 0);
            rbExplicitPutVerControl = AddRadio(panelPutVerControl, "Put items under version control explicitly", 25);
            cbEnableVersionControlOnInitialFiles = new CheckBox { Text = "Enable version control on initial files", Location = new System.Drawing.Point(18, 65), Size = new System.Drawing.Size(450, 20) };
            Controls.Add(cbEnableVersionControlOnInitialFiles);
            // This panel covers y 95 to 270 and holds the Explicit and Allow pair, plus the label
            // and the nested mode panel.
            Panel panelAutoVersioning = AddPanel(this, 95, 175);
            rbExplicitCheckOut = AddRadio(panelAutoVersioning, "Explicit check-out", 0);
            rbAllowAutoVersioning = AddRadio(panelAutoVersioning, "Allow auto-versioning", 25);
            lblAutoVerMode = new Label { Text = "Auto-versioning mode:", Location = new System.Drawing.Point(20, 50), AutoSize = true };
            panelAutoVersioning.Controls.Add(lblAutoVerMode);
            // Nesting keeps the four mode radios exclusive among themselves, separate from the
            // Explicit and Allow pair. Left 20 indents them under the label.
            panelAutoVerMode = AddPanel(panelAutoVersioning, 70, 100);
            panelAutoVerMode.Left = 20;
            rbCheckOutUpdateCheckin = AddRadio(panelAutoVerMode, "Check-out, update, check-in", 0);
            rbCheckOutUpdateCheckinIfNotLocked = AddRadio(panelAutoVerMode, "Check-out, update, check-in if not locked", 25);
            rbCheckOutUpdate = AddRadio(panelAutoVerMode, "Check-out, update", 50);
            rbCheckOutIfLocked = AddRadio(panelAutoVerMode, "Check-out if locked", 75);
            rbAllowAutoVersioning.CheckedChanged += rbAllowAutoVersioning_CheckedChanged;
            pParams = processingParams;
        }

        /// <summary>
        /// Panels are placed at x 0 with a fixed width of 480; callers can move them afterwards.
        /// </summary>
        private static Panel AddPanel(Control parent, int top, int height)
        {
            Panel panel = new Panel { Location = new System.Drawing.Point(0, top), Size = new System.Drawing.Size(480, height) };
            parent.Controls.Add(panel);
            return panel;
        }

        private static RadioButton AddRadio(Panel panel, string text, int top)
        {
            RadioButton radioButton = new RadioButton { Text = text, Location = new System.Drawing.Point(18, top), Size = new System.Drawing.Size(440, 20) };
            panel.Controls.Add(radioButton);
            return radioButton;
        }

        void rbAllowAutoVersioning_CheckedChanged(object sender, EventArgs e)
        {
            // The chained assignment gives the label and the mode panel the same Enabled value.
            lblAutoVerMode.Enabled = panelAutoVerMode.Enabled = rbAllowAutoVersioning.Checked;
        }

        /// <summary>
        /// Read processing parameters value from step controls and put it to the processingParams object.
        /// </summary>
        public override bool SetSettings()
        {
            pParams.AutoPutUnderVersionControl = rbAutoPutVerControl.Checked;
            // The checks run in this order, so a checked "Explicit check-out" yields
            // NoAutoVersioning even if a mode radio in the nested group is also checked. If no
            // button in the chain is checked, AutoVersionMode keeps its previous value.
            if (rbExplicitCheckOut.Checked)
                pParams.AutoVersionMode = AutoVersionMode.NoAutoVersioning;
            else if (rbCheckOutUpdateCheckin.Checked)
                pParams.AutoVersionMode = AutoVersionMode.CheckOutCheckIn;
            else if (rbCheckOutUpdateCheckinIfNotLocked.Checked)
                pParams.AutoVersionMode = AutoVersionMode.CheckOutUnlockedCheckIn;
            else if (rbCheckOutUpdate.Checked)
                pParams.AutoVersionMode = AutoVersionMode.CheckOut;
            else if (rbCheckOutIfLocked.Checked)
                pParams.AutoVersionMode = AutoVersionMode.LockedCheckOut;

            pParams.EnableVersionControlOnInitialFiles = cbEnableVersionControlOnInitialFiles.Checked;
            return true;
        }

        /// <summary>
        /// Enables or disables options depending on other options.
        /// </summary>
        public override void Entering()
        {
            // Without sample data, the box is cleared and disabled, so SetSettings writes false.
            if (!pParams.PopulateWithSampleData)
            {
                cbEnableVersionControlOnInitialFiles.Checked = false;
            }
            cbEnableVersionControlOnInitialFiles.Enabled = pParams.PopulateWithSampleData;

            // "Check-out if locked" can be picked only when pParams.Class2 is set.
            rbCheckOutIfLocked.Enabled = pParams.Class2;
        }
    }
}
