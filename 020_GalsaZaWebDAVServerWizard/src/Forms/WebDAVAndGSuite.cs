/*
 * Wizard page that turns G Suite edit/preview on or off and collects a Google service account ID
 * and private key into the shared ProcessingParams. The checkbox handler enables or disables the
 * credential fields and writes the flag at once. SetSettings copies the flag and, if it is on, the
 * credentials.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GalsaZa.WebDav.Server.SampleGenerator;

namespace GalsaZa.WebDAV.Server.Wizard.Forms
{
    public class EngineAndGSuite : Xstep
    {
        private Label lbGoogleServiceAccountID;
        private TextBox tbGoogleServiceAccountID;
        private CheckBox cbGSuite;
        private ErrorProvider errorProvider;
        private CheckBox cbWebDav;
        private TextBox tbGoogleServicePrivateKey;
        private Label lbGoogleServicePrivateKey;
        // Required designer variable.
        private System.ComponentModel.IContainer components = null;

        public EngineAndGSuite(ProcessingParams processingParams, Uri helpUrl) : base(helpUrl)
        {
            // InitializeComponent checks cbGSuite before wiring its handler, so the handler does
            // not run here while pParams is still unset.
            InitializeComponent();

            pParams = processingParams;
        }

        public override bool SetSettings()
        {
            errorProvider.Clear();
            pParams.GSuite = cbGSuite.Checked;
            // When unchecked, credential values already in pParams are left as they were.
            if (cbGSuite.Checked)
            {
                pParams.GoogleServiceAccountID = tbGoogleServiceAccountID.Text;
                // Carriage returns are dropped so a multiline key keeps only \n breaks; "A\r\nB"
                // becomes "A\nB".
                pParams.GoogleServicePrivateKey = tbGoogleServicePrivateKey.Text.Replace("\r", "");
            }
            
            return true;
        }

        private void cbGSuite_CheckedChanged(object sender, EventArgs e)
        {
            pParams.GSuite = lbGoogleServiceAccountID.Enabled =
                tbGoogleServiceAccountID.Enabled = lbGoogleServicePrivateKey.Enabled =
                    tbGoogleServicePrivateKey.Enabled = cbGSuite.Checked;
            errorProvider.Clear();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lbGoogleServiceAccountID = new System.Windows.Forms.Label();
            this.tbGoogleServiceAccountID = new System.Windows.Forms.TextBox();
            this.cbGSuite = new System.Windows.Forms.CheckBox();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.cbWebDav = new System.Windows.Forms.CheckBox();
            this.tbGoogleServicePrivateKey = new System.Windows.Forms.TextBox();
            this.lbGoogleServicePrivateKey = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // lbGoogleServiceAccountID
            // 
            this.lbGoogleServiceAccountID.AutoSize = true;
            this.lbGoogleServiceAccountID.Location = new System.Drawing.Point(53, 118);
            this.lbGoogleServiceAccountID.Name = "lbGoogleServiceAccountID";
            this.lbGoogleServiceAccountID.Size = new System.Drawing.Size(140, 13);
            this.lbGoogleServiceAccountID.TabIndex = 3;
            this.lbGoogleServiceAccountID.Text = "Google Service Account ID:";
            // 
            // tbGoogleServiceAccountID
            // 
            this.tbGoogleServiceAccountID.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.tbGoogleServiceAccountID.Location = new System.Drawing.Point(56, 134);
            this.tbGoogleServiceAccountID.Name = "tbGoogleServiceAccountID";
            this.tbGoogleServiceAccountID.Size = new System.Drawing.Size(411, 20);
            this.tbGoogleServiceAccountID.TabIndex = 1;
            // 
            // cbGSuite
            // 
            this.cbGSuite.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.cbGSuite.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbGSuite.Checked = true;
            this.cbGSuite.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbGSuite.Location = new System.Drawing.Point(27, 72);
            this.cbGSuite.Name = "cbGSuite";
            this.cbGSuite.Size = new System.Drawing.Size(466, 30);
            this.cbGSuite.TabIndex = 5;
            this.cbGSuite.Text = "G Suite Edit/Preview";
            this.cbGSuite.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbGSuite.UseVisualStyleBackColor = true;
            this.cbGSuite.CheckedChanged += new System.EventHandler(this.cbGSuite_CheckedChanged);
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // cbWebDav
            // 
            this.cbWebDav.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.cbWebDav.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbWebDav.Checked = true;
            this.cbWebDav.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbWebDav.Enabled = false;
            this.cbWebDav.Location = new System.Drawing.Point(27, 36);
            this.cbWebDav.Name = "cbWebDav";
            this.cbWebDav.Size = new System.Drawing.Size(466, 30);
            this.cbWebDav.TabIndex = 7;
            this.cbWebDav.Text = "Web Dav";
            this.cbWebDav.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbWebDav.UseVisualStyleBackColor = true;
            // 
            // tbGoogleServicePrivateKey
            // 
            this.tbGoogleServicePrivateKey.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.tbGoogleServicePrivateKey.Location = new System.Drawing.Point(56, 196);
            this.tbGoogleServicePrivateKey.Multiline = true;
            this.tbGoogleServicePrivateKey.Name = "tbGoogleServicePrivateKey";
            this.tbGoogleServicePrivateKey.ScrollBars = ScrollBars.Vertical;
            this.tbGoogleServicePrivateKey.Size = new System.Drawing.Size(411, 80);
            this.tbGoogleServicePrivateKey.TabIndex = 8;
            // 
            // lbGoogleServicePrivateKey
            // 
            this.lbGoogleServicePrivateKey.AutoSize = true;
            this.lbGoogleServicePrivateKey.Location = new System.Drawing.Point(53, 180);
            this.lbGoogleServicePrivateKey.Name = "lbGoogleServicePrivateKey";
            this.lbGoogleServicePrivateKey.Size = new System.Drawing.Size(140, 13);
            this.lbGoogleServicePrivateKey.TabIndex = 9;
            this.lbGoogleServicePrivateKey.Text = "Google Service Private Key:";
            // 
            // WebDAVAndGSuite
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tbGoogleServicePrivateKey);
            this.Controls.Add(this.lbGoogleServicePrivateKey);
            this.Controls.Add(this.cbWebDav);
            this.Controls.Add(this.cbGSuite);
            this.Controls.Add(this.tbGoogleServiceAccountID);
            this.Controls.Add(this.lbGoogleServiceAccountID);
            this.Name = "WebDAVAndGSuite";
            this.Size = new System.Drawing.Size(496, 333);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

    }
}
