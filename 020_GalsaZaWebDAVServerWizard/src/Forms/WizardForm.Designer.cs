namespace GalsaZa.WebDAV.Server.Wizard.Forms
{
    partial class WizardForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardForm));
            this.splitContainerVertical = new System.Windows.Forms.SplitContainer();
            this.cbNetCoreVersions = new System.Windows.Forms.ComboBox();
            this.lblEngineAndGSuite = new System.Windows.Forms.Label();
            this.lnkSetLicense = new System.Windows.Forms.LinkLabel();
            this.lblCalDavCardDAV = new System.Windows.Forms.Label();
            this.lblStepAspNet = new System.Windows.Forms.Label();
            this.lblDeltaVOptions = new System.Windows.Forms.Label();
            this.lblAclOptions = new System.Windows.Forms.Label();
            this.lblStartAction = new System.Windows.Forms.Label();
            this.lblStep4 = new System.Windows.Forms.Label();
            this.lblStep3 = new System.Windows.Forms.Label();
            this.lblStep2 = new System.Windows.Forms.Label();
            this.lblStep1 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnBack = new System.Windows.Forms.Button();
            this.btnNext = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lblStep5 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerVertical)).BeginInit();
            this.splitContainerVertical.Panel1.SuspendLayout();
            this.splitContainerVertical.Panel2.SuspendLayout();
            this.splitContainerVertical.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainerVertical
            // 
            this.splitContainerVertical.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerVertical.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainerVertical.IsSplitterFixed = true;
            this.splitContainerVertical.Location = new System.Drawing.Point(0, 0);
            this.splitContainerVertical.Name = "splitContainerVertical";
            // 
            // splitContainerVertical.Panel1
            // 
            this.splitContainerVertical.Panel1.BackColor = System.Drawing.Color.White;
            this.splitContainerVertical.Panel1.Controls.Add(this.lblStep5);
            this.splitContainerVertical.Panel1.Controls.Add(this.cbNetCoreVersions);
            this.splitContainerVertical.Panel1.Controls.Add(this.lblEngineAndGSuite);
            this.splitContainerVertical.Panel1.Controls.Add(this.lnkSetLicense);
            this.splitContainerVertical.Panel1.Controls.Add(this.lblCalDavCardDAV);
            this.splitContainerVertical.Panel1.Controls.Add(this.lblStepAspNet);
            this.splitContainerVertical.Panel1.Controls.Add(this.lblDeltaVOptions);
            this.splitContainerVertical.Panel1.Controls.Add(this.lblAclOptions);
            this.splitContainerVertical.Panel1.Controls.Add(this.lblStartAction);
            this.splitContainerVertical.Panel1.Controls.Add(this.lblStep4);
            this.splitContainerVertical.Panel1.Controls.Add(this.lblStep3);
            this.splitContainerVertical.Panel1.Controls.Add(this.lblStep2);
            this.splitContainerVertical.Panel1.Controls.Add(this.lblStep1);
            this.splitContainerVertical.Panel1.ForeColor = System.Drawing.Color.White;
            // 
            // splitContainerVertical.Panel2
            // 
            this.splitContainerVertical.Panel2.Controls.Add(this.panel1);
            this.splitContainerVertical.Size = new System.Drawing.Size(684, 507);
            this.splitContainerVertical.SplitterDistance = 180;
            this.splitContainerVertical.SplitterWidth = 1;
            this.splitContainerVertical.TabIndex = 9;
            // 
            // cbNetCoreVersions
            // 
            this.cbNetCoreVersions.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbNetCoreVersions.FormattingEnabled = true;
            this.cbNetCoreVersions.Location = new System.Drawing.Point(18, 263);
            this.cbNetCoreVersions.Name = "cbNetCoreVersions";
            this.cbNetCoreVersions.Size = new System.Drawing.Size(121, 21);
            this.cbNetCoreVersions.TabIndex = 10;
            this.cbNetCoreVersions.Visible = false;
            this.cbNetCoreVersions.SelectedIndexChanged += new System.EventHandler(this.cbNetCoreVersions_SelectedIndexChanged);
            // 
            // lblEngineAndGSuite
            // 
            this.lblEngineAndGSuite.AutoSize = true;
            this.lblEngineAndGSuite.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblEngineAndGSuite.Location = new System.Drawing.Point(15, 224);
            this.lblEngineAndGSuite.Name = "lblEngineAndGSuite";
            this.lblEngineAndGSuite.Size = new System.Drawing.Size(98, 13);
            this.lblEngineAndGSuite.TabIndex = 9;
            this.lblEngineAndGSuite.Text = "WebDAV / G Suite";
            this.lblEngineAndGSuite.Visible = false;
            // 
            // lnkSetLicense
            // 
            this.lnkSetLicense.AutoSize = true;
            this.lnkSetLicense.Location = new System.Drawing.Point(15, 478);
            this.lnkSetLicense.Name = "lnkSetLicense";
            this.lnkSetLicense.Size = new System.Drawing.Size(63, 13);
            this.lnkSetLicense.TabIndex = 8;
            this.lnkSetLicense.TabStop = true;
            this.lnkSetLicense.Text = "Set License";
            this.lnkSetLicense.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lnkSetLicense.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LnkSetLicense_LinkClicked);
            // 
            // lblCalDavCardDAV
            // 
            this.lblCalDavCardDAV.AutoSize = true;
            this.lblCalDavCardDAV.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblCalDavCardDAV.Location = new System.Drawing.Point(15, 201);
            this.lblCalDavCardDAV.Name = "lblCalDavCardDAV";
            this.lblCalDavCardDAV.Size = new System.Drawing.Size(99, 13);
            this.lblCalDavCardDAV.TabIndex = 7;
            this.lblCalDavCardDAV.Text = "CalDAV / CardDAV";
            this.lblCalDavCardDAV.Visible = false;
            // 
            // lblStepAspNet
            // 
            this.lblStepAspNet.AutoSize = true;
            this.lblStepAspNet.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblStepAspNet.Location = new System.Drawing.Point(15, 24);
            this.lblStepAspNet.Name = "lblStepAspNet";
            this.lblStepAspNet.Size = new System.Drawing.Size(84, 13);
            this.lblStepAspNet.TabIndex = 5;
            this.lblStepAspNet.Text = "WebDAV Folder";
            // 
            // lblDeltaVOptions
            // 
            this.lblDeltaVOptions.AutoSize = true;
            this.lblDeltaVOptions.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblDeltaVOptions.Location = new System.Drawing.Point(34, 112);
            this.lblDeltaVOptions.Name = "lblDeltaVOptions";
            this.lblDeltaVOptions.Size = new System.Drawing.Size(78, 13);
            this.lblDeltaVOptions.TabIndex = 4;
            this.lblDeltaVOptions.Text = "DeltaV Options";
            // 
            // lblAclOptions
            // 
            this.lblAclOptions.AutoSize = true;
            this.lblAclOptions.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblAclOptions.Location = new System.Drawing.Point(34, 90);
            this.lblAclOptions.Name = "lblAclOptions";
            this.lblAclOptions.Size = new System.Drawing.Size(66, 13);
            this.lblAclOptions.TabIndex = 4;
            this.lblAclOptions.Text = "ACL Options";
            // 
            // lblStartAction
            // 
            this.lblStartAction.AutoSize = true;
            this.lblStartAction.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblStartAction.Location = new System.Drawing.Point(15, 178);
            this.lblStartAction.Name = "lblStartAction";
            this.lblStartAction.Size = new System.Drawing.Size(79, 13);
            this.lblStartAction.TabIndex = 4;
            this.lblStartAction.Text = "VS Start Action";
            // 
            // lblStep4
            // 
            this.lblStep4.AutoSize = true;
            this.lblStep4.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblStep4.Location = new System.Drawing.Point(15, 156);
            this.lblStep4.Name = "lblStep4";
            this.lblStep4.Size = new System.Drawing.Size(75, 13);
            this.lblStep4.TabIndex = 4;
            this.lblStep4.Text = "Authentication";
            // 
            // lblStep3
            // 
            this.lblStep3.AutoSize = true;
            this.lblStep3.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblStep3.Location = new System.Drawing.Point(15, 134);
            this.lblStep3.Name = "lblStep3";
            this.lblStep3.Size = new System.Drawing.Size(96, 13);
            this.lblStep3.TabIndex = 3;
            this.lblStep3.Text = "Extended Features";
            // 
            // lblStep2
            // 
            this.lblStep2.AutoSize = true;
            this.lblStep2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblStep2.Location = new System.Drawing.Point(15, 68);
            this.lblStep2.Name = "lblStep2";
            this.lblStep2.Size = new System.Drawing.Size(94, 13);
            this.lblStep2.TabIndex = 2;
            this.lblStep2.Text = "Standard Features";
            // 
            // lblStep1
            // 
            this.lblStep1.AutoSize = true;
            this.lblStep1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblStep1.Location = new System.Drawing.Point(15, 46);
            this.lblStep1.Name = "lblStep1";
            this.lblStep1.Size = new System.Drawing.Size(71, 13);
            this.lblStep1.TabIndex = 1;
            this.lblStep1.Text = "Storage Type";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnBack);
            this.panel1.Controls.Add(this.btnNext);
            this.panel1.Controls.Add(this.groupBox1);
            this.panel1.Controls.Add(this.btnCancel);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 447);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(503, 60);
            this.panel1.TabIndex = 17;
            // 
            // btnBack
            // 
            this.btnBack.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBack.CausesValidation = false;
            this.btnBack.Location = new System.Drawing.Point(199, 20);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(95, 28);
            this.btnBack.TabIndex = 15;
            this.btnBack.Text = "< &Previous";
            this.btnBack.UseVisualStyleBackColor = true;
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // btnNext
            // 
            this.btnNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnNext.Location = new System.Drawing.Point(300, 20);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(95, 28);
            this.btnNext.TabIndex = 13;
            this.btnNext.Text = "&Next >";
            this.btnNext.UseVisualStyleBackColor = true;
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupBox1.Location = new System.Drawing.Point(0, -1);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(503, 11);
            this.groupBox1.TabIndex = 16;
            this.groupBox1.TabStop = false;
            this.groupBox1.UseCompatibleTextRendering = true;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.CausesValidation = false;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(401, 20);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(90, 28);
            this.btnCancel.TabIndex = 14;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // lblStep5
            // 
            this.lblStep5.AutoSize = true;
            this.lblStep5.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblStep5.Location = new System.Drawing.Point(16, 245);
            this.lblStep5.Name = "lblStep5";
            this.lblStep5.Size = new System.Drawing.Size(74, 13);
            this.lblStep5.TabIndex = 11;
            this.lblStep5.Text = "Client UI Type";
            this.lblStep5.Visible = false;
            // 
            // WizardForm
            // 
            this.AcceptButton = this.btnNext;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(684, 507);
            this.Controls.Add(this.splitContainerVertical);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.HelpButton = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WizardForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.WizardForm_HelpButtonClicked);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.WizardForm_FormClosing);
            this.Load += new System.EventHandler(this.WizardForm_Load);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.WizardForm_HelpRequested);
            this.splitContainerVertical.Panel1.ResumeLayout(false);
            this.splitContainerVertical.Panel1.PerformLayout();
            this.splitContainerVertical.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerVertical)).EndInit();
            this.splitContainerVertical.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.SplitContainer splitContainerVertical;
        private System.Windows.Forms.Label lblStep4;
        private System.Windows.Forms.Label lblStep3;
        private System.Windows.Forms.Label lblStep2;
        private System.Windows.Forms.Label lblStep1;
        protected System.Windows.Forms.Button btnNext;
        protected System.Windows.Forms.Button btnBack;
        protected System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label lblStepAspNet;
        private System.Windows.Forms.Label lblDeltaVOptions;
        private System.Windows.Forms.Label lblAclOptions;
        private System.Windows.Forms.Label lblStartAction;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label lblCalDavCardDAV;
        private System.Windows.Forms.LinkLabel lnkSetLicense;
        private System.Windows.Forms.Label lblEngineAndGSuite;
        private System.Windows.Forms.ComboBox cbNetCoreVersions;
        private System.Windows.Forms.Label lblStep5;
    }
}
