/*
 * Builds one page of a setup wizard on which the user picks how the generated WebDAV server
 * authenticates: anonymous, basic, digest or Windows. The constructor saves each radio button's
 * caption and blanks it, so that one shared paint routine draws the text itself: the part up to
 * the first period in bold, the rest word-wrapped. Entering enables, checks and places the
 * controls. It uses the processing parameters and whether web.config declares a membership
 * provider. SetSettings then writes the chosen type back to those parameters, and choosing digest
 * also offers to rewrite the provider's attributes in web.config.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using GalsaZa.WebDav.Server.SampleGenerator;
using EnvDTE;

namespace GalsaZa.WebDAV.Server.Wizard.Forms
{
    /// <summary>
    /// pParams is not declared here, so it comes from Xstep; Entering reads it and SetSettings
    /// writes to it.
    /// </summary>
    public class Step4Control : Xstep
    {
        protected Label lblAspNetForms;
        protected Label lblNoteAspNetForms;
        protected Panel panelWithRbs;
        protected RadioButton rbWindows;
        protected RadioButton rbDigest;
        protected RadioButton rbBasic;
        protected RadioButton rbAnonymous;
        protected Label lblAspNetWindows;
        protected Label lblNoteAspNetWindows;

        protected LinkLabel linkBasicSsl;

        /// <summary>
        /// Keyed by each radio button's Name and holding its full caption, because the buttons' own
        /// Text is emptied and painting reads the text from here.
        /// </summary>
        Dictionary<string, string> rbTexts = new Dictionary<string, string>(4);

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public Step4Control(ProcessingParams processingParams, Uri helpUrl)
            : base(helpUrl)
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponents();

            // Assigned only after the controls exist, because the caption and checked-state code
            // below needs both the controls and these parameters.
            this.pParams = processingParams;

            this.rbTexts.Add(this.rbAnonymous.Name, this.rbAnonymous.Text);
            // The captions come from the layout code, so InitializeComponents must run before this
            // point.
            string basic = this.rbBasic.Text, dig = this.rbDigest.Text;
            if (processingParams.VsixImplementation && processingParams.Hosting == HostingEnvironment.IIS)
            {
                // Painting makes everything up to the first period bold, so for example "Basic.
                // ..." becomes "Forms + Basic. ..." and the bold prefix grows to "Forms + Basic.".
                basic = basic.Replace("Basic.", "Forms + Basic.");
                dig = dig.Replace("Digest.", "Forms + Digest.");
            }
            this.rbTexts.Add(this.rbBasic.Name, basic);
            this.rbTexts.Add(this.rbDigest.Name, dig);
            this.rbTexts.Add(this.rbWindows.Name, this.rbWindows.Text);

            // With empty Text the standard rendering draws only the radio circle, and the Paint
            // handlers below draw the caption from rbTexts.
            this.rbAnonymous.Text = String.Empty;
            this.rbWindows.Text = String.Empty;
            this.rbBasic.Text = String.Empty;
            this.rbDigest.Text = String.Empty;
            this.rbAnonymous.Paint += new PaintEventHandler(rbAnonymous_Paint);
            this.rbBasic.Paint += new PaintEventHandler(rbBasic_Paint);
            this.rbDigest.Paint += new PaintEventHandler(rbDigest_Paint);
            this.rbWindows.Paint += new PaintEventHandler(rbWindows_Paint);

            // Default choice; Entering may still move the check to another enabled button.
            this.rbAnonymous.Checked = true;
        }

        /// <summary>
        /// Virtual so that a derived page can supply its own layout; the constructor depends on the
        /// four radio buttons existing once this returns.
        /// </summary>
        protected virtual void InitializeComponents()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Saves page settings
        /// </summary>
        /// <returns>True if page is correct and we can continue, false otherwise</returns>
        public override Boolean SetSettings()
        {
            // The buttons share one panel, so at most one is checked and the first matching branch
            // decides the result.
            if (rbBasic.Checked)
            {
                pParams.AuthenticationType = AuthenticationType.Basic;
            }
            else if (rbAnonymous.Checked)
            {
                pParams.AuthenticationType = AuthenticationType.None;
            }
            else if (rbDigest.Checked)
            {
                pParams.AuthenticationType = AuthenticationType.Digest;
                // Only digest needs retrievable passwords, so only this choice prompts about the
                // web.config membership settings.
                fixMembershipProviderParameters();
            }
            else if (rbWindows.Checked)
            {
                // The Windows option is stored as the Ntlm authentication type.
                pParams.AuthenticationType = AuthenticationType.Ntlm;
            }
            else 
            {
                // Reached only when no button is checked; returning false keeps the wizard on this
                // page.
                MessageBox.Show("Please choose an authentication type.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Show controls. Executed when page gets focus.
        /// </summary>
        public override void Entering()
        {
            // Branches on the authentication mode read from the site's web.config, compared
            // case-insensitively, so "forms" and "FORMS" both match.
            if (String.Equals(pParams.WebConfigAuthMode, "Forms", StringComparison.InvariantCultureIgnoreCase))
            {
                // This is ASP.NET site with forms authentication. 
                bool memb = hasCorrectMembershipProvider(); 

                // When ACL is on, anonymous access is disabled, and digest is disabled as well.
                rbAnonymous.Enabled = !pParams.ACL;
                rbBasic.Enabled = memb;
                rbDigest.Enabled = memb && !pParams.ACL;			
                rbWindows.Enabled = false;

                lblAspNetForms.Visible = lblNoteAspNetForms.Visible = true;
                lblAspNetWindows.Visible = false;
                // The note is shown when no membership provider entry is found; the two notes are
                // then stacked below the radio panel.
                lblNoteAspNetWindows.Visible = !memb;
                if (lblNoteAspNetWindows.Visible)
                {
                    // Put warning below note.
                    lblNoteAspNetForms.Top = panelWithRbs.Bottom;
                    lblNoteAspNetWindows.Top = lblNoteAspNetForms.Bottom;
                }

                // Moves the radio panel so it starts just below the forms explanation label.
                panelWithRbs.Location = new Point(10, lblAspNetForms.Bottom);
            }
            else if (String.Equals(pParams.WebConfigAuthMode, "Windows", StringComparison.InvariantCultureIgnoreCase))
            {
                // This is ASP.NET site with Windows authentication, only Windows authentication is supported for WebDAV in this case.
                rbAnonymous.Enabled = rbDigest.Enabled = rbBasic.Enabled = false;
                rbWindows.Enabled = true;
                // Windows is the only enabled choice in this mode, so it is forced on.
                rbWindows.Checked = true;

                lblAspNetForms.Visible = lblNoteAspNetForms.Visible = false;
                lblAspNetWindows.Visible = lblNoteAspNetWindows.Visible = true;

                panelWithRbs.Location = new Point(10, lblAspNetWindows.Bottom);
            }
            else
            {
                // Non-ASP.NET site or ASP.NET site with no authentication (windows or forms) detected.
                bool memb = hasCorrectMembershipProvider();

                rbAnonymous.Enabled = !pParams.ACL;

                // CalDav or CardDav enables basic and digest even when no provider exists or ACL
                // is on.
                rbBasic.Enabled = (((memb && !pParams.ACL) || pParams.CalDav || pParams.CardDav));
                rbDigest.Enabled = (((memb && !pParams.ACL) || pParams.CalDav || pParams.CardDav)); 

                // For CalDav or CardDav, basic becomes the preselected choice; otherwise this
                // unchecks basic.
                rbBasic.Checked = (pParams.CalDav || pParams.CardDav);

                lblAspNetForms.Visible = lblNoteAspNetForms.Visible = false;
                lblAspNetWindows.Visible = false;

                panelWithRbs.Location = new Point(10, 22);

                lblNoteAspNetWindows.Visible = !memb;
                if (lblNoteAspNetWindows.Visible)
                {
                    lblNoteAspNetWindows.Top = panelWithRbs.Bottom;
                }
            }

            // Enure to not allow to go forwards without anything selected.
            RadioButton[] rbs = new RadioButton[] { rbAnonymous, rbBasic, rbDigest, rbWindows };
            // Finds the checked button; if none is checked, anonymous is checked. If that button
            // is disabled, it is unchecked and the first enabled button in the order anonymous,
            // basic, digest, Windows is checked instead.
            RadioButton rb = rbs.Where(rbc => rbc.Checked).FirstOrDefault();
            if (rb == null) { rb=rbAnonymous; rbAnonymous.Checked=true;}
            if (rb != null && !rb.Enabled)
            {
                rb.Checked = false;
                RadioButton rbc = rbs.Where(rba => rba.Enabled).FirstOrDefault();
                if (rbc != null) { rbc.Checked = true; }
            }

            // Custom hosting modification.
            if (pParams.Hosting == HostingEnvironment.IIS)
            {
                // This block runs after the selection check above, so for IIS hosting its changes
                // to labels, checks and enablement take precedence.
                lblAspNetForms.Visible = lblAspNetWindows.Visible = lblNoteAspNetForms.Visible = false;
                
                if (pParams.CalDav || pParams.CardDav)
                {
                    // Anonymous is both disabled and unchecked for CalDav or CardDav, with basic
                    // checked in its place.
                    rbAnonymous.Enabled = rbAnonymous.Checked = false;
                    rbBasic.Checked = true;
                }
                // Windows authentication is offered for IIS hosting whatever web.config's
                // authentication mode is.
                rbWindows.Enabled = true;

                panelWithRbs.Location = new Point(10, 22);
            }        
        }

        private void DrawFirstBold(Graphics g, Control control)
        {
            Font rbFont = control.Font;
            Font boldFont = new Font(rbFont, FontStyle.Bold);
            // Disabled buttons draw their text in the system gray so they look like standard
            // disabled controls.
            Brush brush = control.Enabled ? SystemBrushes.FromSystemColor(control.ForeColor) : SystemBrushes.GrayText;


            // Vertical drawing position for the current line; it grows by one font height per
            // wrapped line.
            float fh = 2;

            string text = rbTexts[control.Name];
            // For "Anonymous. Anyone will ..." the bold part is "Anonymous." and the remainder
            // starts at the period, ". Anyone will ...".
            String start = text.Substring(0, text.IndexOf('.') + 1);
            text = text.Substring(text.IndexOf('.'));
            // The trailing space ensures the last word is followed by a space, so the wrap loop,
            // which ends lines only at spaces, reaches it.
            text += " ";

            g.DrawString(start, boldFont, brush, 18, fh);
            // Width of the bold prefix plus 3 pixels of gap; the first regular line starts this
            // far to the right.
            float w = g.MeasureString(start, boldFont).Width + 3;

            List<int> spaces = new List<int>();
            // Records each space's index in the remainder; lines are only broken at these
            // positions.
            for (int i = 0; i < text.Length; i++) if (text[i] == ' ') spaces.Add(i);

            int prev = 0, cur = 0;

            do
            {
                // Extends the current line one word at a time from the text at cur to each later
                // space until adding the next word would pass the control's width (18 pixels are
                // reserved for the radio circle); prev ends at the last space that still fits.
                for (int i = prev; i < spaces.Count; i++)
                {
                    float sw = g.MeasureString(text.Substring(cur, spaces[i] - cur), rbFont).Width;
                    if (w + 18 + sw > control.Width)
                    {
                        prev = i - 1;
                        break;
                    }
                    else prev = i;
                }

                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SystemDefault;
                // Skips the character at cur (the period on the first line, the breaking space
                // later). For ". Ab cd " with spaces at 1, 4 and 7, all fitting, this draws
                // Substring(1, 7), which is " Ab cd ".
                g.DrawString(text.Substring(cur +1, spaces[prev]-cur), rbFont, brush, w+18, fh);

                // Lines after the first are not offset by the bold prefix, so they start at x =
                // 18.
                w = 0;

                // The next line starts at the space where this one broke; the loop ends once the
                // last space has been reached.
                cur = spaces[prev];

                fh += rbFont.GetHeight();

            } while (prev < spaces.Count - 1);            
        }

        private void rbAnonymous_Paint(object sender, PaintEventArgs e)
        {
            DrawFirstBold(e.Graphics, this.rbAnonymous);
        }

        private void rbWindows_Paint(object sender, PaintEventArgs e)
        {
            DrawFirstBold(e.Graphics, this.rbWindows);
        }

        private void rbDigest_Paint(object sender, PaintEventArgs e)
        {
            DrawFirstBold(e.Graphics, this.rbDigest);
        }

        private void rbBasic_Paint(object sender, PaintEventArgs e)
        {
            DrawFirstBold(e.Graphics, this.rbBasic);
        }          

        private bool hasCorrectMembershipProvider()
        {
            // Looks for web.config in the project root folder only.
            string configPath = System.IO.Path.Combine(pParams.ProjectRootFolder, "web.config");
            if (System.IO.File.Exists(configPath))
            {
                try
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.Load(configPath);
                    const string xpathMembership = "//membership/providers/add";
                    XmlElement providerMembership = (XmlElement)xmlDoc.SelectSingleNode(xpathMembership);
                    // Any add element under membership/providers counts as a provider; its
                    // attributes are not checked here.
                    return (providerMembership != null);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Could not check if compatible membership provider is configured: " + ex.Message);
                }
            }
            // A missing web.config, or one that fails to load after the error message, is treated
            // as having a provider, so basic and digest stay enabled.
            return true;
        }

        private void fixMembershipProviderParameters()
        {
            string configPath = System.IO.Path.Combine(pParams.ProjectRootFolder, "web.config");
            if (System.IO.File.Exists(configPath))
            {
                try
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.Load(configPath);
                    const string xpathMembership = "//membership/providers/add";

                    bool modified = false;
                    // A single provider that lacks password retrieval, still requires question and
                    // answer, or uses a format other than Clear or Encrypted triggers the prompt.
                    foreach (XmlElement providerMembership in xmlDoc.SelectNodes(xpathMembership))
                    {
                        if (providerMembership.GetAttribute("enablePasswordRetrieval") != "true" ||
                            providerMembership.GetAttribute("requiresQuestionAndAnswer") != "false" ||
                            (providerMembership.GetAttribute("passwordFormat") != "Clear" && providerMembership.GetAttribute("passwordFormat") != "Encrypted"))
                        {
                            modified = true;
                            break;
                        }
                    }

                    string sMess = "Digest authentication requires ASP.NET membership provider to be able to retrieve password. You can store password as clear text or as encrypted, but not as hash. In your web.config file enablePasswordRetrieval=\"true\", passwordFormat=\"Clear\" and requiresQuestionAndAnswer=\"false\" will be set. Make sure your ASP.NET membership provider supports password retrieval.\\n\\nSelect 'OK' to modify membership provider options in web.config. Select 'Cancel' if you wish to do this manually.".Replace("\\n", Environment.NewLine);
                
                    // Nothing is written unless a provider needs changes and the user answers OK;
                    // Cancel leaves web.config untouched.
                    if (modified && MessageBox.Show(sMess, "Confirm", MessageBoxButtons.OKCancel) == DialogResult.OK)
                    {
                        // Once confirmed, every provider entry, including ones that were already
                        // compatible, gets the same three values, with the format set to Clear.
                        foreach (XmlElement providerMembership in xmlDoc.SelectNodes(xpathMembership))
                        {
                            providerMembership.SetAttribute("enablePasswordRetrieval", "true");
                            providerMembership.SetAttribute("requiresQuestionAndAnswer", "false");
                            providerMembership.SetAttribute("passwordFormat", "Clear");
                        }
                        // Saves over the original web.config; a save or load failure is reported
                        // in the message box below and does not stop the wizard.
                        xmlDoc.Save(configPath);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Could not check if compatible membership provider is configured: " + ex.Message);
                }
            }
        }        		

        private void labelNoteBasicDigest_Click(object sender, EventArgs e)
        {

        }

        protected void lblNoteAspNetWindows_Click(object sender, EventArgs e)
        {

        }	    

        protected void linkBasicSsl_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Opens the link's own displayed text through the shell, so the caption must stay a
            // valid address.
            System.Diagnostics.Process.Start(((LinkLabel)sender).Text);
        }
 
         /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Step4Control));
			this.lblAspNetForms = new System.Windows.Forms.Label();
			this.lblNoteAspNetForms = new System.Windows.Forms.Label();
			this.panelWithRbs = new System.Windows.Forms.Panel();
			this.linkBasicSsl = new System.Windows.Forms.LinkLabel();
			this.rbWindows = new System.Windows.Forms.RadioButton();
			this.rbDigest = new System.Windows.Forms.RadioButton();
			this.rbBasic = new System.Windows.Forms.RadioButton();
			this.rbAnonymous = new System.Windows.Forms.RadioButton();
			this.lblAspNetWindows = new System.Windows.Forms.Label();
			this.lblNoteAspNetWindows = new System.Windows.Forms.Label();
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
			this.lblNoteAspNetForms.Location = new System.Drawing.Point(18, 314);
			this.lblNoteAspNetForms.Name = "lblNoteAspNetForms";
			this.lblNoteAspNetForms.Size = new System.Drawing.Size(494, 76);
			this.lblNoteAspNetForms.TabIndex = 10;
			this.lblNoteAspNetForms.Text = resources.GetString("lblNoteAspNetForms.Text");
			// 
			// panelWithRbs
			// 
			this.panelWithRbs.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.panelWithRbs.Controls.Add(this.linkBasicSsl);
			this.panelWithRbs.Controls.Add(this.rbWindows);
			this.panelWithRbs.Controls.Add(this.rbDigest);
			this.panelWithRbs.Controls.Add(this.rbBasic);
			this.panelWithRbs.Controls.Add(this.rbAnonymous);
			this.panelWithRbs.Location = new System.Drawing.Point(0, 102);
			this.panelWithRbs.Name = "panelWithRbs";
			this.panelWithRbs.Size = new System.Drawing.Size(529, 203);
			this.panelWithRbs.TabIndex = 11;
			// 
			// linkBasicSsl
			// 
			this.linkBasicSsl.AutoSize = true;
			this.linkBasicSsl.Location = new System.Drawing.Point(34, 83);
			this.linkBasicSsl.Name = "linkBasicSsl";
			this.linkBasicSsl.Size = new System.Drawing.Size(205, 13);
			this.linkBasicSsl.TabIndex = 14;
			this.linkBasicSsl.TabStop = true;
			this.linkBasicSsl.Text = "http://support.microsoft.com/kb/2123563";
			this.linkBasicSsl.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkBasicSsl_LinkClicked);
			// 
			// rbWindows
			// 
			this.rbWindows.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.rbWindows.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.rbWindows.Location = new System.Drawing.Point(18, 153);
			this.rbWindows.Name = "rbWindows";
			this.rbWindows.Size = new System.Drawing.Size(497, 59);
			this.rbWindows.TabIndex = 13;
			this.rbWindows.TabStop = true;
			this.rbWindows.Text = resources.GetString("rbWindows.Text");
			this.rbWindows.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.rbWindows.UseVisualStyleBackColor = true;
			// 
			// rbDigest
			// 
			this.rbDigest.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.rbDigest.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.rbDigest.Location = new System.Drawing.Point(18, 103);
			this.rbDigest.Name = "rbDigest";
			this.rbDigest.Size = new System.Drawing.Size(497, 66);
			this.rbDigest.TabIndex = 12;
			this.rbDigest.TabStop = true;
			this.rbDigest.Text = "Digest. Can be used both via HTTP and HTTPS. It is more secure comparing to Basic" +
    " authentication and can be used with non-SSL connections without additional clie" +
    "nt configuration.";
			this.rbDigest.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.rbDigest.UseVisualStyleBackColor = true;
			// 
			// rbBasic
			// 
			this.rbBasic.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.rbBasic.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.rbBasic.Location = new System.Drawing.Point(18, 41);
			this.rbBasic.Name = "rbBasic";
			this.rbBasic.Size = new System.Drawing.Size(497, 61);
			this.rbBasic.TabIndex = 11;
			this.rbBasic.TabStop = true;
			this.rbBasic.Text = resources.GetString("rbBasic.Text");
			this.rbBasic.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.rbBasic.UseVisualStyleBackColor = true;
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
			// lblAspNetWindows
			// 
			this.lblAspNetWindows.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.lblAspNetWindows.Location = new System.Drawing.Point(18, 20);
			this.lblAspNetWindows.Name = "lblAspNetWindows";
			this.lblAspNetWindows.Size = new System.Drawing.Size(494, 43);
			this.lblAspNetWindows.TabIndex = 12;
			this.lblAspNetWindows.Text = "The Wizard has detected that your website is using Integrated Windows Authenticat" +
    "ion. Your WebDAV Server can only use Windows authentication in this case.";
			this.lblAspNetWindows.Visible = false;
			// 
			// lblNoteAspNetWindows
			// 
			this.lblNoteAspNetWindows.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.lblNoteAspNetWindows.Location = new System.Drawing.Point(18, 316);
			this.lblNoteAspNetWindows.Name = "lblNoteAspNetWindows";
			this.lblNoteAspNetWindows.Size = new System.Drawing.Size(494, 72);
			this.lblNoteAspNetWindows.TabIndex = 13;
			this.lblNoteAspNetWindows.Text = resources.GetString("lblNoteAspNetWindows.Text");
			this.lblNoteAspNetWindows.Visible = false;
			this.lblNoteAspNetWindows.Click += new System.EventHandler(this.lblNoteAspNetWindows_Click);
			// 
			// Step4Control
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.lblNoteAspNetWindows);
			this.Controls.Add(this.lblAspNetWindows);
			this.Controls.Add(this.panelWithRbs);
			this.Controls.Add(this.lblNoteAspNetForms);
			this.Controls.Add(this.lblAspNetForms);
			this.Name = "Step4Control";
			this.Size = new System.Drawing.Size(529, 475);
			this.panelWithRbs.ResumeLayout(false);
			this.panelWithRbs.PerformLayout();
			this.ResumeLayout(false);

        }
        #endregion
    }
}
