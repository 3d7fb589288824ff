/*
 * Shows a final wizard page that lets the user share a prefilled, editable message on Twitter. The
 * Tweet button URL-encodes the text box content and opens the Twitter intent URL in the default
 * browser. The page hides the Back and Next buttons and relabels Cancel as Close, so the only way
 * out is closing the wizard.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.Web;

namespace GalsaZa.WebDAV.Server.Wizard.Forms
{
    public class TweetControl : Xstep
    {
        private Label lblTweet;
        private TextBox tbTweetText;
        private Button btnTweet;
        /// <summary>
        /// Default message copied into the text box by the constructor.
        /// </summary>
        private string TweetText = "Just started creating WebDAV server using Example WebDAV Server Engine: http://www.dav-engine.example/server/";
        private System.ComponentModel.IContainer components = null;


        /// <summary>
        /// Initializes new instance of this class.
        /// </summary>
        public TweetControl(Uri helpUrl) : base(helpUrl)
        {
            this.InitializeComponent();
            // Runs after InitializeComponent so the text box already exists.
            tbTweetText.Text = TweetText;
        }

       
        private void TweetControl_Resize(object sender, EventArgs e)
        {
        }

        private void Center(Control control)
        {
            control.Left = (this.ClientRectangle.Width - control.Width) / 2;
        }

        private void btnTweet_Click(object sender, EventArgs e)
        {
            // Encoding lets spaces, ':' and '/' in the message travel safely inside the text query
            // parameter.
            string tweet = HttpUtility.UrlEncode(tbTweetText.Text);
            Process.Start("https://twitter.com/intent/tweet?source=webclient&text=" + tweet);
        }


        public override void SetButtons(Button btnBack, Button btnNext, Button btnCancel)
        {
            // Back and Next are both hidden and disabled, so this page ends the wizard.
            btnBack.Visible = btnNext.Visible = btnBack.Enabled = btnNext.Enabled = false;
            btnCancel.Enabled = true;
            // The '&' marks C as the keyboard mnemonic for the button.
            btnCancel.Text = "&Close";
        }


        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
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
            this.lblTweet = new System.Windows.Forms.Label();
            this.tbTweetText = new System.Windows.Forms.TextBox();
            this.btnTweet = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblTweet
            // 
            this.lblTweet.AutoSize = true;
            this.lblTweet.Location = new System.Drawing.Point(18, 24);
            this.lblTweet.Name = "lblTweet";
            this.lblTweet.Size = new System.Drawing.Size(164, 13);
            this.lblTweet.TabIndex = 1;
            this.lblTweet.Text = "Share with your friends on Twitter";
            this.lblTweet.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // tbTweetText
            // 
            this.tbTweetText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbTweetText.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbTweetText.Location = new System.Drawing.Point(21, 50);
            this.tbTweetText.Multiline = true;
            this.tbTweetText.Name = "tbTweetText";
            this.tbTweetText.Size = new System.Drawing.Size(332, 43);
            this.tbTweetText.TabIndex = 2;
            this.tbTweetText.Text = "Just started creating WebDAV server using Example WebDAV Server Engine: http://www" +
                ".dav-engine.example/server/";
            // 
            // btnTweet
            // 
            this.btnTweet.Image = global::GalsaZa.WebDAV.Server.Wizard.RS.twitter_bird32;
            this.btnTweet.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnTweet.Location = new System.Drawing.Point(21, 109);
            this.btnTweet.Name = "btnTweet";
            this.btnTweet.Size = new System.Drawing.Size(77, 30);
            this.btnTweet.TabIndex = 3;
            this.btnTweet.Text = "Tweet";
            this.btnTweet.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnTweet.UseVisualStyleBackColor = true;
            this.btnTweet.Click += new System.EventHandler(this.btnTweet_Click);
            // 
            // TweetControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnTweet);
            this.Controls.Add(this.tbTweetText);
            this.Controls.Add(this.lblTweet);
            this.Name = "TweetControl";
            this.Size = new System.Drawing.Size(370, 462);
            this.Resize += new System.EventHandler(this.TweetControl_Resize);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

    }
}
