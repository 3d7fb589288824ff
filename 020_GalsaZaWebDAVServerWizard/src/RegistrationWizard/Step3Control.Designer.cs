namespace GalsaZa.WebDAV.Server.Wizard.RegistrationWizard
{
    partial class Step3Control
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btSelectLicense = new System.Windows.Forms.Button();
            this.tbPath = new System.Windows.Forms.TextBox();
            this.lblLicenseFile = new System.Windows.Forms.Label();
            this.lblAfterRegistration = new System.Windows.Forms.Label();
            this.lblSpecifyLicense = new System.Windows.Forms.Label();
            this.SuspendLayout();
            this.btSelectLicense.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btSelectLicense.Location = new System.Drawing.Point(320, 33);
            this.btSelectLicense.Name = "btSelectLicense";
            this.btSelectLicense.Size = new System.Drawing.Size(75, 23);
            this.btSelectLicense.TabIndex = 1;
            this.btSelectLicense.Text = "Browse...";
            this.btSelectLicense.UseVisualStyleBackColor = true;
            this.btSelectLicense.Click += new System.EventHandler(this.btSelectLicense_Click);
            // 
            // tbPath
            // 
            this.tbPath.Location = new System.Drawing.Point(85, 35);
            this.tbPath.Name = "tbPath";
            this.tbPath.Size = new System.Drawing.Size(229, 20);
            this.tbPath.TabIndex = 0;
            // 
            // lblLicenseFile
            // 
            this.lblLicenseFile.AutoSize = true;
            this.lblLicenseFile.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblLicenseFile.Location = new System.Drawing.Point(16, 38);
            this.lblLicenseFile.Name = "lblLicenseFile";
            this.lblLicenseFile.Size = new System.Drawing.Size(63, 13);
            this.lblLicenseFile.TabIndex = 15;
            this.lblLicenseFile.Text = "License file:";
            // 
            // lblAfterRegistration
            // 
            this.lblAfterRegistration.AutoSize = true;
            this.lblAfterRegistration.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblAfterRegistration.Location = new System.Drawing.Point(16, 75);
            this.lblAfterRegistration.Name = "lblAfterRegistration";
            this.lblAfterRegistration.Size = new System.Drawing.Size(283, 13);
            this.lblAfterRegistration.TabIndex = 14;
            this.lblAfterRegistration.Text = "After the registration you can safely remove the license file.";
            // 
            // lblSpecifyLicense
            // 
            this.lblSpecifyLicense.AutoSize = true;
            this.lblSpecifyLicense.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblSpecifyLicense.Location = new System.Drawing.Point(16, 16);
            this.lblSpecifyLicense.Name = "lblSpecifyLicense";
            this.lblSpecifyLicense.Size = new System.Drawing.Size(323, 13);
            this.lblSpecifyLicense.TabIndex = 13;
            this.lblSpecifyLicense.Text = "Please specify the license file below. Click Browse to select the file.";
            // 
            // Step3Control
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btSelectLicense);
            this.Controls.Add(this.tbPath);
            this.Controls.Add(this.lblLicenseFile);
            this.Controls.Add(this.lblAfterRegistration);
            this.Controls.Add(this.lblSpecifyLicense);
            this.Name = "Step3Control";
            this.Size = new System.Drawing.Size(412, 227);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btSelectLicense;
        private System.Windows.Forms.TextBox tbPath;
        private System.Windows.Forms.Label lblLicenseFile;
        private System.Windows.Forms.Label lblAfterRegistration;
        private System.Windows.Forms.Label lblSpecifyLicense;
    }
}
