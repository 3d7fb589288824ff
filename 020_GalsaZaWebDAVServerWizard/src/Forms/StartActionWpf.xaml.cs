/*
 * Wizard step that chooses what happens when the generated project starts: open the WebDAV URL, or
 * open the server as a network place by running a script through WScript. When the step becomes
 * visible, it inspects the Visual Studio project to decide whether to offer a development-server
 * port field, and it builds a UNC-style WebDAV path from pParams.DavLocation. SetSettings first
 * resets the start-related parameters, then fills them according to the selected radio button. The
 * network-place values therefore depend on the visibility handler having run first to set
 * startProgram and startArguments.
 */
using System;
using System.IO;
using System.Windows;
using EnvDTE;
using GalsaZa.WebDav.Server.SampleGenerator;

namespace GalsaZa.WebDAV.Server.Wizard.Forms
{
    /// <summary>
    /// Interaction logic for StartActionWpf.xaml
    /// </summary>
    public partial class StartActionWpf : XstepWpf
    {
        /// <summary>
        /// Visual Studio project being configured; when it is null, the visibility handler does no
        /// project or path setup.
        /// </summary>
        private Project project;
        private string startProgram;
        private string startArguments;

        public StartActionWpf(ProcessingParams processingParams, Project project, Uri helpUrl) : base(helpUrl)
        {
            this.pParams = processingParams;
            this.project = project;

            InitializeComponent();
           // The start-action panel stays disabled until the network-place option is checked.
           panelSetStartAction.IsEnabled = false;
        }

        private void StartAction_VisibleChanged(object sender, EventArgs e)
        {
            // Runs only on becoming visible, so it reads pParams as earlier steps left them.
            if (Visibility != Visibility.Visible)
                return;

            if (project == null)
                return;

            // The port field is hidden by default and reappears only in the auto-assigned-port
            // case below.
            panelPort.Visibility = Visibility.Collapsed;

            var projectTypeGuids = project.GetProjectTypeGuids();

            // Port inspection applies only to non-.NET Core projects whose type GUIDs mark them as
            // web applications.
            if (!pParams.IsNetCore)
            {
                if (projectTypeGuids.Contains(EnvDTEProjectType.WebApplication)) //Web application project.
                {
                    if ((bool)project.Properties.Item("WebApplication.UseIIS").Value == true)
                    {
                        //project uses IIS as debug server. Do nothing.
                    }

                    else if (!string.IsNullOrEmpty((string)project.Properties.Item("WebApplication.DevelopmentServerCommandLine").Value)) //Project uses another web server than IIS.
                    {
                        // When a non-IIS development server assigns ports automatically, the port
                        // field is shown and prefilled with the current port so the user can fix
                        // it.
                        if ((bool)project.Properties.Item("WebApplication.AutoAssignPort").Value == true)
                        {
                            panelPort.Visibility = Visibility.Visible;
                            tbPort.Text = project.Properties.Item("WebApplication.DevelopmentServerPort").Value.ToString();
                        }
                    }

                }
            }

            Uri davLocation;

            lbStartActionUrl.Content = pParams.DavUrlPrefix.TrimStart('/');

            // A relative or malformed location has no host and port to map, so the network-place
            // option is unchecked and disabled.
            if (!Uri.TryCreate(pParams.DavLocation, UriKind.Absolute, out davLocation))
            { //This is an unsupported path format. Don't allow network drive mapping.
                rbNetworkPlace.IsChecked = false;
                rbNetworkPlace.IsEnabled = false;
                panelSetStartAction.Visibility = Visibility.Collapsed;

            }
            else
            {
                rbNetworkPlace.IsEnabled = true;
                panelSetStartAction.Visibility = Visibility.Visible;


                startArguments = "\"\\\\" + davLocation.Host; //server

                if (davLocation.Scheme.ToLower() == "https")
                    startArguments += "@SSL"; //SSL

                startArguments += "@" + davLocation.Port.ToString();
                startArguments += ("\\DavWWWRoot\\" + davLocation.PathAndQuery.TrimStart('/').Replace('/', '\\')).TrimEnd('\\') + "\\\""; //Document path

                lbStartActionNetworkPlace.Content = startArguments;
                // WScript.exe is taken from the Windows system directory; SetSettings later adds
                // the script path in front of the UNC argument.
                startProgram = Environment.SystemDirectory + "\\WScript.exe";
            }
        }

        private void rbNetworkPlace_CheckedChanged(object sender, EventArgs e)
        {
            // The start-action panel is enabled only while the network-place radio button is
            // checked.
            panelSetStartAction.IsEnabled = ((System.Windows.Controls.RadioButton)sender).IsChecked.Value;
        }



        public override bool SetSettings()
        {
            // Resetting all four values first means a deselected option leaves no stale settings;
            // if neither option is chosen, these defaults are kept.
            pParams.OpenWebDAVFolder = false;
            pParams.StartProgram = null;
            pParams.StartArguments = null;
            pParams.FixedDevelopmentServerPort = -1;

            if (rbUrl.IsChecked.Value)
            {
                pParams.OpenWebDAVFolder = true;
            }
            else if (rbNetworkPlace.IsChecked.Value)
            {
                pParams.StartProgram = startProgram;
                // Arguments are the quoted path of OpenWebDAVFolder.wsf in the output directory, a
                // space, then the quoted UNC path built when the step was shown.
                pParams.StartArguments = "\"" + Path.Combine(pParams.OutputDir, "OpenWebDAVFolder.wsf") + "\" " + startArguments;
                // Non-numeric port text is rejected; -1 means no fixed port.
                int port = -1;
                if (panelPort.Visibility == Visibility.Visible && !int.TryParse(tbPort.Text, out port))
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
