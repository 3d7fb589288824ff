using System;
using System.Windows.Controls;
using Newtonsoft.Json.Linq;
using System.Windows;

namespace GalsaZa.WebDAV.Server.Wizard.Forms
{
	/// <summary>
	/// Control for the last step of the wizard
	/// </summary>
	public partial class StepFinalWpf : XstepWpf
	{
		/// <summary>
		/// Constructs
		/// </summary>
		public StepFinalWpf(Uri helpUrl) : base(helpUrl)
		{
			this.InitializeComponent();
		}
		/// <summary>
		/// Displays details
		/// </summary>
		/// <param name="message"></param>
		private void Backward(string message)
		{
			// An "END" prefix is stripped and the progress bar is reset to the minimum.
			if (message.StartsWith("END"))
			{
				message = message.Substring(3);
				pbProgress.Value = pbProgress.Minimum;
			}

			rtbLog.AppendText(message + Environment.NewLine);
			rtbLog.ScrollToEnd();
			// Each rollback message moves the bar back 6, but never below Minimum+1. For example,
			// 10 becomes 4, and 4 becomes 1.
			if (pbProgress.Value > pbProgress.Minimum)
			{
				if (pbProgress.Value > pbProgress.Minimum + 6)
					pbProgress.Value -= 6;
				else if (pbProgress.Value > pbProgress.Minimum)
					pbProgress.Value = pbProgress.Minimum + 1;
			}
		}
		/// <summary>
		/// Displays details
		/// </summary>
		/// <param name="message"></param>
		internal void Forward(string message)
		{
			// Null messages are ignored.
			if (message != null)
			{
				// A leading "-" marks a rollback message. All leading dashes are removed before
				// logging.
				if (message.StartsWith("-"))
				{
					Backward(message.TrimStart('-'));
				}
				else
				{
					// "Done" jumps straight to the maximum. Other messages advance the bar by one,
					// up to the maximum.
					if (message == "Done")
						pbProgress.Value = pbProgress.Maximum;

					if (pbProgress.Value < pbProgress.Maximum)
					{
						pbProgress.Value++;
					}

					rtbLog.AppendText(message + Environment.NewLine);
					rtbLog.ScrollToEnd();
				}
			}
		}

		/// <summary>
		/// For Invoke call
		/// </summary>
		/// <param name="str"></param>
		public delegate void NewString(string str);
		/// <summary>
		/// For Invoke call
		/// </summary>
		/// <param name="str"></param>
		public delegate void RollB(string str);

	}
}
