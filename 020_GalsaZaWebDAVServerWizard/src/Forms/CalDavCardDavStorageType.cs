/*
 * Sets up the first wizard step for CalDAV and CardDAV samples on top of a shared step-one
 * control. The constructor replaces the inherited texts, selects database storage by default, and
 * disables the file-storage inputs to match that choice. It also hides the sample-data option. The
 * overridden radio handler then enables or disables the file-storage inputs to follow the
 * file-system option.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using GalsaZa.WebDav.Server.SampleGenerator;


namespace GalsaZa.WebDAV.Server.Wizard.Forms
{
    /// <summary>
    /// Step one control for CalDAV and CardDAV samples.
    /// </summary>
    public class CalDavCardDavStorageTypeWpf : Step1ControlWpf
    {
        /// <summary>
        /// Runs after the base constructor, so the inherited controls already exist when they are
        /// changed here.
        /// </summary>
        public CalDavCardDavStorageTypeWpf(ProcessingParams processingParams, string projectPath, Uri helpUrl) : base(processingParams, projectPath, helpUrl)
        {
            this.notDetectSqlMessage = "The wizard could not detect SQL Express instance installed.\n" +
                "You will need to run DB.sql manually and specify connection string in configuration file";

            rbStoreInNtfs.Content =
                "Store calendars and address books in file system. The metadata will be stored with each file in Extended Attributes (on macOS & Linux) or in NTFS Alternate Data Streams (on Windows). Specify folder " +
                "in which CalDAV/CardDAV will manage files below.";

            this.rbStoreInDataBase.Content = "Store calendars and address books in Microsoft SQL database.";
            this.rbStoreInDataBase.IsTabStop = true;
            // The folder box and browse button start disabled because database storage is the
            // default chosen below.
            this.tbFileStorageLocation.IsEnabled = false;
            this.btnBrowse.IsEnabled = false;
            // The sample-data option is disabled, collapsed and unchecked, so it is neither shown
            // nor selected.
            this.cbPopulateWithSampleData.IsEnabled = false;
            this.cbPopulateWithSampleData.Visibility = Visibility.Collapsed;
            this.cbPopulateWithSampleData.IsChecked = false;
            rbStoreInNtfs.IsChecked = false;
            rbStoreInDataBase.IsChecked = true;
        }

        /// <summary>
        /// Update enable/disable state of controls.
        /// </summary>
        protected override void rbLeaveBlank_CheckedChanged(object sender, EventArgs e)
        {

            // Before the control is loaded, the states set in the constructor are left unchanged.
            if (IsLoaded)
            {
                // One chained assignment keeps the label, folder box and browse button in step.
                // For example, choosing file storage enables all three, and choosing the database
                // disables them again.
                lblFileStorage.IsEnabled = tbFileStorageLocation.IsEnabled = btnBrowse.IsEnabled = this.rbStoreInNtfs.IsChecked.Value;
            }
        }
    }
}
