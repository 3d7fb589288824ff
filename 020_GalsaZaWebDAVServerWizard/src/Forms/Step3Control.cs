/*
 * Shows four checkboxes that are all checked at start, and copies their states into the shared
 * processing parameters when SetSettings runs. The hidden-files option depends on the extensions
 * box: it follows that box's state and is disabled while that box is unchecked.
 */
using GalsaZa.WebDav.Server.SampleGenerator;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GalsaZa.WebDAV.Server.Wizard.Forms
{
    public class Step3Control : Xstep
    {
        private CheckBox ckBoxMsExtensions;
        private CheckBox ckBoxMarkHidden;
        private CheckBox ckBoxResumableUpload;
        private CheckBox ckBoxCustomGetHandler;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public Step3Control(ProcessingParams processingParams, Uri helpUrl) 
            : base(helpUrl)
        {
            // This call is required by the Windows Form Designer.
            InitializeComponent();

            pParams = processingParams;
        }

        public override bool SetSettings()
        {
            pParams.MicrosoftExtensions = ckBoxMsExtensions.Checked;
            pParams.MarkMacOsFilesHidden = ckBoxMarkHidden.Checked;
            pParams.ResumableUpload = ckBoxResumableUpload.Checked;
            pParams.AddCustomGetHandler = ckBoxCustomGetHandler.Checked;
            // IEUpload is always written as false, whatever the boxes show.
            pParams.IEUpload = false;

            // Returns true every time, so this page never blocks the wizard from moving on.
            return true;
        }

        private void ckBoxMsExtensions_CheckedChanged(object sender, EventArgs e)
        {
            // Example: unchecking extensions clears and greys out MarkHidden, and re-checking it
            // sets MarkHidden back to checked, so any earlier manual choice is lost.
            ckBoxMarkHidden.Checked = ckBoxMsExtensions.Checked;
            ckBoxMarkHidden.Enabled = ckBoxMsExtensions.Checked;
        }

        public override void Entering()
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ckBoxMsExtensions = new System.Windows.Forms.CheckBox();
            this.ckBoxMarkHidden = new System.Windows.Forms.CheckBox();
            this.ckBoxResumableUpload = new System.Windows.Forms.CheckBox();
            this.ckBoxCustomGetHandler = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // ckBoxMsExtensions
            // 
            this.ckBoxMsExtensions.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right));
            this.ckBoxMsExtensions.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.ckBoxMsExtensions.Checked = true;
            this.ckBoxMsExtensions.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckBoxMsExtensions.Location = new System.Drawing.Point(18, 20);
            this.ckBoxMsExtensions.Name = "ckBoxMsExtensions";
            this.ckBoxMsExtensions.Size = new System.Drawing.Size(456, 35);
            this.ckBoxMsExtensions.TabIndex = 0;
            this.ckBoxMsExtensions.Text = "Microsoft Extensions for WebDAV support (MS-WDVME). Windows Explorer will be abl" +
    "e to parse server properties and display files as hidden, read-only, etc if requ" +
    "ired.";
            this.ckBoxMsExtensions.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.ckBoxMsExtensions.UseVisualStyleBackColor = true;
            this.ckBoxMsExtensions.CheckedChanged += new System.EventHandler(this.ckBoxMsExtensions_CheckedChanged);
            // 
            // ckBoxMarkHidden
            // 
            this.ckBoxMarkHidden.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right));
            this.ckBoxMarkHidden.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.ckBoxMarkHidden.Checked = true;
            this.ckBoxMarkHidden.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckBoxMarkHidden.Location = new System.Drawing.Point(50, 56);
            this.ckBoxMarkHidden.Name = "ckBoxMarkHidden";
            this.ckBoxMarkHidden.Size = new System.Drawing.Size(424, 35);
            this.ckBoxMarkHidden.TabIndex = 1;
            this.ckBoxMarkHidden.Text = "Mark files that start with \".\" as hidden. This will hide Mac OS X system files in" +
    " Windows Explorer.";
            this.ckBoxMarkHidden.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.ckBoxMarkHidden.UseVisualStyleBackColor = true;
            // 
            // ckBoxResumableUpload
            // 
            this.ckBoxResumableUpload.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right));
            this.ckBoxResumableUpload.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.ckBoxResumableUpload.Checked = true;
            this.ckBoxResumableUpload.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckBoxResumableUpload.Location = new System.Drawing.Point(18, 103);
            this.ckBoxResumableUpload.Name = "ckBoxResumableUpload";
            this.ckBoxResumableUpload.Size = new System.Drawing.Size(456, 35);
            this.ckBoxResumableUpload.TabIndex = 2;
            this.ckBoxResumableUpload.Text = "Resumable upload support. You will be able to pause/resume uploads, restore broke" +
    "n uploads and display progress. Note that your client application must support t" +
    "his feature.";
            this.ckBoxResumableUpload.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.ckBoxResumableUpload.UseVisualStyleBackColor = true;
            // 
            // ckBoxCustomGetHandler
            // 
            this.ckBoxCustomGetHandler.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right));
            this.ckBoxCustomGetHandler.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.ckBoxCustomGetHandler.Checked = true;
            this.ckBoxCustomGetHandler.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckBoxCustomGetHandler.Location = new System.Drawing.Point(18, 144);
            this.ckBoxCustomGetHandler.Name = "ckBoxCustomGetHandler";
            this.ckBoxCustomGetHandler.Size = new System.Drawing.Size(456, 54);
            this.ckBoxCustomGetHandler.TabIndex = 3;
            this.ckBoxCustomGetHandler.Text = "Create custom handler for GET verb. The handler will display a HTML page for requ" +
    "ests to folders.";
            this.ckBoxCustomGetHandler.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.ckBoxCustomGetHandler.UseVisualStyleBackColor = true;
            // 
            // Step3Control
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ckBoxCustomGetHandler);
            this.Controls.Add(this.ckBoxResumableUpload);
            this.Controls.Add(this.ckBoxMarkHidden);
            this.Controls.Add(this.ckBoxMsExtensions);
            this.Name = "Step3Control";
            this.Size = new System.Drawing.Size(495, 277);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
