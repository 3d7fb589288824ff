namespace GalsaZa.WebDAV.Server.Wizard.Forms {
	partial class AclOptionsControl {
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AclOptionsControl));
			this.panelAccounts = new System.Windows.Forms.Panel();
			this.rbUseFollowingAccount = new System.Windows.Forms.RadioButton();
			this.rbCreateNewWindowsAccount = new System.Windows.Forms.RadioButton();
			this.ckBoxGrantWrite = new System.Windows.Forms.CheckBox();
			this.ckBoxGrantRead = new System.Windows.Forms.CheckBox();
			this.btnBrowseAccounts = new System.Windows.Forms.Button();
			this.tbConfirmPassword = new System.Windows.Forms.TextBox();
			this.tbPassword = new System.Windows.Forms.TextBox();
			this.tbAccountName = new System.Windows.Forms.TextBox();
			this.lblCnfrmPswrd = new System.Windows.Forms.Label();
			this.lblPswrd = new System.Windows.Forms.Label();
			this.lblAcName = new System.Windows.Forms.Label();
			this.ckBoxAllowAnonymousAccess = new System.Windows.Forms.CheckBox();
			this.btnBrowseDomains = new System.Windows.Forms.Button();
			this.cmbDomains = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.panelAccounts.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelAccounts
			// 
			this.panelAccounts.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.panelAccounts.Controls.Add(this.rbUseFollowingAccount);
			this.panelAccounts.Controls.Add(this.rbCreateNewWindowsAccount);
			this.panelAccounts.Location = new System.Drawing.Point(8, 138);
			this.panelAccounts.Name = "panelAccounts";
			this.panelAccounts.Size = new System.Drawing.Size(534, 45);
			this.panelAccounts.TabIndex = 29;
			// 
			// rbUseFollowingAccount
			// 
			this.rbUseFollowingAccount.AutoSize = true;
			this.rbUseFollowingAccount.Location = new System.Drawing.Point(49, 26);
			this.rbUseFollowingAccount.Name = "rbUseFollowingAccount";
			this.rbUseFollowingAccount.Size = new System.Drawing.Size(133, 17);
			this.rbUseFollowingAccount.TabIndex = 14;
			this.rbUseFollowingAccount.Text = "Use following account:";
			this.rbUseFollowingAccount.UseVisualStyleBackColor = true;
			this.rbUseFollowingAccount.CheckedChanged += new System.EventHandler(this.rbUseFollowingAccount_CheckedChanged);
			// 
			// rbCreateNewWindowsAccount
			// 
			this.rbCreateNewWindowsAccount.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.rbCreateNewWindowsAccount.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.rbCreateNewWindowsAccount.Checked = true;
			this.rbCreateNewWindowsAccount.Location = new System.Drawing.Point(49, 0);
			this.rbCreateNewWindowsAccount.Name = "rbCreateNewWindowsAccount";
			this.rbCreateNewWindowsAccount.Size = new System.Drawing.Size(500, 30);
			this.rbCreateNewWindowsAccount.TabIndex = 13;
			this.rbCreateNewWindowsAccount.TabStop = true;
			this.rbCreateNewWindowsAccount.Text = "Create new Windows account for anonymous access: WebDAV_anonymous5";
			this.rbCreateNewWindowsAccount.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.rbCreateNewWindowsAccount.UseVisualStyleBackColor = true;
			// 
			// ckBoxGrantWrite
			// 
			this.ckBoxGrantWrite.AutoSize = true;
			this.ckBoxGrantWrite.Location = new System.Drawing.Point(57, 299);
			this.ckBoxGrantWrite.Name = "ckBoxGrantWrite";
			this.ckBoxGrantWrite.Size = new System.Drawing.Size(360, 17);
			this.ckBoxGrantWrite.TabIndex = 37;
			this.ckBoxGrantWrite.Text = "Grant anonymous user write permissions on all items in WebDAV folder.";
			this.ckBoxGrantWrite.UseVisualStyleBackColor = true;
			// 
			// ckBoxGrantRead
			// 
			this.ckBoxGrantRead.AutoSize = true;
			this.ckBoxGrantRead.Checked = true;
			this.ckBoxGrantRead.CheckState = System.Windows.Forms.CheckState.Checked;
			this.ckBoxGrantRead.Location = new System.Drawing.Point(57, 276);
			this.ckBoxGrantRead.Name = "ckBoxGrantRead";
			this.ckBoxGrantRead.Size = new System.Drawing.Size(359, 17);
			this.ckBoxGrantRead.TabIndex = 34;
			this.ckBoxGrantRead.Text = "Grant anonymous user read permissions on all items in WebDAV folder.";
			this.ckBoxGrantRead.UseVisualStyleBackColor = true;
			// 
			// btnBrowseAccounts
			// 
			this.btnBrowseAccounts.Enabled = false;
			this.btnBrowseAccounts.Location = new System.Drawing.Point(418, 183);
			this.btnBrowseAccounts.Name = "btnBrowseAccounts";
			this.btnBrowseAccounts.Size = new System.Drawing.Size(75, 23);
			this.btnBrowseAccounts.TabIndex = 33;
			this.btnBrowseAccounts.Text = "Browse...";
			this.btnBrowseAccounts.UseVisualStyleBackColor = true;
			this.btnBrowseAccounts.Click += new System.EventHandler(this.btnBrowseAccounts_Click);
			// 
			// tbConfirmPassword
			// 
			this.tbConfirmPassword.Enabled = false;
			this.tbConfirmPassword.Location = new System.Drawing.Point(194, 237);
			this.tbConfirmPassword.Name = "tbConfirmPassword";
			this.tbConfirmPassword.Size = new System.Drawing.Size(218, 20);
			this.tbConfirmPassword.TabIndex = 32;
			this.tbConfirmPassword.UseSystemPasswordChar = true;
			// 
			// tbPassword
			// 
			this.tbPassword.Enabled = false;
			this.tbPassword.Location = new System.Drawing.Point(195, 211);
			this.tbPassword.Name = "tbPassword";
			this.tbPassword.Size = new System.Drawing.Size(217, 20);
			this.tbPassword.TabIndex = 31;
			this.tbPassword.UseSystemPasswordChar = true;
			// 
			// tbAccountName
			// 
			this.tbAccountName.Enabled = false;
			this.tbAccountName.Location = new System.Drawing.Point(195, 185);
			this.tbAccountName.Name = "tbAccountName";
			this.tbAccountName.ReadOnly = true;
			this.tbAccountName.Size = new System.Drawing.Size(217, 20);
			this.tbAccountName.TabIndex = 30;
			// 
			// lblCnfrmPswrd
			// 
			this.lblCnfrmPswrd.AutoSize = true;
			this.lblCnfrmPswrd.Location = new System.Drawing.Point(95, 240);
			this.lblCnfrmPswrd.Name = "lblCnfrmPswrd";
			this.lblCnfrmPswrd.Size = new System.Drawing.Size(93, 13);
			this.lblCnfrmPswrd.TabIndex = 38;
			this.lblCnfrmPswrd.Text = "Confirm password:";
			// 
			// lblPswrd
			// 
			this.lblPswrd.AutoSize = true;
			this.lblPswrd.Location = new System.Drawing.Point(133, 214);
			this.lblPswrd.Name = "lblPswrd";
			this.lblPswrd.Size = new System.Drawing.Size(56, 13);
			this.lblPswrd.TabIndex = 36;
			this.lblPswrd.Text = "Password:";
			// 
			// lblAcName
			// 
			this.lblAcName.AutoSize = true;
			this.lblAcName.Location = new System.Drawing.Point(110, 188);
			this.lblAcName.Name = "lblAcName";
			this.lblAcName.Size = new System.Drawing.Size(79, 13);
			this.lblAcName.TabIndex = 35;
			this.lblAcName.Text = "Account name:";
			// 
			// ckBoxAllowAnonymousAccess
			// 
			this.ckBoxAllowAnonymousAccess.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.ckBoxAllowAnonymousAccess.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.ckBoxAllowAnonymousAccess.Checked = true;
			this.ckBoxAllowAnonymousAccess.CheckState = System.Windows.Forms.CheckState.Checked;
			this.ckBoxAllowAnonymousAccess.Location = new System.Drawing.Point(26, 115);
			this.ckBoxAllowAnonymousAccess.Name = "ckBoxAllowAnonymousAccess";
			this.ckBoxAllowAnonymousAccess.Size = new System.Drawing.Size(490, 17);
			this.ckBoxAllowAnonymousAccess.TabIndex = 28;
			this.ckBoxAllowAnonymousAccess.Text = "Allow anonymous access. The Windows account specified below will be used as anony" +
				"mous user.";
			this.ckBoxAllowAnonymousAccess.UseVisualStyleBackColor = true;
			this.ckBoxAllowAnonymousAccess.CheckedChanged += new System.EventHandler(this.ckBoxAllowAnonymousAccess_CheckedChanged);
			// 
			// btnBrowseDomains
			// 
			this.btnBrowseDomains.Enabled = false;
			this.btnBrowseDomains.Location = new System.Drawing.Point(227, 75);
			this.btnBrowseDomains.Name = "btnBrowseDomains";
			this.btnBrowseDomains.Size = new System.Drawing.Size(75, 23);
			this.btnBrowseDomains.TabIndex = 18;
			this.btnBrowseDomains.Text = "Browse...";
			this.btnBrowseDomains.UseVisualStyleBackColor = true;
			// 
			// cmbDomains
			// 
			this.cmbDomains.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbDomains.FormattingEnabled = true;
			this.cmbDomains.Location = new System.Drawing.Point(49, 77);
			this.cmbDomains.Name = "cmbDomains";
			this.cmbDomains.Size = new System.Drawing.Size(172, 21);
			this.cmbDomains.TabIndex = 16;
			this.cmbDomains.SelectedIndexChanged += new System.EventHandler(this.cmbDomains_SelectedIndexChanged);
			// 
			// label2
			// 
			this.label2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.label2.Location = new System.Drawing.Point(18, 20);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(498, 54);
			this.label2.TabIndex = 19;
			this.label2.Text = resources.GetString("label2.Text");
			// 
			// AclOptionsControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panelAccounts);
			this.Controls.Add(this.ckBoxGrantWrite);
			this.Controls.Add(this.ckBoxGrantRead);
			this.Controls.Add(this.btnBrowseAccounts);
			this.Controls.Add(this.tbConfirmPassword);
			this.Controls.Add(this.tbPassword);
			this.Controls.Add(this.tbAccountName);
			this.Controls.Add(this.lblCnfrmPswrd);
			this.Controls.Add(this.lblPswrd);
			this.Controls.Add(this.lblAcName);
			this.Controls.Add(this.ckBoxAllowAnonymousAccess);
			this.Controls.Add(this.btnBrowseDomains);
			this.Controls.Add(this.cmbDomains);
			this.Controls.Add(this.label2);
			this.Name = "AclOptionsControl";
			this.Size = new System.Drawing.Size(534, 572);
			this.Load += new System.EventHandler(this.AclOptionsControl_Load);
			this.panelAccounts.ResumeLayout(false);
			this.panelAccounts.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.Panel panelAccounts;
		private System.Windows.Forms.RadioButton rbUseFollowingAccount;
		private System.Windows.Forms.RadioButton rbCreateNewWindowsAccount;
		private System.Windows.Forms.CheckBox ckBoxGrantWrite;
		private System.Windows.Forms.CheckBox ckBoxGrantRead;
		private System.Windows.Forms.Button btnBrowseAccounts;
		private System.Windows.Forms.TextBox tbConfirmPassword;
		private System.Windows.Forms.TextBox tbPassword;
		private System.Windows.Forms.TextBox tbAccountName;
		private System.Windows.Forms.Label lblCnfrmPswrd;
		private System.Windows.Forms.Label lblPswrd;
		private System.Windows.Forms.Label lblAcName;
		private System.Windows.Forms.CheckBox ckBoxAllowAnonymousAccess;
		private System.Windows.Forms.Button btnBrowseDomains;
		private System.Windows.Forms.ComboBox cmbDomains;
		private System.Windows.Forms.Label label2;
	}
}
