using GalsaZa.WebDav.Server.SampleGenerator;
using System;
using System.Windows;

namespace GalsaZa.WebDAV.Server.Wizard.Forms
{
    /// <summary>
    /// A wizard step that allows to change DeltaV options.
    /// </summary>
    public partial class DeltaVOptionsControlWpf : XstepWpf
    {

        /// <summary>
        /// Initializes a step.
        /// </summary>
        public DeltaVOptionsControlWpf(ProcessingParams processingParams, Uri helpUrl) : base(helpUrl)
        {
            InitializeComponent();
            pParams = processingParams;
        }

        void rbAllowAutoVersioning_CheckedChanged(object sender, EventArgs e)
        {
            if (this.IsLoaded) //needed to prevent error on jumping between pages
            {
                // The label and the mode panel are enabled only while auto-versioning is selected.
                lblAutoVerMode.IsEnabled = panelAutoVerMode.IsEnabled = rbAllowAutoVersioning.IsChecked.Value;
            }
        }

        /// <summary>
        /// Read processing parameters value from step controls and put it to the processingParams object.
        /// </summary>
        public override bool SetSettings()
        {
            try
            {
                pParams.AutoPutUnderVersionControl = rbAutoPutVerControl.IsChecked.Value;
                // If no auto-versioning mode is checked, AutoVersionMode keeps its previous value.
                if (rbExplicitCheckOut.IsChecked.Value)
                    pParams.AutoVersionMode = AutoVersionMode.NoAutoVersioning;
                else if (rbCheckOutUpdateCheckin.IsChecked.Value)
                    pParams.AutoVersionMode = AutoVersionMode.CheckOutCheckIn;
                else if (rbCheckOutUpdateCheckinIfNotLocked.IsChecked.Value)
                    pParams.AutoVersionMode = AutoVersionMode.CheckOutUnlockedCheckIn;
                else if (rbCheckOutUpdate.IsChecked.Value)
                    pParams.AutoVersionMode = AutoVersionMode.CheckOut;
                else if (rbCheckOutIfLocked.IsChecked.Value)
                    pParams.AutoVersionMode = AutoVersionMode.LockedCheckOut;

                pParams.EnableVersionControlOnInitialFiles = cbEnableVersionControlOnInitialFiles.IsChecked.Value;
            }
            catch(Exception exceptionVariable)
            {
                MessageBox.Show(exceptionVariable.ToString());
            }
            // This always returns true, even after an exception, so this step never blocks moving
            // on.
            return true;
        }

        /// <summary>
        /// Is executed when user goes to the step. Enables or desables options depending on other options.
        /// </summary>
        public override void Entering()
        {
            if (!pParams.PopulateWithSampleData) //for existing project cbEnableVersionControlOnInitialFiles will be disabled and checked false. #53268
            {
                cbEnableVersionControlOnInitialFiles.IsChecked = false;
            }
            // The initial-files option can be changed only when sample data is generated.
            // Otherwise it is forced off.
            cbEnableVersionControlOnInitialFiles.IsEnabled = pParams.PopulateWithSampleData;

            // Check-out-if-locked is offered only when Class2 is set.
            rbCheckOutIfLocked.IsEnabled = pParams.Class2;
        }

    }
}
