/*
 * Builds a modal dialog like MessageBox.Show, but with the text in a LinkLabel so that each http
 * or https address in it can be clicked and is passed to Process.Start. The static Show creates
 * the form, shows it modally, owned by the given window if there is one, and disposes it. It
 * returns the DialogResult of the button that closed it. The private constructor lays out the
 * label and a row of buttons chosen by ButtonsOf from the MessageBoxButtons value.
 */
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace GalsaZa.WebDAV.Server.Wizard.RegistrationWizard
{
    /// <summary>
    /// Message box whose web addresses can be clicked (licence errors name where to get a licence).
    /// </summary>
    public class UrlMessageBox : Form
    {
        private LinkLabel lblText;

        private UrlMessageBox(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            Text = caption;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            lblText = new LinkLabel { Text = text, Location = new System.Drawing.Point(12, 12), MaximumSize = new System.Drawing.Size(420, 0), AutoSize = true };
            // A LinkLabel starts with one link spanning its whole text, so that link is cleared
            // first; afterwards only the matched addresses are clickable.
            lblText.Links.Clear();
            // Each match's index and length mark the clickable span, and its value becomes the
            // LinkData that the click handler passes to Process.Start.
            foreach (Match m in Regex.Matches(text, @"https?://[^\s""'<>]+"))
                lblText.Links.Add(m.Index, m.Length, m.Value);
            lblText.LinkClicked += (s, e) => Process.Start((string)e.Link.LinkData);
            Controls.Add(lblText);

            // With right-to-left flow the first button added sits at the right edge; for example,
            // YesNoCancel shows Cancel, No, Yes from left to right.
            FlowLayoutPanel pnlButtons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 35 };
            foreach (DialogResult result in ButtonsOf(buttons))
            {
                Button button = new Button { Text = result.ToString(), DialogResult = result };
                pnlButtons.Controls.Add(button);
                // Enter presses the first button. CancelButton is overwritten on every pass, so
                // Escape presses the last one; with a single OK button both keys press it.
                if (AcceptButton == null)
                    AcceptButton = button;
                CancelButton = button;
            }
            Controls.Add(pnlButtons);
            // The width is the label's wrapped width (the label is capped at 420) plus 24 for
            // margins, but never below 250. The extra 60 of height leaves room for the 35-pixel
            // button panel.
            ClientSize = new System.Drawing.Size(Math.Max(250, lblText.PreferredSize.Width + 24), lblText.PreferredSize.Height + 60);
        }

        private static DialogResult[] ButtonsOf(MessageBoxButtons buttons)
        {
            switch (buttons)
            {
                case MessageBoxButtons.OKCancel: return new[] { DialogResult.OK, DialogResult.Cancel };
                case MessageBoxButtons.YesNo: return new[] { DialogResult.Yes, DialogResult.No };
                case MessageBoxButtons.YesNoCancel: return new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel };
                case MessageBoxButtons.RetryCancel: return new[] { DialogResult.Retry, DialogResult.Cancel };
                case MessageBoxButtons.AbortRetryIgnore: return new[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore };
                // OK, and any value not listed above, gives a single OK button.
                default: return new[] { DialogResult.OK };
            }
        }

        /// <summary>
        /// The message text as shown.
        /// </summary>
        public string Message
        {
            get { return lblText.Text; }
        }

        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            using (UrlMessageBox box = new UrlMessageBox(text, caption, buttons, icon))
            {
                return owner == null ? box.ShowDialog() : box.ShowDialog(owner);
            }
        }
    }
}
