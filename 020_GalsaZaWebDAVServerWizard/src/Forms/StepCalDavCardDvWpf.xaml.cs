/*
 * Records whether CalDAV, CardDAV or both are selected into the shared processing parameters, and
 * reports failure unless at least one is chosen. SetSettings copies both checkbox states and then
 * shows a warning label if both are cleared; the change handler hides that label again.
 */
using GalsaZa.WebDav.Server.SampleGenerator;
using System;
using System.Windows;
using System.Windows.Controls;

namespace GalsaZa.WebDAV.Server.Wizard.Forms
{
    /// <summary>
    /// Interaction logic for StepCalDavCardDavWpf.xaml
    /// </summary>
    public partial class StepCalDavCardDavWpf : XstepWpf
    {
        public StepCalDavCardDavWpf(ProcessingParams processingParams, Uri helpUrl)
            : base(helpUrl)
        {
            InitializeComponent();
            pParams = processingParams;
        }

        public override bool SetSettings()
        {
            try
            {
                // Both flags are stored before validation, so pParams changes even when false is
                // returned; a null IsChecked makes Value throw, which the catch reports.
                pParams.CalDav = cbxCalDav.IsChecked.Value;
                pParams.CardDav = cbxCardDav.IsChecked.Value;

                var result = cbxCalDav.IsChecked.Value || cbxCardDav.IsChecked.Value;
                if (!result)
                    lblChooseAtLeastOne.Visibility = Visibility.Visible;
                else
                    return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
            // Reached when neither box is checked or an exception occurred.
            return false;
        }

        private void cbxCalDav_CheckedChanged(object sender, EventArgs e)
        {
            // Changes raised before the control has loaded leave the label as it is.
            if (IsLoaded)
                lblChooseAtLeastOne.Visibility = Visibility.Collapsed;
        }

    }
}
