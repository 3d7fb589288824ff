/*
 * Collects where the generated WebDAV server keeps its files: a storage kind chosen by radio
 * buttons, a folder path for NTFS storage, and whether to add sample data. When the wizard calls
 * SetSettings, the choice is written into the shared ProcessingParams. Choosing NTFS first runs
 * the path checks in CanGoWithNtfs, which report through lblPathError and can keep the user on
 * this step. Choosing a database probes for a SQL instance and turns storage generation off when
 * none is found. Once the control loads, the folder box is preset under the project's App_Data
 * folder.
 */
using GalsaZa.WebDav.Server.SampleGenerator;
using GalsaZa.WebDAV.Server.Wizard.Helpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GalsaZa.WebDAV.Server.Wizard.Forms
{
    public partial class Step1ControlWpf : XstepWpf
    {
        /// <summary>
        /// Created once in the constructor, so every Browse click reuses the same WinForms folder
        /// dialog.
        /// </summary>
        private System.Windows.Forms.FolderBrowserDialog fldrBrwsDialog;
        private string projectPath;

        protected string notDetectSqlMessage = "The wizard could not detect MS SQL LocalDB or SQL Express instance installed.\nYou will need to run DB.sql manually and specify connection string in web.config";
        public Step1ControlWpf(ProcessingParams processingParams, string projectPath, Uri helpUrl)
            : base(helpUrl)
        {
            this.Loaded += (a, b) => { Step1Control_Load(); };
            InitializeComponent();
            pParams = processingParams;
            this.projectPath = projectPath;
            fldrBrwsDialog = new System.Windows.Forms.FolderBrowserDialog();
        }

        /// <summary>
        /// Runs on Loaded. With no project path, the folder box keeps its markup value; otherwise,
        /// for example, project C:\Site yields C:\Site\App_Data\WebDAV\Storage.
        /// </summary>
        private void Step1Control_Load()
        {
            if (!string.IsNullOrEmpty(projectPath))
            {
                tbFileStorageLocation.Text = Path.Combine(projectPath, "App_Data\\WebDAV\\Storage");
            }
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            // Opens the dialog at the typed folder when it exists, otherwise at the project
            // folder.
            fldrBrwsDialog.SelectedPath = Directory.Exists(tbFileStorageLocation.Text) ? tbFileStorageLocation.Text : projectPath;
            if (fldrBrwsDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                tbFileStorageLocation.Text = fldrBrwsDialog.SelectedPath;
        }


        public override bool SetSettings()
        {
            // The path is stored before validation, so it is written even when the NTFS checks
            // reject it and false is returned.
            pParams.RepositoryPath = tbFileStorageLocation.Text;
            if (rbStoreInNtfs.IsChecked.Value)
            {
                if (!CanGoWithNtfs())
                    return false;
                pParams.Storage = StorageType.Ntfs;
            }
            else if (rbStoreInDataBase.IsChecked.Value)
                pParams.Storage = StorageType.Db;
            else if (rbLeaveBlank.IsChecked.Value)
                pParams.Storage = StorageType.Blank;

            // Because of the short-circuit &&, the SQL probe runs only for database storage; NTFS
            // and Blank always get GenerateStorage true.
            if (pParams.Storage == StorageType.Db && !checkSqlExpressInstalled())
            {
                System.Windows.MessageBox.Show(notDetectSqlMessage);
                pParams.GenerateStorage = false;
            }
            else
            {
                pParams.GenerateStorage = true;
            }

            pParams.PopulateWithSampleData = cbPopulateWithSampleData.IsChecked.Value;
            return true;
        }

        private bool checkSqlExpressInstalled()
        {
            // Shows a wait cursor while the probe runs; setting null afterwards restores the
            // inherited cursor.
            Cursor = Cursors.Wait;
            bool installed = ChecksHelper.checkSqlExpressInstalled(pParams);
            Cursor = null;
            return installed;
        }

        protected virtual void rbLeaveBlank_CheckedChanged(object sender, EventArgs e)
        {
            // Changes are ignored until the control is loaded, so check states set from markup
            // during initialisation do not touch the other controls.
            if (this.IsLoaded)
            {
                if (rbLeaveBlank.IsChecked.Value)
                    cbPopulateWithSampleData.IsChecked = false;
                cbPopulateWithSampleData.IsEnabled = !rbLeaveBlank.IsChecked.Value;
                // The folder label, box and button stay usable only while NTFS storage is chosen.
                lblFileStorage.IsEnabled = tbFileStorageLocation.IsEnabled = btnBrowse.IsEnabled = rbStoreInNtfs.IsChecked.Value;
            }
        }

        private bool IsNtfsDiskType(string path)
        {
            try
            {
                // Checks the file system of the path's root, e.g. D:\Data\Dav gives D:\, so the
                // folder itself need not exist yet. An ArgumentException, from a root that
                // DriveInfo does not accept, counts as not NTFS; drive-not-found and I/O errors
                // propagate to CanGoWithNtfs.
                return new DriveInfo(Directory.GetDirectoryRoot(path)).DriveFormat.Equals("NTFS");
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        private void setError(string message)
        {
            lblPathError.Text = message;
            lblPathError.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first failure: length, invalid characters,
        /// rooted path, a confirmation for a non-empty folder when sample data is requested, then
        /// the NTFS test. Each failure shows its message and returns false, and only full success
        /// hides the error label.
        /// </summary>
        private bool CanGoWithNtfs()
        {
            string strPath = tbFileStorageLocation.Text.Trim();
            lblPathError.Visibility = Visibility.Visible;
            lblPathError.Text = string.Empty;
            // Anything shorter than two characters, e.g. "C", cannot hold a drive prefix and is
            // rejected.
            if (string.IsNullOrEmpty(strPath) || strPath.Length < 2)
            {
                setError(RS.SpecifyFolder);
                return false;
            }
            else
            {
                // Backslash stays allowed as a separator, and the search starts at index 2 so the
                // colon of a drive prefix such as C: is not flagged.
                char[] invalidChars = Path.GetInvalidFileNameChars().Except(new char[] { '\\' }).ToArray();
                if (strPath.IndexOfAny(invalidChars, 2) > 0)
                {
                    // Only characters above '(' are listed in the message, which leaves control
                    // characters out.
                    IEnumerable<char> fortmatted = invalidChars.Where<char>(cha => cha > '(');
                    string invalidCharsMessage = string.Format(RS.ErrorPathInvalidChars, string.Join(" ", fortmatted));
                    setError(invalidCharsMessage);
                    return false;
                }
                else if (!Path.IsPathRooted(strPath))
                {
                    setError(RS.ErrorPathRelative);
                    return false;
                }
                // Asks before using a folder that already has entries, since sample data would be
                // written into it; answering No keeps the user on this step.
                if (cbPopulateWithSampleData.IsChecked.Value && Directory.Exists(strPath) && Directory.GetFileSystemEntries(strPath).Length > 0)
                {
                    var result = MessageBox.Show(RS.WarningFileStorageLocationNotEmpty, string.Empty, MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
                    if (result == MessageBoxResult.No)
                        return false;

                }
                try
                {
                    if (!IsNtfsDiskType(strPath))
                    {
                        setError(RS.NtfsRequired);
                        return false;
                    }
                }
                catch (DriveNotFoundException)
                {
                    setError(RS.CanNotFindPath);
                    return false;
                }
                catch (IOException e)
                {
                    setError(e.Message);
                    return false;
                }
                lblPathError.Visibility = Visibility.Hidden;
                return true;
            }
        }
    }
}
