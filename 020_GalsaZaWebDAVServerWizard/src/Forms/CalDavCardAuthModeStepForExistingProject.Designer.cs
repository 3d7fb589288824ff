namespace GalsaZa.WebDAV.Server.Wizard.Forms
{
    public class CalDavCardAuthModeStepForExistingProject : AuthModeStepForExistingProject
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public CalDavCardAuthModeStepForExistingProject(GalsaZa.WebDav.Server.SampleGenerator.ProcessingParams processingParams, WizardType wizardType, System.Uri helpUrl)
            :base(processingParams, wizardType, helpUrl)
        { }

        protected override void InitializeComponents()
        {
            InitializeComponent();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CalDavCardAuthModeStepForExistingProject));
            this.lblAspNetForms = new System.Windows.Forms.Label();
            this.lblNoteAspNetForms = new System.Windows.Forms.Label();
            this.panelWithRbs = new System.Windows.Forms.Panel();
            this.rbWindows = new System.Windows.Forms.RadioButton();
            this.rbAnonymous = new System.Windows.Forms.RadioButton();
            this.rbFormsCookies = new System.Windows.Forms.RadioButton();
            this.cbBasic = new System.Windows.Forms.CheckBox();
            this.cbDigest = new System.Windows.Forms.CheckBox();
            this.cbMsofba = new System.Windows.Forms.CheckBox();
            this.lblAspNetWindows = new System.Windows.Forms.Label();
            this.lblNoteAspNetWindows = new System.Windows.Forms.Label();
            this.lblNecessaryConfigFilesNotFound = new System.Windows.Forms.Label();
            this.panelWithRbs.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblAspNetForms
            // 
            this.lblAspNetForms.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblAspNetForms.Location = new System.Drawing.Point(18, 20);
            this.lblAspNetForms.Name = "lblAspNetForms";
            this.lblAspNetForms.Size = new System.Drawing.Size(494, 80);
            this.lblAspNetForms.TabIndex = 5;
            this.lblAspNetForms.Text = resources.GetString("lblAspNetForms.Text");
            // 
            // lblNoteAspNetForms
            // 
            this.lblNoteAspNetForms.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblNoteAspNetForms.Location = new System.Drawing.Point(18, 354);
            this.lblNoteAspNetForms.Name = "lblNoteAspNetForms";
            this.lblNoteAspNetForms.Size = new System.Drawing.Size(494, 68);
            this.lblNoteAspNetForms.TabIndex = 10;
            this.lblNoteAspNetForms.Text = resources.GetString("lblNoteAspNetForms.Text");
            // 
            // panelWithRbs
            // 
            this.panelWithRbs.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelWithRbs.Controls.Add(this.rbWindows);
            this.panelWithRbs.Controls.Add(this.rbAnonymous);
            this.panelWithRbs.Controls.Add(this.rbFormsCookies);
            this.panelWithRbs.Controls.Add(this.cbBasic);
            this.panelWithRbs.Controls.Add(this.cbDigest);
            this.panelWithRbs.Controls.Add(this.cbMsofba);
            this.panelWithRbs.Location = new System.Drawing.Point(0, 102);
            this.panelWithRbs.Name = "panelWithRbs";
            this.panelWithRbs.Size = new System.Drawing.Size(529, 238);
            this.panelWithRbs.TabIndex = 11;
            // 
            // rbWindows
            // 
            this.rbWindows.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rbWindows.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rbWindows.Location = new System.Drawing.Point(18, 184);
            this.rbWindows.Name = "rbWindows";
            this.rbWindows.Size = new System.Drawing.Size(497, 59);
            this.rbWindows.TabIndex = 13;
            this.rbWindows.TabStop = true;
            this.rbWindows.Text = resources.GetString("rbWindows.Text");
            this.rbWindows.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rbWindows.UseVisualStyleBackColor = true;
            // 
            // rbAnonymous
            // 
            this.rbAnonymous.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rbAnonymous.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rbAnonymous.Location = new System.Drawing.Point(18, 3);
            this.rbAnonymous.Name = "rbAnonymous";
            this.rbAnonymous.Size = new System.Drawing.Size(497, 34);
            this.rbAnonymous.TabIndex = 0;
            this.rbAnonymous.TabStop = true;
            this.rbAnonymous.Text = "Anonymous. Anyone will be able to browse and edit files on your WebDAV server. In" +
    " most cases you will use this option for testing and demonstration purposes only" +
    ".";
            this.rbAnonymous.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rbAnonymous.UseVisualStyleBackColor = true;
            // 
            // rbFormsCookies
            // 
            this.rbFormsCookies.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rbFormsCookies.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rbFormsCookies.Location = new System.Drawing.Point(18, 37);
            this.rbFormsCookies.Name = "rbFormsCookies";
            this.rbFormsCookies.Size = new System.Drawing.Size(497, 20);
            this.rbFormsCookies.TabIndex = 2;
            this.rbFormsCookies.TabStop = true;
            this.rbFormsCookies.Text = "Cookies / Forms. Select options below to generate Mixed authentication:";
            this.rbFormsCookies.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rbFormsCookies.UseVisualStyleBackColor = true;
            // 
            // cbBasic
            // 
            this.cbBasic.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbBasic.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbBasic.Location = new System.Drawing.Point(45, 57);
            this.cbBasic.Name = "cbBasic";
            this.cbBasic.Size = new System.Drawing.Size(470, 27);
            this.cbBasic.TabIndex = 0;
            this.cbBasic.Text = "Basic. Supported by majority of CalDAV / CardDAV clients.";
            this.cbBasic.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbBasic.UseVisualStyleBackColor = true;
            // 
            // cbDigest
            // 
            this.cbDigest.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbDigest.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbDigest.Checked = true;
            this.cbDigest.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbDigest.Location = new System.Drawing.Point(45, 88);
            this.cbDigest.Name = "cbDigest";
            this.cbDigest.Size = new System.Drawing.Size(457, 38);
            this.cbDigest.TabIndex = 0;
            this.cbDigest.Text = "Digest. Can be used both via HTTP and HTTPS. It is more secure comparing to Basic" +
    " authentication.";
            this.cbDigest.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbDigest.UseVisualStyleBackColor = true;
            // 
            // cbMsofba
            // 
            this.cbMsofba.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbMsofba.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbMsofba.Checked = true;
            this.cbMsofba.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbMsofba.Location = new System.Drawing.Point(45, 131);
            this.cbMsofba.Name = "cbMsofba";
            this.cbMsofba.Size = new System.Drawing.Size(457, 50);
            this.cbMsofba.TabIndex = 0;
            this.cbMsofba.Text = "MS-OFBA. Supported by MS Office 2007 SP1 and later. Not supported by MS Mini-redi" +
    "rector and OS X Finder. Supports third-party OAuth providers such as Facebook, G" +
    "oogle, Twitter, etc.";
            this.cbMsofba.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbMsofba.UseVisualStyleBackColor = true;
            // 
            // lblAspNetWindows
            // 
            this.lblAspNetWindows.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblAspNetWindows.Location = new System.Drawing.Point(18, 20);
            this.lblAspNetWindows.Name = "lblAspNetWindows";
            this.lblAspNetWindows.Size = new System.Drawing.Size(494, 33);
            this.lblAspNetWindows.TabIndex = 12;
            this.lblAspNetWindows.Text = "The Wizard has detected that your website is using Integrated Windows Authenticat" +
    "ion. Your WebDAV Server can only use Windows authentication in this case.";
            this.lblAspNetWindows.Visible = false;
            // 
            // lblNoteAspNetWindows
            // 
            this.lblNoteAspNetWindows.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblNoteAspNetWindows.Location = new System.Drawing.Point(18, 353);
            this.lblNoteAspNetWindows.Name = "lblNoteAspNetWindows";
            this.lblNoteAspNetWindows.Size = new System.Drawing.Size(494, 53);
            this.lblNoteAspNetWindows.TabIndex = 13;
            this.lblNoteAspNetWindows.Text = resources.GetString("lblNoteAspNetWindows.Text");
            this.lblNoteAspNetWindows.Visible = false;
            this.lblNoteAspNetWindows.Click += new System.EventHandler(this.lblNoteAspNetWindows_Click);
            // 
            // lblNecessaryConfigFilesNotFound
            // 
            this.lblNecessaryConfigFilesNotFound.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblNecessaryConfigFilesNotFound.Location = new System.Drawing.Point(18, 421);
            this.lblNecessaryConfigFilesNotFound.Name = "lblNecessaryConfigFilesNotFound";
            this.lblNecessaryConfigFilesNotFound.Size = new System.Drawing.Size(494, 72);
            this.lblNecessaryConfigFilesNotFound.TabIndex = 13;
            this.lblNecessaryConfigFilesNotFound.Text = "Basic, Digest, and MS-OFBA options are disabled because one or more of the followi" +
    "ng files are not found: Startup.Auth.cs, IdentityConfig.cs, IdentityModels.cs.";
            this.lblNecessaryConfigFilesNotFound.Visible = false;
            // 
            // CalDavCardAuthModeStepForExistingProject
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblNoteAspNetWindows);
            this.Controls.Add(this.lblAspNetWindows);
            this.Controls.Add(this.panelWithRbs);
            this.Controls.Add(this.lblNoteAspNetForms);
            this.Controls.Add(this.lblNecessaryConfigFilesNotFound);
            this.Controls.Add(this.lblAspNetForms);
            this.Name = "CalDavCardAuthModeStepForExistingProject";
            this.Size = new System.Drawing.Size(529, 475);
            this.panelWithRbs.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
