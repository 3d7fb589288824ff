/*
 * Lets the user choose what Visual Studio does when the generated project starts: keep the current
 * start action, open the WebDAV URL, or open the folder in Windows Explorer through a script run
 * by WScript.exe. Each time the page becomes visible, StartAction_VisibleChanged reads the project
 * and the processing parameters and fills the labels. It also decides whether the Explorer option
 * and the port box are available, and caches the script program and arguments in fields.
 * SetSettings later copies the chosen option, those cached values and any typed port into the
 * shared ProcessingParams.
 */
using System;
using System.IO;
using System.Windows.Forms;
using EnvDTE;
using GalsaZa.WebDav.Server.SampleGenerator;

namespace GalsaZa.WebDAV.Server.Wizard.Forms
{
    /// <summary>
    /// Visual Studio start action step for an existing project (WinForms twin of StartActionWpf).
    /// </summary>
    public class StartAction : Xstep
    {
        /// <summary>
        /// The project being changed; when it is null the page keeps its initial controls and the
        /// visibility handler returns at once.
        /// </summary>
        private Project project;
        /// <summary>
        /// Filled by StartAction_VisibleChanged only when DavLocation is an absolute URI, and read
        /// by SetSettings when the Explorer option is chosen.
        /// </summary>
        private string startProgram;
        private string startArguments;
        private RadioButton rbCurrent;
        private RadioButton rbUrl;
        private Label lbStartActionUrl;
        private RadioButton rbNetworkPlace;
        private Panel panelSetStartAction;
        private Label lbStartActionNetworkPlace;
        private Panel panelPort;
        private TextBox tbPort;

        public StartAction(ProcessingParams processingParams, Project project, Uri helpUrl) : base(helpUrl)
        {
            this.pParams = processingParams;
            this.project = project;

            rbCurrent = new RadioButton { Text = "Keep current start action", Location = new System.Drawing.Point(18, 15), Size = new System.Drawing.Size(450, 20), Checked = true };
            rbUrl = new RadioButton { Text = "Open WebDAV folder URL:", Location = new System.Drawing.Point(18, 40), Size = new System.Drawing.Size(450, 20) };
            lbStartActionUrl = new Label { Location = new System.Drawing.Point(36, 62), Size = new System.Drawing.Size(430, 20) };
            rbNetworkPlace = new RadioButton { Text = "Open WebDAV folder in Windows Explorer:", Location = new System.Drawing.Point(18, 87), Size = new System.Drawing.Size(450, 20) };
            panelSetStartAction = new Panel { Location = new System.Drawing.Point(36, 110), Size = new System.Drawing.Size(430, 60), Enabled = false };
            lbStartActionNetworkPlace = new Label { Location = new System.Drawing.Point(0, 0), Size = new System.Drawing.Size(430, 20) };
            panelPort = new Panel { Location = new System.Drawing.Point(0, 25), Size = new System.Drawing.Size(430, 25), Visible = false };
            tbPort = new TextBox { Location = new System.Drawing.Point(150, 0), Size = new System.Drawing.Size(80, 20) };
            panelPort.Controls.Add(new Label { Text = "Development server port:", Location = new System.Drawing.Point(0, 3), AutoSize = true });
            panelPort.Controls.Add(tbPort);
            panelSetStartAction.Controls.AddRange(new Control[] { lbStartActionNetworkPlace, panelPort });
            Controls.AddRange(new Control[] { rbCurrent, rbUrl, lbStartActionUrl, rbNetworkPlace, panelSetStartAction });
            // Checking either of the other two options unchecks this one, which disables the panel
            // with its label and port box.
            rbNetworkPlace.CheckedChanged += (s, e) => panelSetStartAction.Enabled = rbNetworkPlace.Checked;
            VisibleChanged += StartAction_VisibleChanged;
        }

        private void StartAction_VisibleChanged(object sender, EventArgs e)
        {
            // Runs on both show and hide; the state is recomputed only when a page with a project
            // is being shown.
            if (!Visible || project == null)
                return;

            // Hidden first, so the box stays shown only if the check below passes again on this
            // visit.
            panelPort.Visible = false;

            // The && chain below short-circuits, so the WebApplication properties are read only
            // for web application projects that are not .NET Core.
            var projectTypeGuids = project.GetProjectTypeGuids();

            // The port box appears only for a non-IIS development server with auto-assigned ports.
            if (!pParams.IsNetCore && projectTypeGuids.Contains(EnvDTEProjectType.WebApplication)
                && !(bool)project.Properties.Item("WebApplication.UseIIS").Value
                && !string.IsNullOrEmpty((string)project.Properties.Item("WebApplication.DevelopmentServerCommandLine").Value)
                && (bool)project.Properties.Item("WebApplication.AutoAssignPort").Value)
            {
                panelPort.Visible = true;
                tbPort.Text = project.Properties.Item("WebApplication.DevelopmentServerPort").Value.ToString();
            }

            Uri davLocation;

            lbStartActionUrl.Text = pParams.DavUrlPrefix.TrimStart('/');

            // Only absolute URIs can become a UNC path; otherwise network-folder mapping is off.
            if (!Uri.TryCreate(pParams.DavLocation, UriKind.Absolute, out davLocation))
            {
                rbNetworkPlace.Checked = false;
                rbNetworkPlace.Enabled = false;
                panelSetStartAction.Visible = false;
            }
            else
            {
                rbNetworkPlace.Enabled = true;
                panelSetStartAction.Visible = true;

                // Builds the Windows WebDAV UNC form of the location. For scheme https, host srv,
                // port 8443 and path /dav/ the value becomes "\\srv@SSL@8443\DavWWWRoot\dav\" made
                // of the host, then @SSL for https only, then @ and the port, then the path with
                // slashes turned into backslashes and no trailing backslash, then a backslash and
                // a closing quote.
                startArguments = "\"\\\\" + davLocation.Host; //server
                if (davLocation.Scheme.ToLower() == "https")
                    startArguments += "@SSL"; //SSL
                startArguments += "@" + davLocation.Port.ToString();
                startArguments += ("\\DavWWWRoot\\" + davLocation.PathAndQuery.TrimStart('/').Replace('/', '\\')).TrimEnd('\\') + "\\\""; //Document path

                lbStartActionNetworkPlace.Text = startArguments;
                // Only the program is chosen here; SetSettings puts the path of
                // OpenWebDAVFolder.wsf in the output directory before these arguments.
                startProgram = Environment.SystemDirectory + "\\WScript.exe";
            }
        }

        public override bool SetSettings()
        {
            // Every output is reset first, so an option changed on a later visit leaves no value
            // from an earlier choice behind.
            pParams.OpenWebDAVFolder = false;
            pParams.StartProgram = null;
            pParams.StartArguments = null;
            pParams.FixedDevelopmentServerPort = -1;

            if (rbUrl.Checked)
            {
                pParams.OpenWebDAVFolder = true;
            }
            else if (rbNetworkPlace.Checked)
            {
                pParams.StartProgram = startProgram;
                // The .wsf path is quoted so an output directory with spaces stays one argument;
                // the cached UNC argument follows it.
                pParams.StartArguments = "\"" + Path.Combine(pParams.OutputDir, "OpenWebDAVFolder.wsf") + "\" " + startArguments;
                // Non-numeric port text is rejected; -1 means no fixed port.
                int port = -1;
                // When the port box is hidden, port keeps -1 and no parse is tried; returning
                // false keeps the wizard on this page.
                if (panelPort.Visible && !int.TryParse(tbPort.Text, out port))
                {
                    MessageBox.Show("Please enter a valid port number.");
                    return false;
                }
                pParams.FixedDevelopmentServerPort = port;
            }

            return true;
        }
    }
}
