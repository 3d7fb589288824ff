using System;
using System.IO;
using System.Windows.Forms;
using GalsaZa.WebDav.Server.SampleGenerator;

namespace GalsaZa.WebDAV.Server.Wizard.Forms
{
    /// <summary>
    /// Storage type step of the WebDAV wizard (WinForms twin of Step1ControlWpf). It is the
    /// CalDAV/CardDAV storage step with the WebDAV wording, file system storage and sample data
    /// chosen by default.
    /// </summary>
    public class Step1Control : CalDavCardDavStorageTypeControl
    {
        public Step1Control(ProcessingParams processingParams, string projectPath, Uri helpUrl)
            : base(processingParams, projectPath, helpUrl)
        {
            rbLeaveBlank.Text = "Leave storage implementation blank";
            rbStoreInDataBase.Text = "Store documents in MS SQL database";
            rbStoreInNtfs.Text = "Store documents in file system (NTFS)";
            lblFileStorage.Text = "File storage location:";
            cbPopulateWithSampleData.Text = "Populate storage with sample data";
            cbPopulateWithSampleData.Visible = cbPopulateWithSampleData.Enabled = cbPopulateWithSampleData.Checked = true;
            rbStoreInNtfs.Checked = true;
            // Leaving the storage blank leaves nothing to populate.
            rbLeaveBlank.CheckedChanged += (s, e) =>
            {
                if (rbLeaveBlank.Checked)
                    cbPopulateWithSampleData.Checked = false;
                cbPopulateWithSampleData.Enabled = !rbLeaveBlank.Checked;
            };
        }
    }
}
