/*
 * Wizard step that collects anonymous-access settings: whether anonymous access is allowed, which
 * Windows account serves as the anonymous user (a generated name or an account picked in a
 * directory dialog), and the domain. Static methods start background threads that store domain
 * names and local user names in DataSingleton, and the Load handler and GenerateUserList poll its
 * flags until those lists are ready. Choosing a domain caches that domain's user names in a static
 * dictionary, then derives an account name absent from that list. SetSettings copies the choices
 * into the ProcessingParams given to the constructor.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Management;
using System.Collections.Generic;
using System.DirectoryServices;
using CubicOrange.Windows.Forms.ActiveDirectory;
using GalsaZa.WebDav.Server.SampleGenerator;
using MessageBox = System.Windows.Forms.MessageBox;
using DirectoryServicesAccountManagement = System.DirectoryServices.AccountManagement;

namespace GalsaZa.WebDAV.Server.Wizard.Forms {
	public partial class AclOptionsControl : Xstep
	{
		private const string defaultUserName = "WebDAV_anonymous";
		/// <summary>
		/// Static cache of user names per domain-list entry, shared by all instances, so each
		/// domain is queried at most once per process.
		/// </summary>
		private static readonly Dictionary<string, List<string>> domainsUsers = new Dictionary<string, List<string>>();
		/// <summary>
		/// Template whose &lt;USERNAME&gt; placeholder GenerateUniqueUserName replaces with the
		/// generated account name.
		/// </summary>
		private string rbCreateNewWindowsAccountText = "Create new Windows account for anonymous access: <USERNAME>";
		/// <summary>
		/// Index of the local machine entry, which Load appends after all domains; comparing it
		/// with SelectedIndex tells a local choice from a domain choice.
		/// </summary>
		private int localMachineInd;
		private string generatedAccountName;

		public AclOptionsControl( ProcessingParams processingParams, Uri helpUrl )
			: base( helpUrl ) {
			InitializeComponent();

			pParams = processingParams;
		}

		private void AclOptionsControl_Load( object sender, EventArgs e ) {
			// The combo box is filled only while it is empty, so a repeated Load does not add
			// duplicate entries.
			if ( cmbDomains.Items.Count == 0 ) {
				// Blocks the UI thread, polling every 200 ms, until DataSingleton reports the
				// domain list formed.
				while ( !DataSingleton.Instance.DomainListFormed ) {
					Thread.Sleep( 200 );
				}

				// fill combobox
				foreach ( string domain in DataSingleton.Instance.DomainList ) {
					cmbDomains.Items.Add( domain );
				}

				// With two domains found, the machine name lands at index 2; with none, it is
				// index 0.
				localMachineInd = cmbDomains.Items.Add( Environment.MachineName );

				// Setting the index raises cmbDomains_SelectedIndexChanged, which builds the user
				// list and the generated account name for the first entry.
				cmbDomains.SelectedIndex = 0;
			}

		}

		#region Threads & Other shared methods

		/// <summary>
		/// Start new thread to get all domains names in network
		/// </summary>
		internal static void RunThreadToGetDomains() {
			Thread thread = new Thread( ThreadJob );
			thread.Priority = ThreadPriority.AboveNormal;
			// A background thread does not keep the process alive if the wizard closes first.
			thread.IsBackground = true;
			thread.Start();
		}

		static void ThreadJob() {
			DataSingleton.Instance.DomainList = FindAllDomains();
		}

		/// <summary>
		/// Start new thread to get all local user names
		/// </summary>
		internal static void RunThreadToGetLocalUsers() {
			Thread thread = new Thread( Thread3Job );
			thread.Priority = ThreadPriority.AboveNormal;
			thread.IsBackground = true;
			thread.Start();
		}

		private static void Thread3Job() {
			DataSingleton.Instance.LocalUsers = GetLocalObjects( ObjectTypes.Users );
		}

		private static List<string> FindAllDomains() {
			List<string> list = new List<string>( 1 );
			try {
				// rootDSE supplies the configuration naming context; objects under it with a
				// NETBIOSName attribute describe domains, and each dnsroot is stored in upper
				// case.
				DirectoryEntry de = new DirectoryEntry( "LDAP://rootDSE" );
				string configDnc = de.Properties["configurationNamingContext"].Value.ToString();
				DirectoryEntry deT = new DirectoryEntry( "LDAP://" + configDnc );
				DirectorySearcher dsCross = new DirectorySearcher( deT );
				dsCross.Filter = "(NETBIOSName=*)";
				dsCross.PropertiesToLoad.Add( "dnsroot" );
				dsCross.PropertiesToLoad.Add( "ncname" );
				SearchResultCollection res = dsCross.FindAll();
				foreach ( SearchResult s in res ) {
					string domainname = s.Properties["dnsroot"][0].ToString();
					list.Add( domainname.ToUpper() );
				}
			} catch ( System.Runtime.InteropServices.COMException ) {
			}

			return list;
		}

		public List<string> GetAllObjects( string domain, ObjectTypes type ) {
			string path = @"LDAP://" + domain;
			SearchResultCollection sr;
			using ( DirectoryEntry de = new DirectoryEntry( path ) ) {
				DirectorySearcher searcher = new DirectorySearcher( de );
				// Selects users unless Groups is requested; each result contributes its first
				// "name" value.
				searcher.Filter = "(objectClass=" + ( type == ObjectTypes.Groups ? "Group" : "user" ) + ")";
				sr = searcher.FindAll();
			}
			List<String> list = new List<string>( sr.Count );
			foreach ( SearchResult s in sr ) {
				list.Add( s.Properties["name"][0].ToString() );
			}
			return list;
		}

		#endregion


		public override bool SetSettings() {
			if ( ckBoxAllowAnonymousAccess.Checked ) {
				// With the existing-account radio checked the typed or browsed name is used,
				// otherwise the generated "domain\name"; the password comes from tbPassword in
				// both cases.
				pParams.AnonymousUserLogin = rbUseFollowingAccount.Checked ? tbAccountName.Text : generatedAccountName;
				pParams.AnonymousUserPassword = tbPassword.Text;
			} else {
				pParams.AnonymousUserLogin = null;
				pParams.AnonymousUserPassword = null;
			}

			// The domain is stored whether or not anonymous access is allowed; SetSettings always
			// reports success.
			pParams.Domain = cmbDomains.SelectedItem != null ? cmbDomains.SelectedItem.ToString() : null;
			return true;
		}

		private void ckBoxAllowAnonymousAccess_CheckedChanged( object sender, EventArgs e ) {
			// One chained assignment enables or disables every account control together with the
			// checkbox.
			panelAccounts.Enabled = lblAcName.Enabled = lblPswrd.Enabled
				= lblCnfrmPswrd.Enabled = ckBoxGrantRead.Enabled = ckBoxGrantWrite.Enabled = btnBrowseAccounts.Enabled
				= tbAccountName.Enabled = tbPassword.Enabled = tbConfirmPassword.Enabled = ckBoxAllowAnonymousAccess.Checked;
			// Re-applies the radio state after enabling, so the account fields stay disabled when
			// the generated account is chosen.
			if ( ckBoxAllowAnonymousAccess.Checked ) rbUseFollowingAccount_CheckedChanged( sender, e );
		}

		private static DirectoryServicesAccountManagement.UserPrincipal FindUser( string name ) {
			try {
				// Looks the user up by Name in the shared domain context; a
				// PrincipalOperationException yields null instead of propagating.
				return DirectoryServicesAccountManagement.UserPrincipal.FindByIdentity( GetPrincipalContext(), DirectoryServicesAccountManagement.IdentityType.Name, name );

			} catch ( DirectoryServicesAccountManagement.PrincipalOperationException ) {
				return null;
			}
		}

		static DirectoryServicesAccountManagement.PrincipalContext principalContext;
		static DirectoryServicesAccountManagement.PrincipalContext PrincipalContext {
			get { return principalContext; }
			set { principalContext = value; }
		}

		/// <summary>
		/// Lazily creates one domain PrincipalContext that every later call reuses.
		/// </summary>
		private static DirectoryServicesAccountManagement.PrincipalContext GetPrincipalContext() {
			if ( PrincipalContext == null )
				PrincipalContext = new DirectoryServicesAccountManagement.PrincipalContext( DirectoryServicesAccountManagement.ContextType.Domain);
			return PrincipalContext;
		}

		#region VistASP.net UI

		private void rbUseFollowingAccount_CheckedChanged( object sender, EventArgs e ) {
			// The name, password and browse controls are usable only when an existing account is
			// chosen.
			btnBrowseAccounts.Enabled = tbConfirmPassword.Enabled = tbPassword.Enabled
				= tbAccountName.Enabled = rbUseFollowingAccount.Checked;
		}

		private void btnBrowseAccounts_Click( object sender, EventArgs e ) {
			try {
				DirectoryObjectPickerDialog userChooser = new DirectoryObjectPickerDialog();
				userChooser.AllowedObjectTypes = ObjectTypes.Users;
				userChooser.DefaultObjectTypes = ObjectTypes.Users;
				userChooser.AllowedLocations = Locations.All;
				// Opens the picker on the local computer when the machine entry is selected,
				// otherwise on the joined domain.
				userChooser.DefaultLocations = localMachineInd == cmbDomains.SelectedIndex ? Locations.LocalComputer : Locations.JoinedDomain;

				// Execute the dialog and show it as a modal window
				userChooser.MultiSelect = false;
				userChooser.TargetComputer = null;
				DialogResult result = userChooser.ShowDialog( this );

				//User selects a user and Our DialogueBox returns Dialogbox.OK
				if ( result == DialogResult.OK ) {
					DirectoryObject directoryObject = userChooser.SelectedObject;

					if ( directoryObject == null ) {
						return;
					}

					string rtnDomain = cmbDomains.Items[cmbDomains.SelectedIndex].ToString();

					// The prefix comes from the combo box, not the picked object, giving for
					// example "CORP\alice".
					tbAccountName.Text = rtnDomain + "\\" + directoryObject.Name;
				}
			} catch ( Exception ex ) {
				MessageBox.Show( ex.ToString() );
			}
		}

		private static List<string> GetLocalObjects( ObjectTypes type ) {
			List<string> list = new List<string>();
			try {
				// Queries WMI Win32_Group or Win32_UserAccount restricted to accounts whose Domain
				// equals the machine name; on error the message is shown and the names gathered so
				// far are returned.
				string path = "Win32_" + ( type == ObjectTypes.Groups ? "Group" : "UserAccount" );
				SelectQuery query =
					new SelectQuery( path, "Domain='" + Environment.MachineName + "'" );
				ManagementObjectSearcher searcher =
					new ManagementObjectSearcher( query );
				foreach ( ManagementObject queryObj in searcher.Get() ) {
					list.Add( queryObj["Name"].ToString() );
				}
			} catch ( Exception ex ) {
				MessageBox.Show( ex.ToString() );
			}
			return list;
		}

		private void GenerateUserList( string selected ) {
			try {
				if ( !domainsUsers.ContainsKey( selected ) ) {
					// A domain entry is searched over LDAP; the local machine entry instead waits
					// for the list from RunThreadToGetLocalUsers.
					if ( localMachineInd != cmbDomains.SelectedIndex ) {
						List<string> domainUsers = GetAllObjects( selected, ObjectTypes.Users );

						domainsUsers.Add( selected, domainUsers );
					} else {
						while ( !DataSingleton.Instance.UserListFormed ) {
							Thread.Sleep( 200 );
						}

						// use users list
						domainsUsers.Add( Environment.MachineName, DataSingleton.Instance.LocalUsers );
					}
				}
			} catch ( Exception ex ) {
				MessageBox.Show( ex.ToString() );
			}
		}

		private void GenerateUniqueUserName( string selected ) {
			string userName = defaultUserName;
			int i = 1;
			// Without an entry for selected in domainsUsers no name is excluded. The first candidate has no suffix,
			// then 1, 2 and so on. If WebDAV_anonymous and WebDAV_anonymous1 exist, the result is
			// WebDAV_anonymous2.
			List<string> users;
			domainsUsers.TryGetValue( selected, out users );
			while ( users != null && users.Contains( userName ) ) {
				userName = defaultUserName + i++;
			}
			generatedAccountName = selected + "\\" + userName;
			// The radio button text shows the full "domain\name" that SetSettings will store.
			rbCreateNewWindowsAccount.Text = rbCreateNewWindowsAccountText.Replace( "<USERNAME>", generatedAccountName );
		}

		#endregion

		private void cmbDomains_SelectedIndexChanged( object sender, EventArgs e ) {
			string selected = cmbDomains.Items[cmbDomains.SelectedIndex].ToString();
			// The user list must be built before the unique name is chosen, or the name check
			// would exclude no one on the first visit to a domain.
			GenerateUserList( selected );
			GenerateUniqueUserName( selected );
		}
	}
}
