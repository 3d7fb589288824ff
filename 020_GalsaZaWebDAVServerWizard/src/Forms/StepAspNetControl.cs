/*
 * Builds the wizard step where the user chooses the HTTP path under the web project that will host
 * the WebDAV server, and warns when the project itself is not served from the site root. On load
 * it reads the project's browse URL, lays the path text box out after the URL label, and fills the
 * server root into the description template. Once the host form is shown it checks whether the
 * project is non-root; depending on project type and server settings it either offers to set the
 * development server virtual path to "/" or only warns, and it may close the form. The browse URL
 * is cached in a field, and that cache is reset whenever the layout is refreshed. SetSettings
 * validates the typed path and stores it in the processing parameters.
 */
using EnvDTE;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GalsaZa.WebDav.Server.SampleGenerator;
using System.IO;
using Newtonsoft.Json.Linq;
using System.Linq;
using Newtonsoft.Json;

namespace GalsaZa.WebDAV.Server.Wizard.Forms
{
    public class StepAspNetControl : Xstep
    {
        /// <summary>
        /// Current VS project.
        /// </summary>
        private Project project;
        /// <summary>
        /// Format arguments: {0} is the project browse URL, {1} is the server root with one
        /// trailing slash. Used when the wizard can change the virtual path itself, so the closing
        /// question maps to a Yes/No/Cancel dialog.
        /// </summary>
        private const string nonRootSiteMessageCanFix = "The Wizard has detected that your web project is non-root:\n\n{0}\n\nMicrosoft Office and other WebDAV clients may not function with non-root WebDAV server. Microsoft Office may open documents as read-only. It submits OPTIONS and PROPFIND requests to site root ({1}) and require the server to respond properly to those requests.\n\nIt is recommended to configure your project to run on site root ({1}) before adding WebDAV support.\n\nSet the Visual Studio Development Sever Virtual Path to '/'?";
        /// <summary>
        /// Same placeholders as the message above, used when the wizard cannot change the setting;
        /// answering anything but Yes closes the wizard.
        /// </summary>
        private const string nonRootSiteMessageCanNotFix = "The Wizard has detected that your web project is non-root:\n\n{0}\n\nMicrosoft Office and other WebDAV clients may not function with non-root WebDAV server. Microsoft Office may open documents as read-only. It submits OPTIONS and PROPFIND requests to site root ({1}) and require the server to respond properly to those requests.\n\nIt is recommended to configure your project to run on site root ({1}) before adding WebDAV support. Continue this Wizard?";

        private const string errorPathEmpty = "The WebDAV location path cannot be empty. " +
            "If you wish to dedicate entire website to WebDAV use the Visual C# -> Web -> “ASP.NET WebDAV Server Application” wizard instead.";

        /// <summary>
        /// {0} receives the text box content as typed, not the trimmed value.
        /// </summary>
        private const string warningPercent = "You should not escape any characters in WebDAV path field. If you wish to specify any " +
            "special characters you must specify them as is. For example to specify 'My Folder' do not write 'My%20Folder', write 'My Folder' instead." +
             "\n\nNote that Microsoft Windows Shell (miniredirector) does not support '%' in WebDAV item names. You cannot name your items as 'Some%Folder'" +
            "\n\nUse '{0}' as your WebDAV server location?";

        private const string warningAmp = "To allow '&' and '%' in ASP.NET 2.0, IIS 7 the 'VerificationCompatibility'= dword:00000001 must be set under" +
            " the key: HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\ASP.NET" +
            " \n\nTo allow '&' and '%' in ASP.NET 4.x set the configuration\\system.web\\httpRuntime@requestPathInvalidCharacters = '' in web.config." +
            "\n\nUse '{0}' as your WebDAV server location?";


        /// <summary>
        /// Holds the designer text of the description label with its {0} placeholder, so the label
        /// can be reformatted after the browse URL changes.
        /// </summary>
        private string descriptionSave = null;
        /// <summary>
        /// Cache for GetBrowseUrl; null means "not read yet", while an empty string records a
        /// failed or missing .NET Core lookup.
        /// </summary>
        private string _browseUrl = null;

        protected TextBox tbWebDavServerHttpPath;
        protected Label lbBrowseUrl;
        protected Label label3;
        protected Label lbDescription;
        /// <summary>
        /// Shows the empty-path error next to the text box; SetSettings clears it on every call.
        /// </summary>
        protected ErrorProvider errorEmpty;
        private System.ComponentModel.IContainer components = null;

        public StepAspNetControl(ProcessingParams processingParams, Project project, Uri helpUrl) : base(helpUrl)
        {
            this.project = project;
            this.InitializeComponents();

            // Must be set before the Load event, because the Load handler reads the parameters
            // through FillParamsAndLayoutControls.
            this.pParams = processingParams;
        }

        /// <summary>
        /// Initializes settings component.
        /// </summary>
        protected virtual void InitializeComponents()
        {
            // Derived steps can override the virtual wrapper to build a different control set.
            InitializeComponent();
        }

        protected void StepAspNetControl_Load(object sender, EventArgs e)
        {
            // Saved before the first formatting, because string.Format replaces the {0}
            // placeholder and the template would otherwise be lost.
            this.descriptionSave = this.lbDescription.Text;

            this.FillParamsAndLayoutControls();

            // The non-root check runs on the form's Shown event, so its message boxes appear over
            // the visible wizard.
            this.FindForm().Shown += new EventHandler(Form_Shown);
        }

        /// <summary>
        /// Assigns custom parameters with approproiate values and adjusts controls layout according to specified values.
        /// </summary>
        private void FillParamsAndLayoutControls()
        {
            // Clears the cache so a virtual path changed in Form_Shown is re-read from the
            // project.
            this._browseUrl = null;
            this.pParams.BrowseUrl = this.GetBrowseUrl();
            // Always ends with exactly one slash; a null URL yields just "/".
            this.lbBrowseUrl.Text = this.pParams.BrowseUrl?.TrimEnd('/') + "/";

            // Places the text box so it overlaps the URL label by 3 pixels, making the label and
            // path read as one URL, and stretches it to the description's right edge.
            this.tbWebDavServerHttpPath.Left = this.lbBrowseUrl.Right - 3;
            this.tbWebDavServerHttpPath.Width = this.lbDescription.Right - this.tbWebDavServerHttpPath.Left;

            this.lbDescription.Text = string.Format(this.descriptionSave, this.GetServerRoot(this.pParams.BrowseUrl));

            // The description about root OPTIONS/PROPFIND handling is shown only for non-.NET Core
            // projects that already run on the site root.
            this.lbDescription.Visible = !this.pParams.IsNetCore && !this.IsProjectNonRoot();
        }

        /// <summary>
        /// Configures Visual Studio project if it is non-root.
        /// </summary>
        private void Form_Shown(object sender, EventArgs e)
        {
            // Root projects, and URLs too short to hold a path, need no action.
            if (!this.IsProjectNonRoot())
                return;

            List<Guid> projectTypeGuids = this.project.GetProjectTypeGuids();

            if (projectTypeGuids.Contains(EnvDTEProjectType.WebSite))
            {
                // Configuring "WebSite" project type.

                if ((int)this.project.Properties.Item("WebSiteType").Value != 0)
                {
                    // WebSiteType other than 0 cannot be fixed here, so only the warning is shown.
                    this.ServerVirtualPathWarning();
                }
                else
                {
                    if ((bool)this.project.Properties.Item("EnableVsWebServer").Value) // Old projects.
                    {
                        // Yes sets the virtual path and refreshes the layout; No keeps the
                        // setting; Cancel has already closed the form inside FixServerVirtualPath.
                        if (this.FixServerVirtualPath() == DialogResult.Yes)
                        {
                            this.project.Properties.Item("VsWebServerVPath").Value = "/";
                            this.FillParamsAndLayoutControls();
                        }
                    }
                    else
                    {
                        this.ServerVirtualPathWarning();
                    }
                }
            }
            else if (projectTypeGuids.Contains(EnvDTEProjectType.WebApplication))
            {
                // Configuring "WebApplication" project type.

                if ((bool)this.project.Properties.Item("WebApplication.UseIIS").Value)
                {
                    // Projects hosted in IIS cannot be fixed here, so only the warning is shown.
                    this.ServerVirtualPathWarning();
                }
                else
                {
                    // Check for custom "Development Server Command Line" (General settings for VS 2013 project types: WebApplication,  WebSite).
                    if (!string.IsNullOrEmpty((string)this.project.Properties.Item("WebApplication.DevelopmentServerCommandLine").Value))
                    {
                        // Same three-way handling as the WebSite branch, but writing the
                        // WebApplication development server virtual path.
                        if (this.FixServerVirtualPath() == DialogResult.Yes)
                        {
                            this.project.Properties.Item("WebApplication.DevelopmentServerVPath").Value = "/";
                            this.FillParamsAndLayoutControls();
                        }
                    }
                    else
                    {
                        this.ServerVirtualPathWarning();
                    }
                }
            }

        }

        /// <summary>
        /// Shows the Warning message that project is non-root and can not be fixed by the wizard.
        /// </summary>
        private void ServerVirtualPathWarning()
        {
            // Default button is No, so pressing Enter closes the wizard.
            string nonRootSiteMessage = string.Format(StepAspNetControl.nonRootSiteMessageCanNotFix, this.GetBrowseUrl(), this.GetServerRoot().TrimEnd('/') + "/");

            DialogResult result = MessageBox.Show(nonRootSiteMessage, this.FindForm().Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                 MessageBoxDefaultButton.Button2);
            if (result != DialogResult.Yes)
                this.FindForm().Close();
        }

        /// <summary>
        /// Shows the Warning message that project is non-root and can be fixed by the wizard.
        /// </summary>
        private DialogResult FixServerVirtualPath()
        {
            // Default button is Yes, so pressing Enter applies the fix.
            string nonRootSiteMessage = string.Format(StepAspNetControl.nonRootSiteMessageCanFix, this.GetBrowseUrl(), this.GetServerRoot().TrimEnd('/') + "/");

            DialogResult result = MessageBox.Show(nonRootSiteMessage, this.FindForm().Text, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question,
                                MessageBoxDefaultButton.Button1);
            if (result == DialogResult.Cancel)
                this.FindForm().Close();

            return result;
        }

        /// <summary>
        /// Returns project server root path.
        /// </summary>
        /// <returns>Server root.</returns>
        private string GetServerRoot(string browseUrl = null)
        {
            // An empty or null argument falls back to the project's own browse URL.
            browseUrl = !string.IsNullOrEmpty(browseUrl) ? browseUrl : this.GetBrowseUrl();
            if (browseUrl == null || browseUrl.Length <= 8)
                return browseUrl ?? string.Empty;
            int rootSashPos = browseUrl.IndexOf('/', 8);
            if (rootSashPos == -1)
                return browseUrl;
            return (browseUrl.Substring(0, rootSashPos + 1));
        }


        /// <summary>
        /// Returns project browse URL.
        /// </summary>
        /// <returns>Project browse URL.</returns>
        private string GetBrowseUrl()
        {
            // A null field is never treated as cached, so a .NET Core project without
            // launchsettings.json is re-scanned on each call.
            if (this._browseUrl != null)
                return this._browseUrl;

            if (this.pParams.IsNetCore)
            {
                try
                {

                    DirectoryInfo propertiesDirInfo = new DirectoryInfo(Path.Combine(this.pParams.ProjectRootFolder, "Properties"));

                    if (!propertiesDirInfo.Exists)
                    {
                        this._browseUrl = string.Empty;
                        return this._browseUrl;
                    }

                    // The file name is compared case-insensitively within the Properties folder.
                    FileInfo launchsettings = propertiesDirInfo.EnumerateFiles().FirstOrDefault(fi => fi.Name.ToLowerInvariant() == "launchsettings.json");
                    if (launchsettings != null)
                    {
                        dynamic json = JObject.Parse(File.ReadAllText(launchsettings.FullName));
                        // Any missing JSON section raises an exception in the dynamic access,
                        // which the catch below turns into an empty cached URL.
                        this._browseUrl = json.iisSettings.iisExpress.applicationUrl;
                    }

                    return this._browseUrl;

                }
                catch (Exception)
                {
                    this._browseUrl = string.Empty;
                    return this._browseUrl;
                }
            }

            List<Guid> projectTypeGuids = this.project.GetProjectTypeGuids();
            if (projectTypeGuids.Contains(EnvDTEProjectType.WebSite))
            {
                this._browseUrl = (string)this.project.Properties.Item("BrowseURL").Value;
            }
            else if (projectTypeGuids.Contains(EnvDTEProjectType.WebApplication))
            {
                this._browseUrl = (string)this.project.Properties.Item("WebApplication.BrowseURL").Value;
            }
            else
            {
                // Only WebSite and WebApplication project types are supported outside .NET Core.
                throw new ApplicationException("Incorrect project type.");
            }

            return this._browseUrl;
        }

        /// <summary>
        /// Checks that project is non-root.
        /// </summary>
        /// <returns>True if project is non-root, false otherwise.</returns>
        private bool IsProjectNonRoot()
        {
            string browseUrl = this.GetBrowseUrl();
            if (browseUrl == null || browseUrl.Length <= 8)
                return false;

            // Starts after the scheme, so this finds the slash ending the host and port.
            int root = browseUrl.IndexOf('/', 8);
            // http://x/
            if (root == -1)
                return false;

            // URL points to site root (http://localhost/)
            return !(root == browseUrl.Length - 1);
        }


        /// <summary>
        /// Stores chosen settings.
        /// </summary>
        public override bool SetSettings()
        {
            // Leading and trailing spaces, forward slashes and backslashes are removed, e.g. " /My
            // Folder/ " becomes "My Folder"; inner characters are kept.
            string davUrlPrefix = tbWebDavServerHttpPath.Text.Trim(' ', '/', '\\');

            errorEmpty.Clear();
            if (string.IsNullOrEmpty(davUrlPrefix))
            {
                // Returning false keeps the wizard on this step.
                errorEmpty.SetError(tbWebDavServerHttpPath, StepAspNetControl.errorPathEmpty);
                return false;
            }

            // A '%' triggers this warning and then, because '%' is also in the next check, the
            // registry/web.config warning as well; refusing either one rejects the path.
            if (davUrlPrefix.Contains("%"))
            {
                DialogResult result = MessageBox.Show(
                    string.Format(StepAspNetControl.warningPercent, this.tbWebDavServerHttpPath.Text), this.FindForm().Text,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
                if (result == DialogResult.No)
                    return false;
            }

            // An '&' alone triggers only this second warning.
            if (davUrlPrefix.IndexOfAny(new char[] { '%', '&' }) != -1)
            {
                DialogResult result = MessageBox.Show(
                    string.Format(StepAspNetControl.warningAmp, this.tbWebDavServerHttpPath.Text), this.FindForm().Text,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
                if (result == DialogResult.No)
                    return false;
            }

            // Stored only after every check and confirmation passes.
            this.pParams.DavUrlPrefix = davUrlPrefix;

            return true;
        }


        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the container that owns the ErrorProvider before the base control cleans
            // up.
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
            this.components = new System.ComponentModel.Container();
            this.tbWebDavServerHttpPath = new System.Windows.Forms.TextBox();
            this.lbBrowseUrl = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.lbDescription = new System.Windows.Forms.Label();
            this.errorEmpty = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.errorEmpty)).BeginInit();
            this.SuspendLayout();
            // 
            // tbWebDavServerHttpPath
            // 
            this.tbWebDavServerHttpPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tbWebDavServerHttpPath.Location = new System.Drawing.Point(87, 66);
            this.tbWebDavServerHttpPath.Name = "tbWebDavServerHttpPath";
            this.tbWebDavServerHttpPath.Size = new System.Drawing.Size(346, 20);
            this.tbWebDavServerHttpPath.TabIndex = 0;
            this.tbWebDavServerHttpPath.Text = "DAV";
            // 
            // lbBrowseUrl
            // 
            this.lbBrowseUrl.AutoSize = true;
            this.lbBrowseUrl.Location = new System.Drawing.Point(18, 69);
            this.lbBrowseUrl.Name = "lbBrowseUrl";
            this.lbBrowseUrl.Size = new System.Drawing.Size(72, 13);
            this.lbBrowseUrl.TabIndex = 0;
            this.lbBrowseUrl.Text = "http://server/";
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.label3.Location = new System.Drawing.Point(18, 20);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(415, 43);
            this.label3.TabIndex = 0;
            this.label3.Text = "Specify HTTP path that will be used as your WebDAV server location. You will be ab" +
                "le to upload files and manage files structure using WebDAV client in this folder" +
                " and it\'s subfolders.";
            // 
            // lbDescription
            // 
            this.lbDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lbDescription.Location = new System.Drawing.Point(18, 116);
            this.lbDescription.Name = "lbDescription";
            this.lbDescription.Size = new System.Drawing.Size(415, 43);
            this.lbDescription.TabIndex = 0;
            this.lbDescription.Text = "In addition your website will be configured to process OPTIONS and PROPFIND reque" +
                "sts on site root ({0}), thereby Microsoft Office will be able to save files dire" +
                "ctly to server.";
            // 
            // errorEmpty
            // 
            this.errorEmpty.ContainerControl = this;
            // 
            // StepAspNetControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tbWebDavServerHttpPath);
            this.Controls.Add(this.lbBrowseUrl);
            this.Controls.Add(this.lbDescription);
            this.Controls.Add(this.label3);
            this.Name = "StepAspNetControl";
            this.Size = new System.Drawing.Size(454, 197);
            this.Load += new System.EventHandler(this.StepAspNetControl_Load);
            ((System.ComponentModel.ISupportInitialize)(this.errorEmpty)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

    }
}
