/*
 * A wizard step that lets the user pick where generated CalDAV/CardDAV code keeps calendars and
 * address books: a SQL database (selected initially), the file system, or blank interfaces.
 * SetSettings writes the choice into the shared ProcessingParams and returns false to keep the
 * wizard on this step. Choosing file storage enables the path box and browse button, and the path
 * must then pass CanGoWithNtfs, which reports each problem both in the red label and through the
 * ErrorProvider icon. Editing the path hides that label again.
 */
using GalsaZa.WebDAV.Server.Wizard.Helpers;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace GalsaZa.WebDAV.Server.Wizard.Forms
{
    public class CalDavCardDavStorageTypeControl : Xstep
    {
        /// <summary>
        /// The FolderBrowserDialog to browse for files storage location.
        /// </summary>
        private System.Windows.Forms.FolderBrowserDialog fldrBrwsDialog;

        /// <summary>
        /// Project folder.
        /// </summary>
        private string projectPath;
        protected System.Windows.Forms.RadioButton rbStoreInNtfs;
        protected System.Windows.Forms.RadioButton rbStoreInDataBase;
        protected System.Windows.Forms.RadioButton rbLeaveBlank;
        protected System.Windows.Forms.Label lblFileStorage;
        protected System.Windows.Forms.TextBox tbFileStorageLocation;
        protected System.Windows.Forms.Button btnBrowse;
        protected System.Windows.Forms.CheckBox cbPopulateWithSampleData;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private System.Windows.Forms.Label lblPathError;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// InitializeComponent runs first so the controls exist; projectPath is kept for the
        /// default storage folder and as the browse dialog's fallback.
        /// </summary>
        public CalDavCardDavStorageTypeControl(GalsaZa.WebDav.Server.SampleGenerator.ProcessingParams processingParams, string projectPath, Uri helpUrl)
            :base(helpUrl)
        {
            InitializeComponent();
            this.pParams = processingParams;
            this.projectPath = projectPath;

            fldrBrwsDialog = new FolderBrowserDialog();
        }

        /// <summary>
        /// A non-empty project path gives the default storage folder, e.g. C:\Proj becomes
        /// C:\Proj\App_Data\WebDAV\Storage; otherwise the box keeps its text.
        /// </summary>
        private void CalDavCardDavStorageTypeControl_Load(object sender, System.EventArgs e)
        {
            if (!string.IsNullOrEmpty(projectPath))
            {
                tbFileStorageLocation.Text = Path.Combine(projectPath, "App_Data\\WebDAV\\Storage");
            }
        }

        private void btnBrowse_Click(object sender, System.EventArgs e)
        {
            // Opens at the typed folder when it exists, else at the project folder; Cancel leaves
            // the text unchanged.
            fldrBrwsDialog.SelectedPath = Directory.Exists(tbFileStorageLocation.Text) ? tbFileStorageLocation.Text : projectPath;
            if (fldrBrwsDialog.ShowDialog(this) == DialogResult.OK)
                tbFileStorageLocation.Text = fldrBrwsDialog.SelectedPath;
        }

        public override bool SetSettings()
        {
            errorProvider.Clear();
            // The path is stored before any validation and whatever storage is chosen, so it is
            // already in pParams even when this returns false.
            pParams.RepositoryPath = tbFileStorageLocation.Text;

            // If no radio button is checked, Storage keeps its previous value.
            if (rbStoreInNtfs.Checked)
            {
                if (!CanGoWithNtfs())
                    return false;

                pParams.Storage = GalsaZa.WebDav.Server.SampleGenerator.StorageType.Ntfs;
            }
            else if (rbStoreInDataBase.Checked)
                pParams.Storage = GalsaZa.WebDav.Server.SampleGenerator.StorageType.Db;
            else if (rbLeaveBlank.Checked)
                pParams.Storage = GalsaZa.WebDav.Server.SampleGenerator.StorageType.Blank;

            // Without a detected SQL Express instance the Db choice stands, but GenerateStorage is
            // turned off so the database is set up by hand.
            if (pParams.Storage == GalsaZa.WebDav.Server.SampleGenerator.StorageType.Db && !checkSqlExpressInstalled())
            {
                MessageBox.Show("The wizard could not detect SQL Express instance installed.\nYou will need to run DB.sql manually and specify connection string in configuration file");
                pParams.GenerateStorage = false;
            }
            else
            {
                pParams.GenerateStorage = true;
            }

            pParams.PopulateWithSampleData = cbPopulateWithSampleData.Checked;

            return true;
        }

        private bool checkSqlExpressInstalled()
        {
            this.Cursor = Cursors.WaitCursor;

            bool sqlExpressInstalled = ChecksHelper.checkSqlExpressInstalled(pParams);

            this.Cursor = Cursors.Default;

            return sqlExpressInstalled;
        }

        private void rbLeaveBlank_CheckedChanged(object sender, System.EventArgs e)
        {
            // Wired to all three radio buttons: the path label, box and browse button are enabled
            // only while file-system storage is selected.
            tbFileStorageLocation.Enabled = lblFileStorage.Enabled = btnBrowse.Enabled = rbStoreInNtfs.Checked;
        }

        /// <summary>
        /// Returns 'true' if specified path exists on NTFS drive.
        /// </summary>
        /// <param name="path">Path to check</param>
        /// <returns>Returns 'true' if specified path exists on NTFS drive</returns>
        private bool IsNtfsDiskType(string path)
        {
            // An ArgumentException from the root or drive lookup counts as not NTFS; other
            // exceptions such as DriveNotFoundException reach the caller.
            try
            {
                DriveInfo di = new DriveInfo(Directory.GetDirectoryRoot(path));
                return di.DriveFormat.Equals("NTFS");
            }
            catch(ArgumentException)
            {
                return false;
            }
        }

        private void tbFileStorageLocation_TextChanged(object sender, EventArgs e)
        {
            if (lblPathError.Visible)
                lblPathError.Visible = false;
        }

        private bool CanGoWithNtfs()
        {
            // Each failing check puts the same text on the red label and the ErrorProvider and
            // returns false; the label is shown up front and hidden only when every check passes.
            string filesPath = tbFileStorageLocation.Text.Trim();

            lblPathError.Visible = true;
            lblPathError.Text = string.Empty;
            errorProvider.SetIconAlignment(tbFileStorageLocation, ErrorIconAlignment.MiddleLeft);

            if (string.IsNullOrEmpty(filesPath) || filesPath.Length < 2)
            {
                lblPathError.Text = RS.SpecifyFolder;
                errorProvider.SetError(tbFileStorageLocation, RS.SpecifyFolder);
                return false;
            }

            // Backslash is dropped from the invalid set so separators pass, and the search starts
            // at index 2 to skip a drive colon: C:\Data passes, C:\Da*ta fails at index 5.
            char[] invalidPathChars = System.IO.Path.GetInvalidFileNameChars().Except(new char[] { '\\' }).ToArray();
            if (filesPath.IndexOfAny(invalidPathChars, 2) > 0)
            {
                // Only characters with codes above 40 are listed, which keeps control characters
                // out of the message.
                IEnumerable<char> invalidChars = invalidPathChars.Where((cha) => cha > (char)40);
                string msg = string.Format(RS.ErrorPathInvalidChars, string.Join(" ", invalidChars));
                lblPathError.Text = msg;
                errorProvider.SetError(tbFileStorageLocation, msg);
                return false;
            }

            if (!System.IO.Path.IsPathRooted(filesPath))
            {
                lblPathError.Text = RS.ErrorPathRelative;
                errorProvider.SetError(tbFileStorageLocation, RS.ErrorPathRelative);
                return false;
            }
            else
            {
                // Sample data going into an existing non-empty folder needs confirmation; No is
                // the default button and stops here.
                if (cbPopulateWithSampleData.Checked && Directory.Exists(filesPath) && Directory.GetFileSystemEntries(filesPath).Length > 0)
                {
                    DialogResult res = MessageBox.Show(RS.WarningFileStorageLocationNotEmpty,
                        this.FindForm().Text, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);

                    if (res == DialogResult.No)
                        return false;
                }

                // DriveNotFoundException derives from IOException, so it must be caught first to
                // get its own message.
                try
                {
                    if (!IsNtfsDiskType(filesPath))
                    {
                        lblPathError.Text = RS.NtfsRequired;
                        errorProvider.SetError(tbFileStorageLocation, RS.NtfsRequired);
                        return false;
                    }
                }
                catch (DriveNotFoundException)
                {
                    errorProvider.SetError(tbFileStorageLocation, RS.CanNotFindPath);
                    lblPathError.Text = RS.CanNotFindPath;
                    return false;
                }
                catch (IOException exc)
                {
                    errorProvider.SetError(this.tbFileStorageLocation, exc.Message);
                    lblPathError.Text = exc.Message;
                    return false;
                }

                lblPathError.Visible = false;
                return true;
            }
        }

        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            this.components = new System.ComponentModel.Container();
            this.rbStoreInNtfs = new System.Windows.Forms.RadioButton();
            this.rbStoreInDataBase = new System.Windows.Forms.RadioButton();
            this.rbLeaveBlank = new System.Windows.Forms.RadioButton();
            this.lblFileStorage = new System.Windows.Forms.Label();
            this.tbFileStorageLocation = new System.Windows.Forms.TextBox();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.cbPopulateWithSampleData = new System.Windows.Forms.CheckBox();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.lblPathError = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // rbStoreInNtfs
            // 
            this.rbStoreInNtfs.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rbStoreInNtfs.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rbStoreInNtfs.Location = new System.Drawing.Point(18, 73);
            this.rbStoreInNtfs.Name = "rbStoreInNtfs";
            this.rbStoreInNtfs.Size = new System.Drawing.Size(447, 43);
            this.rbStoreInNtfs.TabIndex = 0;
            this.rbStoreInNtfs.Text = "Store calendars and address books in file system. The metadata will be stored wit" +
    "h each file in Extended Attributes (on Mac OS X & Linux) or in NTFS Alternate Da" +
    "ta Streams (on Windows). Specify folder in which CalDAV/CardDAV will manage file" +
    "s below.";
            this.rbStoreInNtfs.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rbStoreInNtfs.UseVisualStyleBackColor = true;
            this.rbStoreInNtfs.CheckedChanged += new System.EventHandler(this.rbLeaveBlank_CheckedChanged);
            // 
            // rbStoreInDataBase
            // 
            this.rbStoreInDataBase.AutoSize = true;
            this.rbStoreInDataBase.Checked = true;
            this.rbStoreInDataBase.Location = new System.Drawing.Point(18, 46);
            this.rbStoreInDataBase.Name = "rbStoreInDataBase";
            this.rbStoreInDataBase.Size = new System.Drawing.Size(323, 17);
            this.rbStoreInDataBase.TabIndex = 3;
            this.rbStoreInDataBase.TabStop = true;
            this.rbStoreInDataBase.Text = "Store calendars and address books in Microsoft SQL database.";
            this.rbStoreInDataBase.UseVisualStyleBackColor = true;
            this.rbStoreInDataBase.CheckedChanged += new System.EventHandler(this.rbLeaveBlank_CheckedChanged);
            // 
            // rbLeaveBlank
            // 
            this.rbLeaveBlank.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rbLeaveBlank.AutoSize = true;
            this.rbLeaveBlank.Location = new System.Drawing.Point(18, 20);
            this.rbLeaveBlank.Name = "rbLeaveBlank";
            this.rbLeaveBlank.Size = new System.Drawing.Size(209, 17);
            this.rbLeaveBlank.TabIndex = 4;
            this.rbLeaveBlank.Text = "Leave interfaces implementation blank.";
            this.rbLeaveBlank.UseVisualStyleBackColor = true;
            this.rbLeaveBlank.CheckedChanged += new System.EventHandler(this.rbLeaveBlank_CheckedChanged);
            // 
            // lblFileStorage
            // 
            this.lblFileStorage.AutoSize = true;
            this.lblFileStorage.Location = new System.Drawing.Point(53, 129);
            this.lblFileStorage.Name = "lblFileStorage";
            this.lblFileStorage.Size = new System.Drawing.Size(109, 13);
            this.lblFileStorage.TabIndex = 3;
            this.lblFileStorage.Text = "Files storage location:";
            // 
            // tbFileStorageLocation
            // 
            this.tbFileStorageLocation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbFileStorageLocation.Enabled = false;
            this.tbFileStorageLocation.Location = new System.Drawing.Point(56, 145);
            this.tbFileStorageLocation.Name = "tbFileStorageLocation";
            this.tbFileStorageLocation.Size = new System.Drawing.Size(338, 20);
            this.tbFileStorageLocation.TabIndex = 1;
            this.tbFileStorageLocation.TextChanged += new System.EventHandler(this.tbFileStorageLocation_TextChanged);
            // 
            // btnBrowse
            // 
            this.btnBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowse.Enabled = false;
            this.btnBrowse.Location = new System.Drawing.Point(400, 143);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(75, 23);
            this.btnBrowse.TabIndex = 2;
            this.btnBrowse.Text = "Browse...";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // cbPopulateWithSampleData
            // 
            this.cbPopulateWithSampleData.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbPopulateWithSampleData.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbPopulateWithSampleData.Enabled = false;
            this.cbPopulateWithSampleData.Location = new System.Drawing.Point(18, 198);
            this.cbPopulateWithSampleData.Name = "cbPopulateWithSampleData";
            this.cbPopulateWithSampleData.Size = new System.Drawing.Size(466, 30);
            this.cbPopulateWithSampleData.TabIndex = 5;
            this.cbPopulateWithSampleData.Text = "Populate storage with sample data. This Wizard will create several folders and fi" +
    "les in your storage.";
            this.cbPopulateWithSampleData.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbPopulateWithSampleData.UseVisualStyleBackColor = true;
            this.cbPopulateWithSampleData.Visible = false;
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // lblPathError
            // 
            this.lblPathError.ForeColor = System.Drawing.Color.Red;
            this.lblPathError.Location = new System.Drawing.Point(53, 168);
            this.lblPathError.Name = "lblPathError";
            this.lblPathError.Size = new System.Drawing.Size(422, 30);
            this.lblPathError.TabIndex = 6;
            this.lblPathError.Text = "This option requires NTFS file system or Extended Attributes support.";
            this.lblPathError.Visible = false;
            // 
            // CalDavCardDavStorageTypeControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblPathError);
            this.Controls.Add(this.cbPopulateWithSampleData);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.tbFileStorageLocation);
            this.Controls.Add(this.lblFileStorage);
            this.Controls.Add(this.rbLeaveBlank);
            this.Controls.Add(this.rbStoreInDataBase);
            this.Controls.Add(this.rbStoreInNtfs);
            this.Name = "CalDavCardDavStorageTypeControl";
            this.Size = new System.Drawing.Size(496, 333);
            this.Load += new System.EventHandler(this.CalDavCardDavStorageTypeControl_Load);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
