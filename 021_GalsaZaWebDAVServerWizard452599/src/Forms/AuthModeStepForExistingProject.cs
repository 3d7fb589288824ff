/*
 * Lets the user pick how the WebDAV server in an existing web project authenticates, and stores
 * the choice as AuthenticationType flags in the shared ProcessingParams. Entering() runs on each
 * visit to the step. It enables or disables the Anonymous, Forms/Cookies and Windows options and
 * their Basic, Digest and MS-OFBA sub-options, using the detected web.config auth mode, the ACL,
 * CalDAV/CardDAV and OWIN flags and whether web.config has a membership provider. It then makes
 * sure an enabled option is checked. SetSettings() turns the checked controls into flags and may
 * rewrite membership provider attributes in web.config for Digest. Every caption is custom-painted
 * with its text up to the first period in bold, wrapped to the control width.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Linq;
using GalsaZa.WebDav.Server.SampleGenerator;
using System.Drawing;

namespace GalsaZa.WebDAV.Server.Wizard.Forms
{
    /// <summary>
    /// This is the step of the wizard form where Authentication mode should be selected.
    /// For existing project
    /// </summary>
    public class AuthModeStepForExistingProject : Xstep
    {
        protected Label lblAspNetForms;
        protected Label lblNoteAspNetForms;
        protected Panel panelWithRbs;
        protected RadioButton rbWindows;
        protected RadioButton rbFormsCookies;
        protected RadioButton rbAnonymous;
        protected CheckBox cbBasic;
        protected CheckBox cbDigest;
        protected CheckBox cbMsofba;
        protected Label lblAspNetWindows;
        protected Label lblNecessaryConfigFilesNotFound;
        protected Label lblNoteAspNetWindows;
        protected LinkLabel linkBasicSsl;

        /// <summary>
        /// Maps each control's Name to the caption it had before the constructor blanked it.
        /// DrawFirstBold looks captions up by Name, so every control painted by it needs an entry
        /// here, or the lookup throws.
        /// </summary>
        Dictionary<string, string> rbTexts = new Dictionary<string, string>(4);
        /// <summary>
        /// Only CalDAVCardDAVServer changes behaviour: it forces Forms/Cookies with Basic and turns
        /// off MS-OFBA and Anonymous in the constructor and again in Entering.
        /// </summary>
        WizardType wizardType;

        /// <summary>
        /// Order matters: controls must exist before the captions are read, and pParams must be set
        /// before any Checked assignment below raises the Forms/Cookies handler, which reads it.
        /// </summary>
        public AuthModeStepForExistingProject(ProcessingParams processingParams, WizardType wizardType, Uri helpUrl)
            : base(helpUrl)
        {
            InitializeComponents();

            this.wizardType = wizardType;
            this.pParams = processingParams;

            // Captions are captured here, before the lines below clear Text; clearing first would
            // leave DrawFirstBold with empty strings.
            rbTexts.Add(rbAnonymous.Name, rbAnonymous.Text);
            rbTexts.Add(rbFormsCookies.Name, rbFormsCookies.Text);
            rbTexts.Add(cbBasic.Name, cbBasic.Text);
            rbTexts.Add(cbDigest.Name, cbDigest.Text);
            rbTexts.Add(cbMsofba.Name, cbMsofba.Text);
            rbTexts.Add(rbWindows.Name, rbWindows.Text);

            // This is done to prevent drawing definition text with regular font.
            rbAnonymous.Text = String.Empty;
            rbWindows.Text = String.Empty;
            rbFormsCookies.Text = String.Empty;
            cbDigest.Text = String.Empty;
            cbBasic.Text = String.Empty;
            cbMsofba.Text = String.Empty;

            rbAnonymous.Paint += rbAnonymous_Paint;
            rbWindows.Paint += rbWindows_Paint;

            // Anonymous is the starting selection. Entering replaces it when Anonymous ends up
            // disabled.
            rbAnonymous.Checked = true;
            cbBasic.Paint += (o, args) => DrawFirstBold(args.Graphics, cbBasic);
            cbDigest.Paint += (o, args) => DrawFirstBold(args.Graphics, cbDigest);
            cbMsofba.Paint += (o, args) => DrawFirstBold(args.Graphics, cbMsofba);
            rbFormsCookies.Paint += (o, args) => DrawFirstBold(args.Graphics, rbFormsCookies);

            rbFormsCookies.CheckedChanged += OnRbFormsCookiesOnCheckedChanged;
            // Basic and Digest exclude each other. Checking one clears the other, which raises the
            // other's handler with Checked false, so that handler only re-runs
            // EnableOrDisableCheckButtons.
            cbBasic.CheckedChanged += (s, a) =>
                {
                    if (cbBasic.Checked)
                    {
                        cbDigest.Checked = false;
                    }
                    EnableOrDisableCheckButtons();
                };
            cbDigest.CheckedChanged += (s, a) =>
            {
                if (cbDigest.Checked)
                {
                    cbBasic.Checked = false;
                }
                EnableOrDisableCheckButtons();
            };
            if (wizardType == WizardType.CalDAVCardDAVServer)
            {
                bool isChecked;
                cbBasic.Checked = rbFormsCookies.Checked = isChecked = true;
                cbDigest.Checked = cbMsofba.Checked = isChecked = false;
                cbMsofba.Enabled = rbAnonymous.Enabled = isChecked;
            }
        }

        /// <summary>
        /// Virtual so a subclass can supply its own layout; the constructor calls it before
        /// touching any control field.
        /// </summary>
        protected virtual void InitializeComponents()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Recomputes sub-option availability whenever Forms/Cookies is checked or unchecked. In
        /// OWIN mode all three sub-options need Forms/Cookies checked, the startup auth and
        /// identity config files found, and either identity models found or a web-site project.
        /// Otherwise they need a membership provider in web.config, and Digest and MS-OFBA also
        /// need ACL off.
        /// </summary>
        private void OnRbFormsCookiesOnCheckedChanged(object sender, EventArgs args)
        {
           if (pParams.IsOwinAuthMode )
            {
                var b = rbFormsCookies.Checked && pParams.IsStartupAuthFound && pParams.IsIdentityConfigFound  && (pParams.IsIdentityModelsFound || pParams.IsWebSite );
                cbBasic.Enabled = b;
                cbDigest.Enabled = b;
                cbMsofba.Enabled = b;
            }
            else
            {
                bool isCorrectProvider = hasCorrectMembershipProvider();

            cbBasic.Enabled = rbFormsCookies.Checked ? isCorrectProvider : false;
            cbDigest.Enabled = rbFormsCookies.Checked && isCorrectProvider != false && !pParams.ACL;
            cbMsofba.Enabled = rbFormsCookies.Checked && isCorrectProvider != false && !pParams.ACL;

            }

            // This is the negation of the OWIN file checks above. Example: with IsWebSite true and
            // IsIdentityModelsFound false, but startup auth and identity config found, the warning
            // stays hidden.
            if (rbFormsCookies.Checked && (
                    !pParams.IsStartupAuthFound || !pParams.IsIdentityConfigFound || (!pParams.IsIdentityModelsFound && !pParams.IsWebSite)) && pParams.IsOwinAuthMode)
            {
                lblNecessaryConfigFilesNotFound.Visible = true;
            }
            else
            {
                lblNecessaryConfigFilesNotFound.Visible = false;
            }
        }

        /// <summary>
        /// It can only switch controls off, never on. Re-enabling depends on
        /// OnRbFormsCookiesOnCheckedChanged or Entering.
        /// </summary>
        private void EnableOrDisableCheckButtons()
        {
            // Gates on the Forms/Cookies selection and keeps any restriction already applied;
            // MS-OFBA is not touched here.
            cbBasic.Enabled = rbFormsCookies.Checked && cbBasic.Enabled;
            cbDigest.Enabled = rbFormsCookies.Checked && cbDigest.Enabled;
        }

        /// <summary>
        /// Returns false after a message when no radio button is checked, so the caller can keep
        /// the user on this step. Checked is read regardless of Enabled. Basic wins if both Basic
        /// and Digest are somehow checked. Example: Forms/Cookies with Digest and MS-OFBA gives
        /// Cookies | Digest | Msofba.
        /// </summary>
        public override bool SetSettings()
        {
            if (rbAnonymous.Checked)
            {
                pParams.AuthenticationType = AuthenticationType.None;
            }
            else if (rbWindows.Checked)
            {
                pParams.AuthenticationType = AuthenticationType.Ntlm;
            }
            else if (rbFormsCookies.Checked)
            {
                pParams.AuthenticationType = AuthenticationType.Cookies;

                if (cbBasic.Checked)
                {
                    pParams.AuthenticationType |= AuthenticationType.Basic;
                }
                else if (cbDigest.Checked)
                {
                    pParams.AuthenticationType |= AuthenticationType.Digest;
                    // Outside OWIN mode the membership provider is checked and possibly rewritten.
                    // The outcome does not affect the return value.
                    if (!pParams.IsOwinAuthMode)
                    {
                        fixMembershipProviderParameters(); // See #15313.
                    }
                }

                if (cbMsofba.Checked)
                {
                    pParams.AuthenticationType |= AuthenticationType.Msofba;
                }
            }
            else
            {
                MessageBox.Show("Please choose an authentication type.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Looks in the web.config at the project root. Nothing happens if the file is missing.
        /// Errors from loading, querying or saving are shown in a message box and swallowed.
        /// </summary>
        private void fixMembershipProviderParameters()
        {
            string webConfigPath = System.IO.Path.Combine(pParams.ProjectRootFolder, "web.config");
            if (System.IO.File.Exists(webConfigPath))
            {
                try
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(webConfigPath);
                    string membershipProviderXPath = "//membership/providers/add";

                    bool parametersIsWrong = false;
                    // One provider entry is enough to flag the whole file. Comparisons are exact
                    // and case-sensitive, so enablePasswordRetrieval="True" or
                    // passwordFormat="Hashed" both count as wrong.
                    foreach (XmlElement el in doc.SelectNodes(membershipProviderXPath))
                    {
                        if (el.GetAttribute("enablePasswordRetrieval") != "true" ||
                            el.GetAttribute("requiresQuestionAndAnswer") != "false" ||
                            (el.GetAttribute("passwordFormat") != "Clear" && el.GetAttribute("passwordFormat") != "Encrypted"))
                        {
                            parametersIsWrong = true;
                            break;
                        }
                    }

                    // The literal backslash-n in the text is swapped for the platform newline
                    // before display.
                    string message = "Digest authentication requires ASP.NET membership provider to be able to retrieve password. You can store password as clear text or as encrypted, but not as hash. In your web.config file enablePasswordRetrieval=\"true\", passwordFormat=\"Clear\" and requiresQuestionAndAnswer=\"false\" will be set. Make sure your ASP.NET membership provider supports password retrieval.\\n\\nSelect 'OK' to modify membership provider options in web.config. Select 'Cancel' if you wish to do this manually.".Replace("\\n", Environment.NewLine);
                    // The dialog is shown only when a mismatch was found, because &&
                    // short-circuits.
                    if (parametersIsWrong &&
                        System.Windows.Forms.MessageBox.Show(message, "Confirm", MessageBoxButtons.OKCancel) == DialogResult.OK)
                    {
                        // Every provider entry is rewritten on OK, including ones that already
                        // passed, and Encrypted becomes Clear.
                        foreach (XmlElement el in doc.SelectNodes(membershipProviderXPath))
                        {
                            el.SetAttribute("enablePasswordRetrieval", "true");
                            el.SetAttribute("requiresQuestionAndAnswer", "false");
                            el.SetAttribute("passwordFormat", "Clear");
                        }
                        doc.Save(webConfigPath);
                    }
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show("Could not check if compatible membership provider is configured: " + ex.Message);
                }
            }
        }


        /// <summary>
        /// Branches on WebConfigAuthMode, compared case-insensitively: Forms, Windows, None with
        /// OWIN, then everything else, including null and None without OWIN. Afterwards the
        /// selection is repaired, the OWIN cookie-code check runs and the CalDAV override is
        /// applied.
        /// </summary>
        public override void Entering()
        {
            if (String.Equals(pParams.WebConfigAuthMode, "Forms", StringComparison.InvariantCultureIgnoreCase))
            {
                // In Forms mode Windows is unavailable, and Forms/Cookies is enabled only when
                // web.config has a provider entry. For CalDAV/CardDAV, Digest ignores ACL; MS-OFBA
                // does not.
                bool isCorrectProvider = hasCorrectMembershipProvider();

                rbAnonymous.Enabled = !pParams.ACL;
                rbFormsCookies.Enabled = isCorrectProvider;
                cbBasic.Enabled = rbFormsCookies.Checked ? isCorrectProvider : false;

                if (pParams.CalDav  || pParams.CardDav ) 
                    cbDigest.Enabled = rbFormsCookies.Checked ? isCorrectProvider : false;
                else
                    cbDigest.Enabled = rbFormsCookies.Checked && isCorrectProvider != false && !pParams.ACL;

                cbMsofba.Enabled = rbFormsCookies.Checked && isCorrectProvider != false && !pParams.ACL;

                rbWindows.Enabled = false;
                lblAspNetForms.Visible = lblNoteAspNetForms.Visible = true;
                lblAspNetWindows.Visible = false;
                lblNoteAspNetWindows.Visible = !isCorrectProvider;
                // When the provider note is shown, the Forms note moves directly under the option
                // panel and the provider note goes below it.
                if (lblNoteAspNetWindows.Visible)
                {
                    lblNoteAspNetForms.Top = panelWithRbs.Bottom;
                    lblNoteAspNetWindows.Top = lblNoteAspNetForms.Bottom;
                }
                panelWithRbs.Location = new System.Drawing.Point(10, lblAspNetForms.Bottom);
            }
            else if (String.Equals(pParams.WebConfigAuthMode, "Windows", StringComparison.InvariantCultureIgnoreCase))
            {
                // A Windows-mode site offers only the Windows option, and it is checked outright.
                rbAnonymous.Enabled = false;
                cbDigest.Enabled = false;
                cbBasic.Enabled = false;
                rbFormsCookies.Enabled = false;
                cbMsofba.Enabled = false;

                rbWindows.Enabled = true;
                rbWindows.Checked = true;

                lblAspNetForms.Visible = lblNoteAspNetForms.Visible = false;
                lblAspNetWindows.Visible = lblNoteAspNetWindows.Visible = true;
                panelWithRbs.Location = new System.Drawing.Point(10, lblAspNetWindows.Bottom);
            }
            else if (String.Equals(pParams.WebConfigAuthMode, "None", StringComparison.InvariantCultureIgnoreCase) && pParams.IsOwinAuthMode)
            {
                // With OWIN and mode None, only the sub-options are adjusted here. Anonymous and
                // Forms/Cookies keep their current Enabled state.
                cbBasic.Enabled = rbFormsCookies.Checked;
                cbDigest.Enabled = rbFormsCookies.Checked;
                cbMsofba.Enabled = rbFormsCookies.Checked;
                rbWindows.Enabled = false;
            }
            else
            {
                // Windows is disabled only for null or None. Any other non-null mode string leaves
                // its Enabled state untouched.
                if (pParams.WebConfigAuthMode == null || String.Equals(pParams.WebConfigAuthMode, "None", StringComparison.InvariantCultureIgnoreCase))
                {
                    rbWindows.Enabled = false;
                }

                bool isCorrectProvider = hasCorrectMembershipProvider();
                // A null mode always disables Forms/Cookies. Otherwise it needs a provider and ACL
                // off, or a CalDAV/CardDAV project.
                rbFormsCookies.Enabled = (pParams.WebConfigAuthMode != null) ? (isCorrectProvider && !pParams.ACL) || pParams.CalDav || pParams.CardDav : false;
                rbAnonymous.Enabled = !pParams.ACL;
                cbMsofba.Enabled = cbBasic.Enabled = cbDigest.Enabled = rbFormsCookies.Checked && ((isCorrectProvider && !pParams.ACL) || pParams.CalDav || pParams.CardDav);
                // CalDAV/CardDAV projects get Basic pre-checked when Forms/Cookies is selected;
                // otherwise Basic is cleared.
                cbBasic.Checked = rbFormsCookies.Checked && (pParams.CalDav || pParams.CardDav);
                lblAspNetForms.Visible = lblNoteAspNetForms.Visible = lblAspNetWindows.Visible = false;
                panelWithRbs.Location = new System.Drawing.Point(10, 22);
                lblNoteAspNetWindows.Visible = !isCorrectProvider;
                if (lblNoteAspNetWindows.Visible)
                {
                    lblNoteAspNetWindows.Top = panelWithRbs.Bottom;
                }
            }

            // Check what radiobuttons are checked
            RadioButton[] rbs = new RadioButton[] { rbAnonymous, rbFormsCookies, rbWindows };
            // Repair order is Anonymous, Forms/Cookies, Windows. If nothing is checked, Anonymous
            // is picked. If the checked option is disabled, the first enabled one in that order
            // replaces it. If none is enabled, nothing stays checked.
            RadioButton vb = rbs.Where(rb => rb.Checked).FirstOrDefault();

            // If none of the radiobuttons is checked choose first found in the collection order
            if (vb == null)
            {
                vb = rbAnonymous;
                rbAnonymous.Checked = true;
            }

            // If not checked radiobutton is disabled then check a first found radiobutton among the enabled ones.
            if (vb != null && !vb.Enabled)
            {
                vb.Checked = false;
                RadioButton rb = rbs.Where(rbItem => rbItem.Enabled).FirstOrDefault();
                if (rb != null)
                {
                    rb.Checked = true;
                }
            }

            // This runs after the selection repair. The message box appears on every entry while
            // these flags hold.
            if (pParams.IsOwinAuthMode && !pParams.IsFormsCookiesCodeExisting)
            {
                rbFormsCookies.Enabled = false;
                MessageBox.Show("Forms/Cookies option is disabled becase 'app.UseCookieAuthentication' is not found in your Auth.config.cs");
            }

            if (wizardType == WizardType.CalDAVCardDAVServer)
            {
                // Runs right to left: MS-OFBA is disabled and then unchecked on every visit for
                // the CalDAV/CardDAV wizard.
                cbMsofba.Checked = cbMsofba.Enabled = false;
            }
        }

        /// <summary>
        /// Draws the stored caption by hand. The text through the first period is drawn in bold at
        /// x=18, y=2. The rest is drawn in the regular font after it and wrapped at spaces to the
        /// control width. Disabled controls are drawn in GrayText. Every caption needs a period:
        /// without one, IndexOf returns -1 and Substring(-1) throws. Any failure is rethrown
        /// wrapped with the original as its inner exception.
        /// </summary>
        private void DrawFirstBold(System.Drawing.Graphics g, Control control)
        {
            try
            {
                Font regularFont = control.Font;
                Font boldFont = new System.Drawing.Font(regularFont, FontStyle.Bold);
                Brush textBrush = control.Enabled ? SystemBrushes.FromSystemColor(control.ForeColor) : SystemBrushes.GrayText;
                // fontHeight holds the y offset of the current line. It starts at 2 and grows by
                // one line height per drawn line.
                float fontHeight = 2;

                string caption = rbTexts[control.Name];
                string boldString = caption.Substring(0, caption.IndexOf('.') + 1);
                // To avoid regular string draw issues.
                caption = caption.Substring(caption.IndexOf('.'));
                caption += " ";
                // Draw string in bold
                g.DrawString(boldString, boldFont, textBrush, 18, fontHeight);

                // Horizontal room taken by the bold part plus 3 pixels. It applies only to the
                // first line and is reset to 0 below, so later lines start at x=18.
                float widthPlus = g.MeasureString(boldString, boldFont).Width + 3;
                List<int> spaceIndex = new List<int>();
                for (int i = 0; i < caption.Length; i++)
                    if (caption[i] == ' ')
                        spaceIndex.Add(i);

                int lastSpaceIndex = 0;

                int lastDrawnSpaceIndex = 0;

                //Divide string into pieces and use as many lines as needed to draw.
                do
                {
                    // Extends the line space by space until the next word would overflow the
                    // control, then ends the line at the previous space. Example: ". Uses header "
                    // has spaces at 1, 6 and 13; if all fit, one piece " Uses header " is drawn
                    // from index 1 with length 13.
                    for (int i = lastSpaceIndex; i < spaceIndex.Count; i++)
                    {
                        float tempHeight = g.MeasureString(caption.Substring(lastDrawnSpaceIndex, spaceIndex[i] - lastDrawnSpaceIndex), regularFont).Width;

                        if (widthPlus + 18 + tempHeight > control.Width)
                        {
                            lastSpaceIndex = i - 1;
                            break;
                        }
                        else
                        {
                            lastSpaceIndex = i;
                        }
                    }
                    g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SystemDefault;
                    g.DrawString(caption.Substring(lastDrawnSpaceIndex + 1, spaceIndex[lastSpaceIndex] - lastDrawnSpaceIndex), regularFont, textBrush, widthPlus + 18, fontHeight);

                    widthPlus = 0;

                    lastDrawnSpaceIndex = spaceIndex[lastSpaceIndex];
                    fontHeight += regularFont.GetHeight();
                }
                while (lastSpaceIndex < spaceIndex.Count - 1);
            }
            catch (Exception ex)
            {
                throw new Exception("Error happend", ex);
            }
        }

        private void rbAnonymous_Paint(object sender, PaintEventArgs e)
        {
            DrawFirstBold(e.Graphics, rbAnonymous);
        }

        void rbWindows_Paint(object sender, PaintEventArgs e)
        {
            DrawFirstBold(e.Graphics, rbWindows);
        }

        /// <summary>
        /// Checks if compatible membership provider exists in applications web.config.
        /// </summary>
        /// <returns>True if compatible membership provider is configured, false otherwise.</returns>
        private bool hasCorrectMembershipProvider()
        {
            string webConfigPath = System.IO.Path.Combine(pParams.ProjectRootFolder, "web.config");
            if (System.IO.File.Exists(webConfigPath))
            {
                try
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(webConfigPath);
                    string membershipProviderXPath = "//membership/providers/add";

                    XmlElement membershipProviderNode = (XmlElement)doc.SelectSingleNode(membershipProviderXPath);
                    return membershipProviderNode != null;
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show("Could not check if compatible membership provider is configured: " + ex.Message);
                }
            }

            return true;
        }

        protected void lblNoteAspNetWindows_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Passes the link label's own text to Process.Start, which hands it to the shell to open.
        /// </summary>
        protected void linkBasicSsl_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start(((LinkLabel)sender).Text);
        }

        /// <summary>
        /// Disposes the designer container when present, then lets the base class dispose the child
        /// controls.
        /// </summary>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AuthModeStepForExistingProject));
            this.lblAspNetForms = new System.Windows.Forms.Label();
            this.lblNoteAspNetForms = new System.Windows.Forms.Label();
            this.panelWithRbs = new System.Windows.Forms.Panel();
            this.linkBasicSsl = new System.Windows.Forms.LinkLabel();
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
            this.lblAspNetForms.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.lblAspNetForms.Location = new System.Drawing.Point(18, 20);
            this.lblAspNetForms.Name = "lblAspNetForms";
            this.lblAspNetForms.Size = new System.Drawing.Size(494, 80);
            this.lblAspNetForms.TabIndex = 5;
            this.lblAspNetForms.Text = resources.GetString("lblAspNetForms.Text");
            // 
            // lblNoteAspNetForms
            // 
            this.lblNoteAspNetForms.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.lblNoteAspNetForms.Location = new System.Drawing.Point(18, 354);
            this.lblNoteAspNetForms.Name = "lblNoteAspNetForms";
            this.lblNoteAspNetForms.Size = new System.Drawing.Size(494, 68);
            this.lblNoteAspNetForms.TabIndex = 10;
            this.lblNoteAspNetForms.Text = resources.GetString("lblNoteAspNetForms.Text");
            // 
            // panelWithRbs
            // 
            this.panelWithRbs.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.panelWithRbs.Controls.Add(this.linkBasicSsl);
            this.panelWithRbs.Controls.Add(this.rbWindows);
            this.panelWithRbs.Controls.Add(this.rbAnonymous);
            this.panelWithRbs.Controls.Add(this.rbFormsCookies);
            this.panelWithRbs.Controls.Add(this.cbBasic);
            this.panelWithRbs.Controls.Add(this.cbDigest);
            this.panelWithRbs.Controls.Add(this.cbMsofba);
            this.panelWithRbs.Location = new System.Drawing.Point(0, 102);
            this.panelWithRbs.Name = "panelWithRbs";
            this.panelWithRbs.Size = new System.Drawing.Size(529, 247);
            this.panelWithRbs.TabIndex = 11;
            // 
            // linkBasicSsl
            // 
            this.linkBasicSsl.AutoSize = true;
            this.linkBasicSsl.Location = new System.Drawing.Point(64, 101);
            this.linkBasicSsl.Name = "linkBasicSsl";
            this.linkBasicSsl.Size = new System.Drawing.Size(205, 13);
            this.linkBasicSsl.TabIndex = 14;
            this.linkBasicSsl.TabStop = true;
            this.linkBasicSsl.Text = "http://support.microsoft.com/kb/2123563";
            this.linkBasicSsl.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkBasicSsl_LinkClicked);
            // 
            // rbWindows
            // 
            this.rbWindows.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.rbWindows.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rbWindows.Location = new System.Drawing.Point(18, 203);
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
            this.rbAnonymous.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.rbAnonymous.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rbAnonymous.Location = new System.Drawing.Point(18, 3);
            this.rbAnonymous.Name = "rbAnonymous";
            this.rbAnonymous.Size = new System.Drawing.Size(497, 34);
            this.rbAnonymous.TabIndex = 0;
            this.rbAnonymous.TabStop = true;
            this.rbAnonymous.Text = resources.GetString("rbAnonymous.Text");
            this.rbAnonymous.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rbAnonymous.UseVisualStyleBackColor = true;
            // 
            // rbFormsCookies
            // 
            this.rbFormsCookies.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.rbFormsCookies.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rbFormsCookies.Location = new System.Drawing.Point(18, 37);
            this.rbFormsCookies.Name = "rbFormsCookies";
            this.rbFormsCookies.Size = new System.Drawing.Size(497, 20);
            this.rbFormsCookies.TabIndex = 2;
            this.rbFormsCookies.TabStop = true;
            this.rbFormsCookies.Text = resources.GetString("rbFormsCookies.Text");
            this.rbFormsCookies.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rbFormsCookies.UseVisualStyleBackColor = true;
            // 
            // cbBasic
            // 
            this.cbBasic.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.cbBasic.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbBasic.Location = new System.Drawing.Point(45, 57);
            this.cbBasic.Name = "cbBasic";
            this.cbBasic.Size = new System.Drawing.Size(470, 44);
            this.cbBasic.TabIndex = 0;
            this.cbBasic.Text = resources.GetString("cbBasic.Text");
            this.cbBasic.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbBasic.UseVisualStyleBackColor = true;
            // 
            // cbDigest
            // 
            this.cbDigest.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.cbDigest.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbDigest.Location = new System.Drawing.Point(45, 118);
            this.cbDigest.Name = "cbDigest";
            this.cbDigest.Checked = true;
            this.cbDigest.Size = new System.Drawing.Size(457, 45);
            this.cbDigest.TabIndex = 0;
            this.cbDigest.Text = resources.GetString("cbDigest.Text");
            this.cbDigest.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbDigest.UseVisualStyleBackColor = true;
            // 
            // cbMsofba
            // 
            this.cbMsofba.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.cbMsofba.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbMsofba.Location = new System.Drawing.Point(45, 163);
            this.cbMsofba.Name = "cbMsofba";
            this.cbMsofba.Checked = true;
            this.cbMsofba.Size = new System.Drawing.Size(457, 50);
            this.cbMsofba.TabIndex = 0;
            this.cbMsofba.Text = resources.GetString("cbMsofba.Text");
            this.cbMsofba.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbMsofba.UseVisualStyleBackColor = true;
            // 
            // lblAspNetWindows
            // 
            this.lblAspNetWindows.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.lblAspNetWindows.Location = new System.Drawing.Point(18, 20);
            this.lblAspNetWindows.Name = "lblAspNetWindows";
            this.lblAspNetWindows.Size = new System.Drawing.Size(494, 33);
            this.lblAspNetWindows.TabIndex = 12;
            this.lblAspNetWindows.Text = "The Wizard has detected that your website is using Integrated Windows Authentication. Your WebDAV Server can only use Windows authentication in this case.";
            this.lblAspNetWindows.Visible = false;
            // 
            // lblNoteAspNetWindows
            // 
            this.lblNoteAspNetWindows.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.lblNoteAspNetWindows.Location = new System.Drawing.Point(18, 356);
            this.lblNoteAspNetWindows.Name = "lblNoteAspNetWindows";
            this.lblNoteAspNetWindows.Size = new System.Drawing.Size(494, 64);
            this.lblNoteAspNetWindows.TabIndex = 13;
            this.lblNoteAspNetWindows.Text = resources.GetString("lblNoteAspNetWindows.Text");
            this.lblNoteAspNetWindows.Visible = false;
            this.lblNoteAspNetWindows.Click += new System.EventHandler(this.lblNoteAspNetWindows_Click);
            // 
            // lblNecessaryConfigFilesNotFound
            // 
            this.lblNecessaryConfigFilesNotFound.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.lblNecessaryConfigFilesNotFound.Location = new System.Drawing.Point(18, 422);
            this.lblNecessaryConfigFilesNotFound.Name = "lblNecessaryConfigFilesNotFound";
            this.lblNecessaryConfigFilesNotFound.Size = new System.Drawing.Size(494, 72);
            this.lblNecessaryConfigFilesNotFound.TabIndex = 13;
            this.lblNecessaryConfigFilesNotFound.Text = resources.GetString("lblNecessaryConfigFilesNotFound.Text");
            this.lblNecessaryConfigFilesNotFound.Visible = false;
            // 
            // AuthModeStepForExistingProject
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblNoteAspNetWindows);
            this.Controls.Add(this.lblAspNetWindows);
            this.Controls.Add(this.panelWithRbs);
            this.Controls.Add(this.lblNoteAspNetForms);
            this.Controls.Add(this.lblNecessaryConfigFilesNotFound);
            this.Controls.Add(this.lblAspNetForms);
            this.Name = "AuthModeStepForExistingProject";
            this.Size = new System.Drawing.Size(529, 475);
            this.panelWithRbs.ResumeLayout(false);
            this.panelWithRbs.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components = null;
    }
}
