/*
 * Builds the wizard page for a server hosted by an HTTP listener. On load it fills the service
 * account choices and proposes a listener URL on a free port. It also proposes the first "WebDAV
 * Service N" name not taken by an installed Windows service, found via WMI. Two checkboxes choose
 * console and/or Windows service mode, and their handlers re-check a box so at least one stays
 * set. SetSettings copies the choices into pParams and parses the port from the URL. It rejects
 * busy or out-of-range ports and existing service names, and asks for confirmation when
 * CalDAV/CardDAV runs on a port other than 80 or 443.
 */
using System;
using System.ServiceProcess;
using System.Windows;
using GalsaZa.WebDav.Server.SampleGenerator;


namespace GalsaZa.WebDAV.Server.Wizard.Forms
{
	/// <summary>
	/// Control wpf control for Step 3 of the Wizard
	/// </summary>
	public partial class StepListenerControlWpf : XstepWpf
	{
		/// <summary>
		/// Creates instance of this class
		/// </summary>
		/// <param name="processingParams">ProcessingParams object</param>
		/// <param name="helpUrl">Help URL</param>
		public StepListenerControlWpf(ProcessingParams processingParams, Uri helpUrl) : base(helpUrl)
		{
			this.InitializeComponent();
			pParams = processingParams;
		}

		#region Event Handling
		private void StepListenerControl_Load(object sender, RoutedEventArgs e)
		{
			// LocalSystem is listed first and selected by default.
			cmbServiceAccount.ItemsSource = new[]{ServiceAccount.LocalSystem, ServiceAccount.NetworkService, ServiceAccount.LocalService};
			cmbServiceAccount.SelectedIndex = 0;

            // "+" is the HttpListener wildcard host, so the prefix matches any host name on that
            // port.
            tbServerUrl.Text = "http://+:" + WizardUtil.GetFreeTcpPort(pParams);
			tbServiceName.Text = GetFreeServiceName();
			
		}

		const string serviceName = "WebDAV Service ";
		/// <summary>
		/// Tries "WebDAV Service 1", "WebDAV Service 2" and so on; each candidate runs a full WMI
		/// service query.
		/// </summary>
		internal static string GetFreeServiceName()
		{
			int n = 1;
			while (IsServiceExists(serviceName + n))
			{
				n++;
			}

			return serviceName + n;
		}

		private void cbRunAsWinService_CheckedChanged(object sender, EventArgs e)
		{
			// The IsLoaded check ignores checkbox events raised before the page has loaded.
			if (this.IsLoaded)
			{
				tbServiceName.IsEnabled =
					cmbServiceAccount.IsEnabled =
					lblServiceName.IsEnabled =
					lblServiceAccount.IsEnabled =
					lblNote2.IsEnabled =	cbRunAsWinService.IsChecked.Value;

				// Unchecking the service box while the console box is also unchecked re-checks it,
				// so both cannot be cleared.
				if (!cbRunAsConsoleApp.IsChecked.Value)
					cbRunAsWinService.IsChecked = true;
			}
		}
		private void cbRunAsConsoleApp_CheckedChanged(object sender, EventArgs e)
		{
			if (this.IsLoaded)
			{
				if (!cbRunAsWinService.IsChecked.Value)
					cbRunAsConsoleApp.IsChecked = true;
			}
		}

		#endregion

		#region Methods
		/// <summary>
		/// Enumerates all services in root\cimv2 on localhost and compares each Name exactly, with
		/// case.
		/// </summary>
		internal static bool IsServiceExists(string serviceName)
		{
			string NETWORK_PATH = "root\\cimv2";
			string QUERY = "select * from Win32_Service";

			System.Management.ConnectionOptions connection = new System.Management.ConnectionOptions();
			System.Management.ManagementScope scope = new System.Management.ManagementScope(String.Format(@"\\{0}\{1}", "localhost", NETWORK_PATH), connection);
			scope.Connect();

			System.Management.ManagementObjectSearcher searcher = new System.Management.ManagementObjectSearcher(scope, new System.Management.ObjectQuery(QUERY));
			foreach (System.Management.ManagementObject obj in searcher.Get())
				if (serviceName == (string)obj.GetPropertyValue("Name"))
					return true;

			return false;
		}
		private void setError(string message)
		{
			lblServiceError.Text = message;
			lblServiceError.Visibility = Visibility.Visible;
		}

		#endregion

		#region Public
		public override bool SetSettings()
		{
			lblServiceError.Visibility = Visibility.Collapsed;
			pParams.Hosting = HostingEnvironment.Listener;
			pParams.RunAsConsole = cbRunAsConsoleApp.IsChecked.Value;
			pParams.RunAsService = cbRunAsWinService.IsChecked.Value;
			pParams.ListenerPrefix = tbServerUrl.Text;
            
            try
			{
				pParams.SamplePort = int.Parse(pParams.ListenerPrefix.Substring(pParams.ListenerPrefix.LastIndexOf(':') + 1));
			}
			catch (Exception)
			{
				setError(RS.InvalidServerUrl);
				return false;
			}

            if (WizardUtil.IsPortBusy(pParams.SamplePort, null))
			{
				setError(RS.PortBusy);
				return false;
			}
			else if (pParams.SamplePort < 0 || pParams.SamplePort > 65535)
			{
				setError(RS.OutOfPortRange);
				return false;
			}
			else if (IsServiceExists(tbServiceName.Text.Trim()))
			{
				setError(RS.ServiceExists);
				return false;
			}

			// Answering No keeps the user on this page with nothing further applied.
			if ((pParams.CalDav || pParams.CardDav) && pParams.SamplePort != 80 && pParams.SamplePort != 443)
			{
						
				string message = $"If you plan to use your CalDAV/CardDAV server at development time with iOS or OS X it is recommended to run your server on port 80. iOS and OS X may fail to connect to ports other than 80 or 443. \n\nContinue using port {pParams.SamplePort}?";
				var res = System.Windows.MessageBox.Show(message, WizardForm.FormHeader, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.None);
				if (res == System.Windows.MessageBoxResult.No)
					return false;
			}

			pParams.ServiceName = tbServiceName.Text.Trim();

			// The account is stored as the enum name text, e.g. "LocalSystem".
			pParams.ServiceAccount = cmbServiceAccount.SelectedItem.ToString();
			
			return true;
		}
		#endregion

		private void cmbServiceAccount_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The note is shown for every account other than LocalSystem.
			lblNote2.Visibility = (!cmbServiceAccount.SelectedItem.ToString().Equals(ServiceAccount.LocalSystem.ToString())) ? Visibility.Visible : Visibility.Collapsed;
		}
	}
}
