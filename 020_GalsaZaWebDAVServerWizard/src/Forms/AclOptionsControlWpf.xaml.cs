/*
 * Collects the anonymous-access settings for a WebDAV server wizard page: whether anonymous access
 * is allowed, which account serves it (an existing one picked from a directory dialog, or a newly
 * generated unique name), its password, and the target domain or local machine. Static background
 * threads fill the shared DataSingleton with the domain DNS names, found over LDAP, and with the
 * local machine's user names, found over WMI. The load handler and GenerateUserList poll the
 * singleton's ready flags before using those lists. Choosing an entry in the domain box caches
 * that entry's user names in a static dictionary and derives an unused account name from them.
 * SetSettings then copies the choices into the ProcessingParams given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace GalsaZa.WebDAV.Server.Wizard.Forms
{
	/// <summary>
	/// Interaction logic for AclOptionsControlWpf.xaml
	/// </summary>
	public partial class AclOptionsControlWpf : XstepWpf
    {
        #region Static Variables

        /// <summary>
        /// Base name for a generated account; GenerateUniqueUserName appends 1, 2, and so on while
        /// the name is already taken.
        /// </summary>
        const string defaultUserName = "WebDAV_anonymous";

        #endregion

        public AclOptionsControlWpf(GalsaZa.WebDav.Server.SampleGenerator.ProcessingParams processingParams, Uri helpUrl)
            :base(helpUrl)
        {
            InitializeComponent();
            // Kept so SetSettings can write the page's choices back into the shared parameters.
            pParams = processingParams;
        }

        #region Implementation

        #region Methods
        private void AclOptionsControl_Load(object sender, RoutedEventArgs e)
        {
            // Fills the box only on the first load, so showing the page again does not add
            // duplicate entries.
            if (cmbDomains.Items.Count == 0)
            {
                // Blocks the UI thread, checking every 200 ms, until the singleton reports that
                // the domain list is ready.
                while (!DataSingleton.Instance.DomainListFormed) { System.Threading.Thread.Sleep(200); }

                foreach (string d in DataSingleton.Instance.DomainList)
                    cmbDomains.Items.Add(d);

                // The machine name always goes last, and its index is remembered so other handlers
                // can tell a local selection from a domain one; with two domains found it gets
                // index 2.
                localMachineInd = cmbDomains.Items.Add(Environment.MachineName);
                // Picks the first domain, or the machine itself when no domain was found.
                cmbDomains.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Runs the domain lookup on a background thread so it neither blocks the UI nor keeps the
        /// process alive on exit.
        /// </summary>
        internal static void RunThreadToGetDomains()
        {
            System.Threading.Thread t = new System.Threading.Thread(new System.Threading.ThreadStart(ThreadJob));
            t.Priority = System.Threading.ThreadPriority.AboveNormal;
            t.IsBackground = true;
            t.Start();
        }

        static void ThreadJob()
        {
            DataSingleton.Instance.DomainList = FindAllDomains();
        }

        /// <summary>
        /// Same pattern as the domain lookup, but fills DataSingleton.LocalUsers with the names of
        /// this machine's local user accounts.
        /// </summary>
        internal static void RunThreadToGetLocalUsers()
        {
            System.Threading.Thread t = new System.Threading.Thread(new System.Threading.ThreadStart(Thread3Job));
            t.Priority = System.Threading.ThreadPriority.AboveNormal;
            t.IsBackground = true;
            t.Start();
        }

        static void Thread3Job()
        {
            DataSingleton.Instance.LocalUsers = GetLocalObjects(CubicOrange.Windows.Forms.ActiveDirectory.ObjectTypes.Users);
        }

        /// <summary>
        /// Reads configurationNamingContext from rootDSE, searches that partition for entries that
        /// carry a NETBIOSName, and collects each entry's dnsroot in upper case. A COMException
        /// stops the search and returns whatever was gathered before it, which may be an empty
        /// list.
        /// </summary>
        static List<string> FindAllDomains()
        {
            List<string> AllDomains = new List<string>(1);
            try
            {
                System.DirectoryServices.DirectoryEntry deRootDSE = new System.DirectoryServices.DirectoryEntry("LDAP://rootDSE");
                string ConfigurationPath = deRootDSE.Properties["configurationNamingContext"].Value.ToString();

                System.DirectoryServices.DirectoryEntry deCrossRef = new System.DirectoryServices.DirectoryEntry(
                    "LDAP://" + ConfigurationPath);

                System.DirectoryServices.DirectorySearcher dsSearcher = new System.DirectoryServices.DirectorySearcher(
                    deCrossRef);
                dsSearcher.Filter = "(NETBIOSName=*)";
                dsSearcher.PropertiesToLoad.Add("dnsroot");
                dsSearcher.PropertiesToLoad.Add("ncname");

                System.DirectoryServices.SearchResultCollection results = dsSearcher.FindAll();
                foreach (System.DirectoryServices.SearchResult s_res in results)
                {
                    string dns = s_res.Properties["dnsroot"][0].ToString();
                    AllDomains.Add(dns.ToUpper());
                }
            }
            catch (System.Runtime.InteropServices.COMException) { }

            return AllDomains;
        }

        public List<string> GetAllObjects(string domain, CubicOrange.Windows.Forms.ActiveDirectory.ObjectTypes type)
        {
            string strDomain = "LDAP://" + domain;
            System.DirectoryServices.SearchResultCollection results;
            using (System.DirectoryServices.DirectoryEntry entry = new System.DirectoryServices.DirectoryEntry(strDomain))
            {
                System.DirectoryServices.DirectorySearcher searcher = new System.DirectoryServices.DirectorySearcher(entry);
                searcher.Filter = "(objectClass=" + ((type == CubicOrange.Windows.Forms.ActiveDirectory.ObjectTypes.Groups) ? "Group" : "user") + ")";
                results = searcher.FindAll();
            }

            List<string> UsersOrGroups = new List<string>(results.Count);
            foreach (System.DirectoryServices.SearchResult result in results)
                UsersOrGroups.Add(result.Properties["name"][0].ToString());

            return UsersOrGroups;
        }

        /// <summary>
        /// Always reports success. Turning anonymous access off clears both the login and the
        /// password.
        /// </summary>
        public override bool SetSettings()
        {
            if (ckBoxAllowAnonymousAccess.IsChecked.Value)
            {
                // A chosen account is stored exactly as typed (a browsed one already carries its
                // "DOMAIN\" prefix); otherwise the generated new account name is stored.
                pParams.AnonymousUserLogin = rbUseFollowingAccount.IsChecked.Value ? tbAccountName.Text : generatedAccountName;
                pParams.AnonymousUserPassword = tbPassword.Text;
            }
            else
            {
                pParams.AnonymousUserLogin = null;
                pParams.AnonymousUserPassword = null;
            }

            // The stored domain is the selected entry's text, which may be the local machine name
            // rather than a domain.
            pParams.Domain = cmbDomains.SelectedItem != null ? cmbDomains.SelectedItem.ToString() : null;

            return true;
        }

        #endregion

        #region Events

        #region Set form
        /// <summary>
        /// Does nothing until the page is loaded. It enables or disables all account controls
        /// together, and on re-enabling it reapplies the radio-button rule so that the account
        /// fields stay disabled when the new-account option is chosen.
        /// </summary>
        private void ckBoxAllowAnonymousAccess_CheckedChanged(object sender, EventArgs e)
        {
            if (this.IsLoaded)
            {
                panelAccounts.IsEnabled = tbAccountName.IsEnabled = tbPassword.IsEnabled = tbConfirmPassword.IsEnabled =
                    btnBrowseAccounts.IsEnabled = ckBoxGrantRead.IsEnabled = ckBoxGrantWrite.IsEnabled = lblAcName.IsEnabled = 
                    lblPswrd.IsEnabled = lblCnfrmPswrd.IsEnabled = ckBoxAllowAnonymousAccess.IsChecked.Value;
                if (ckBoxAllowAnonymousAccess.IsChecked.Value)
                    rbUseFollowingAccount_CheckedChanged(sender, e);
            }
        }
        #endregion

        #region Set account
        /// <summary>
        /// Looks a user up by name in the cached domain context and returns null if the lookup
        /// throws PrincipalOperationException.
        /// </summary>
        static System.DirectoryServices.AccountManagement.UserPrincipal FindUser(string name)
        {
            try
            {
                return System.DirectoryServices.AccountManagement.UserPrincipal.FindByIdentity(GetPrincipalContext(), System.DirectoryServices.AccountManagement.IdentityType.Name, name);
            }
            catch (System.DirectoryServices.AccountManagement.PrincipalOperationException) { return null; }
        }

        /// <summary>
        /// Creates a domain PrincipalContext on first use and then reuses that one object for every
        /// later call and every instance.
        /// </summary>
        static System.DirectoryServices.AccountManagement.PrincipalContext GetPrincipalContext()
        {
            if (PrincipalContext == null)
                PrincipalContext = new System.DirectoryServices.AccountManagement.PrincipalContext(System.DirectoryServices.AccountManagement.ContextType.Domain);

            return PrincipalContext;
        }
        static System.DirectoryServices.AccountManagement.PrincipalContext PrincipalContext { get; set; }

        private void rbUseFollowingAccount_CheckedChanged(object sender, EventArgs e)
        {
            if (this.IsLoaded)
            {
                tbAccountName.IsEnabled = tbPassword.IsEnabled = tbConfirmPassword.IsEnabled = 
                    btnBrowseAccounts.IsEnabled = rbUseFollowingAccount.IsChecked.Value;
            }
        }

        /// <summary>
        /// Opens a single-selection user picker that starts in the local computer when the machine
        /// entry is selected and in the joined domain otherwise. On OK it writes "ENTRY\name", for
        /// example "MYPC\guest". Any exception is shown in a message box.
        /// </summary>
        private void btnBrowseAccounts_Click(object sender, EventArgs e)
        {
            try
            {
                CubicOrange.Windows.Forms.ActiveDirectory.DirectoryObjectPickerDialog picker = new CubicOrange.Windows.Forms.ActiveDirectory.DirectoryObjectPickerDialog();
                picker.AllowedObjectTypes = CubicOrange.Windows.Forms.ActiveDirectory.ObjectTypes.Users;
                picker.DefaultObjectTypes = CubicOrange.Windows.Forms.ActiveDirectory.ObjectTypes.Users;
                picker.AllowedLocations = CubicOrange.Windows.Forms.ActiveDirectory.Locations.All;
                picker.DefaultLocations = localMachineInd == cmbDomains.SelectedIndex ? CubicOrange.Windows.Forms.ActiveDirectory.Locations.LocalComputer : CubicOrange.Windows.Forms.ActiveDirectory.Locations.JoinedDomain;
                picker.MultiSelect = false;
                picker.TargetComputer = null;
                System.Windows.Forms.DialogResult res = picker.ShowDialog();
                if (res == System.Windows.Forms.DialogResult.OK)
                {
                    CubicOrange.Windows.Forms.ActiveDirectory.DirectoryObject obj = picker.SelectedObject;
                    if (obj == null)
                        return;
                    string mach = cmbDomains.Items[cmbDomains.SelectedIndex].ToString();
                    tbAccountName.Text = mach + "\\" + obj.Name;
                }
            }
            catch (Exception ex) { MessageBox.Show(ex.ToString()); }
        }
        #endregion

        #region Local Accounts
        /// <summary>
        /// Runs a WMI query on Win32_UserAccount, or on Win32_Group for the Groups type, filtered
        /// by Domain equal to this machine's name, so domain accounts are excluded. An error is
        /// shown in a message box and the names read so far are returned.
        /// </summary>
        static List<string> GetLocalObjects(CubicOrange.Windows.Forms.ActiveDirectory.ObjectTypes type)
        {
            List<string> Users = new List<string>();
            try
            {
                SelectQuery Query = new SelectQuery("Win32_" + ((type == CubicOrange.Windows.Forms.ActiveDirectory.ObjectTypes.Groups) ? "Group" : "UserAccount"),
                                                    "Domain='" + Environment.MachineName + "'");
                ManagementObjectSearcher ManagementObjectSearcher = new ManagementObjectSearcher(Query);
                foreach (ManagementObject ManagementObject in ManagementObjectSearcher.Get())
                    Users.Add(ManagementObject["Name"].ToString());
            }
            catch (Exception e) { MessageBox.Show(e.ToString()); }

            return Users;
        }
        #endregion

        /// <summary>
        /// Maps each domain-box entry to its user names. It is static, so it is shared by every
        /// instance, and each key is filled at most once.
        /// </summary>
        private static readonly Dictionary<string, List<string>> domainsUsers = new Dictionary<string, List<string>>();
        /// <summary>
        /// Index of the local machine entry in the domain box, set when the box is first filled.
        /// </summary>
        int localMachineInd;
        /// <summary>
        /// Full "ENTRY\name" of the account to create, used by SetSettings when the
        /// existing-account option is not chosen.
        /// </summary>
        string generatedAccountName;

        const string rbCreateNewWindowsAccountText = "Create new Windows account for anonymous access: <USERNAME>";
        /// <summary>
        /// Queries the selected entry only when it is not yet cached: a domain is searched over
        /// LDAP, while the machine entry waits for the background local-user list. The machine list
        /// is stored under Environment.MachineName, which matches the entry text added at load.
        /// </summary>
        private void GenerateUserList(string selected)
        {
            try
            {
                if (!domainsUsers.ContainsKey(selected))
                    if (localMachineInd != cmbDomains.SelectedIndex)
                    {
                        List<string> users = GetAllObjects(selected, CubicOrange.Windows.Forms.ActiveDirectory.ObjectTypes.Users);
                        domainsUsers.Add(selected, users);
                    }
                    else
                    {
                        while (!DataSingleton.Instance.UserListFormed) { System.Threading.Thread.Sleep(200); }
                        domainsUsers.Add(Environment.MachineName, DataSingleton.Instance.LocalUsers);
                    }
            }
            catch (Exception ex) { MessageBox.Show(ex.ToString()); }
        }

        private void GenerateUniqueUserName(string selected)
        {
            // Example: if WebDAV_anonymous and WebDAV_anonymous1 both exist, the loop ends with
            // WebDAV_anonymous2. With no cached list the base name is used unchanged.
            string tmp = defaultUserName;
            int i = 1;
            List<string> users;
            domainsUsers.TryGetValue(selected, out users);
            while (users != null && users.Contains(tmp))
            {
                tmp = defaultUserName + (i++).ToString();
            }
            generatedAccountName = selected + "\\" + tmp;
            // Shows the generated name in the radio button's caption by filling the <USERNAME>
            // placeholder.
            rbCreateNewWindowsAccount.Content = rbCreateNewWindowsAccountText.Replace("<USERNAME>", generatedAccountName);
        }

        private void cmbDomains_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The user list must be cached before the unique name is derived, because
            // GenerateUniqueUserName reads only the cache.
            string selected = cmbDomains.Items[cmbDomains.SelectedIndex].ToString();
            GenerateUserList(selected);
            GenerateUniqueUserName(selected);
        }
        #endregion

		#endregion
	}
}
