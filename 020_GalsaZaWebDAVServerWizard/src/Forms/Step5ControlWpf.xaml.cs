using System;
using System.Windows;
using System.Windows.Controls;
using GalsaZa.WebDav.Server.SampleGenerator;

namespace GalsaZa.WebDAV.Server.Wizard.Forms
{
	/// <summary>
	/// Control wpf control for Step 4 of the Wizard
	/// </summary>
	public partial class Step5ControlWpf : XstepWpf
	{
		/// <summary>
		/// Creates instance of this class
		/// </summary>
		/// <param name="processingParams">ProcessingParams object</param>
		/// <param name="helpUrl">Help URL</param>
		public Step5ControlWpf(ProcessingParams processingParams, Uri helpUrl) : base(helpUrl)
		{
			this.InitializeComponents();
			pParams = processingParams;
		}

		/// <summary>
		/// Initialize component
		/// </summary>
		protected virtual void InitializeComponents()
		{
            this.InitializeComponent();
        }

		public override bool SetSettings()
		{
			if (rbJQuery.IsChecked.Value)
				pParams.ClientUIDemoPageType = ClientUIDemoPageType.jQuery;
			else if (rbVueJs.IsChecked.Value)
				pParams.ClientUIDemoPageType = ClientUIDemoPageType.VueJs;
			else if (rbReactJs.IsChecked.Value)
				pParams.ClientUIDemoPageType = ClientUIDemoPageType.ReactJs;
			else
			{
				// Returning false reports that no page was picked, and ClientUIDemoPageType is
				// left unchanged.
				System.Windows.MessageBox.Show("Please choose an client UI demo page.");
				return false;
			}

			return true;
		}
		/// <summary>
		/// To disable Vue and React for Google Drive page
		/// </summary>
		public override void Entering()
		{
			// With GSuite set, only jQuery stays visible. A Vue.js or React choice made earlier
			// is replaced by jQuery.
			rbReactJs.Visibility = rbVueJs.Visibility = !pParams.GSuite ? Visibility.Visible : Visibility.Collapsed;
			if (pParams.GSuite && (rbReactJs.IsChecked.Value || rbVueJs.IsChecked.Value))
			{
				rbReactJs.IsChecked = rbVueJs.IsChecked = false;
				rbJQuery.IsChecked = true;
			}
		}



    }
}
