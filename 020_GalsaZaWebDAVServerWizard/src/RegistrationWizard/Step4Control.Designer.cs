namespace GalsaZa.WebDAV.Server.Wizard.RegistrationWizard
{
    partial class Step4Control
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
            this.lbThankYou = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lbThankYou
            // 
            this.lbThankYou.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbThankYou.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lbThankYou.Location = new System.Drawing.Point(17, 12);
            this.lbThankYou.Name = "lbThankYou";
            this.lbThankYou.Size = new System.Drawing.Size(379, 69);
            this.lbThankYou.TabIndex = 11;
            this.lbThankYou.Text = "Thank you for choosing GalsaZa WebDAV Server! Your copy of GalsaZa WebDAV Server has" +
    " been successfully registered.";
            // 
            // Step4Control
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lbThankYou);
            this.Name = "Step4Control";
            this.Size = new System.Drawing.Size(412, 227);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label lbThankYou;
    }
}
