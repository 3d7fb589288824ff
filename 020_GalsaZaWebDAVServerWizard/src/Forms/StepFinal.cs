/*
 * Last wizard page: Forward receives each generation message and appends it to a read-only log. It
 * moves a 0 to 100 progress bar one step up for each normal message and lowers it for rollback
 * messages.
 */
using System;
using System.Windows.Forms;

namespace GalsaZa.WebDAV.Server.Wizard.Forms
{
    /// <summary>
    /// Control for the last step of the wizard: shows the generation log and progress
    /// (WinForms twin of StepFinalWpf).
    /// </summary>
    public class StepFinal : Xstep
    {
        private Label lblGenerating;
        private RichTextBox rtbLog;
        private ProgressBar pbProgress;

        public StepFinal(Uri helpUrl) : base(helpUrl)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Displays rollback details; "END" resets the progress bar.
        /// </summary>
        private void Backward(string message)
        {
            // The three characters of END are cut off and the bar is reset to its minimum, so the
            // lowering below is skipped for this message.
            if (message.StartsWith("END"))
            {
                message = message.Substring(3);
                pbProgress.Value = pbProgress.Minimum;
            }

            rtbLog.AppendText(message + Environment.NewLine);
            rtbLog.ScrollToCaret();
            if (pbProgress.Value > pbProgress.Minimum)
            {
                // With minimum 0, a value of 20 becomes 14 and a value of 5 or 6 becomes 1, so a
                // rollback alone never drops the bar to its minimum.
                if (pbProgress.Value > pbProgress.Minimum + 6)
                    pbProgress.Value -= 6;
                else if (pbProgress.Value > pbProgress.Minimum)
                    pbProgress.Value = pbProgress.Minimum + 1;
            }
        }

        /// <summary>
        /// Displays details; a leading "-" marks a rollback message, "Done" fills the bar.
        /// </summary>
        internal void Forward(string message)
        {
            if (message != null)
            {
                // TrimStart removes every leading dash, not just the first.
                if (message.StartsWith("-"))
                {
                    Backward(message.TrimStart('-'));
                }
                else
                {
                    // Done fills the bar, and the increment below is then skipped because the
                    // value is already at Maximum.
                    if (message == "Done")
                        pbProgress.Value = pbProgress.Maximum;

                    if (pbProgress.Value < pbProgress.Maximum)
                    {
                        pbProgress.Value++;
                    }

                    rtbLog.AppendText(message + Environment.NewLine);
                    rtbLog.ScrollToCaret();
                }
            }
        }

        private void InitializeComponent()
        {
            this.lblGenerating = new Label();
            this.rtbLog = new RichTextBox();
            this.pbProgress = new ProgressBar();
            this.SuspendLayout();
            this.lblGenerating.Location = new System.Drawing.Point(10, 10);
            this.lblGenerating.Size = new System.Drawing.Size(300, 20);
            this.lblGenerating.Text = "Generating...";
            this.rtbLog.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.rtbLog.Location = new System.Drawing.Point(10, 35);
            this.rtbLog.ReadOnly = true;
            this.rtbLog.Size = new System.Drawing.Size(475, 200);
            this.pbProgress.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.pbProgress.Location = new System.Drawing.Point(10, 245);
            this.pbProgress.Maximum = 100;
            this.pbProgress.Size = new System.Drawing.Size(475, 20);
            this.Controls.Add(this.lblGenerating);
            this.Controls.Add(this.rtbLog);
            this.Controls.Add(this.pbProgress);
            this.Name = "StepFinal";
            this.Size = new System.Drawing.Size(495, 277);
            this.ResumeLayout(false);
        }
    }
}
