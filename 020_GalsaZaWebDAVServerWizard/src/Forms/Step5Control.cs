/*
 * A wizard step that lets the user choose the client UI framework for the generated demo page and
 * stores the choice in the shared ProcessingParams. Entering adjusts which choices are offered
 * before the step is shown, and SetSettings copies the checked radio button into the parameters
 * when the user moves on. InitializeComponent builds the layout, with React.js checked by default.
 */
using GalsaZa.WebDav.Server.SampleGenerator;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GalsaZa.WebDAV.Server.Wizard.Forms
{
    public class Step5Control : Xstep
    {
        protected Panel panelWithRbs;
        protected RadioButton rbReactJs;
        protected RadioButton rbVueJs;
        protected RadioButton rbJQuery;
        protected Label lblAspNetWindows;

        private System.ComponentModel.IContainer components = null;

        public Step5Control(ProcessingParams processingParams, Uri helpUrl)
            : base(helpUrl)
        {
            InitializeComponents();
            // Entering and SetSettings both read or write this object, so it must be assigned
            // before either is called.
            this.pParams = processingParams;
        }

        protected virtual void InitializeComponents()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Save data settings on next step.
        /// </summary>
        /// <returns>True if data saved to ProcessingParams. False if there is error in settings.</returns>
        public override bool SetSettings()
        {
            if (this.rbJQuery.Checked)
            {
                pParams.ClientUIDemoPageType = ClientUIDemoPageType.jQuery;
            }
            else if (this.rbVueJs.Checked)
            {
                pParams.ClientUIDemoPageType = ClientUIDemoPageType.VueJs;
            }
            else if (this.rbReactJs.Checked)
            {
                pParams.ClientUIDemoPageType = ClientUIDemoPageType.ReactJs;
            }
            else
            {
                MessageBox.Show("Please choose an client UI demo page.");
                return false;
            }
            return true;
        }

        public override void Entering()
        {
            // With GSuite only jQuery stays visible, and checking it keeps the hidden React.js
            // default from being saved.
            this.rbReactJs.Visible =
            this.rbVueJs.Visible = !pParams.GSuite;
            if (pParams.GSuite)
            {
                this.rbJQuery.Checked = true;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.panelWithRbs = new Panel();
            this.rbReactJs = new RadioButton();
            this.rbVueJs = new RadioButton();
            this.rbJQuery = new RadioButton();
            this.lblAspNetWindows = new Label();
            this.panelWithRbs.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelWithRbs
            // 
            this.panelWithRbs.Anchor = ((AnchorStyles.Top | AnchorStyles.Left)
            | AnchorStyles.Right);
            this.panelWithRbs.Controls.Add(this.rbReactJs);
            this.panelWithRbs.Controls.Add(this.rbVueJs);
            this.panelWithRbs.Controls.Add(this.rbJQuery);
            this.panelWithRbs.Location = new Point(0, 42);
            this.panelWithRbs.Name = "panelWithRbs";
            this.panelWithRbs.Size = new Size(529, 124);
            this.panelWithRbs.TabIndex = 11;
            // 
            // rbReactJs
            // 
            this.rbReactJs.Anchor = ((AnchorStyles.Top | AnchorStyles.Left)
            | AnchorStyles.Right);
            this.rbReactJs.CheckAlign = ContentAlignment.TopLeft;
            this.rbReactJs.Checked = true;
            this.rbReactJs.Location = new Point(18, 56);
            this.rbReactJs.Name = "rbReactJs";
            this.rbReactJs.Size = new Size(497, 26);
            this.rbReactJs.TabIndex = 12;
            this.rbReactJs.TabStop = true;
            this.rbReactJs.Text = "React.js";
            this.rbReactJs.TextAlign = ContentAlignment.TopLeft;
            this.rbReactJs.UseVisualStyleBackColor = true;
            // 
            // rbVueJs
            // 
            this.rbVueJs.Anchor = ((AnchorStyles.Top | AnchorStyles.Left)
            | AnchorStyles.Right);
            this.rbVueJs.CheckAlign = ContentAlignment.TopLeft;
            this.rbVueJs.Location = new Point(18, 30);
            this.rbVueJs.Name = "rbVueJs";
            this.rbVueJs.Size = new Size(497, 21);
            this.rbVueJs.TabIndex = 11;
            this.rbVueJs.Text = "Vue.js";
            this.rbVueJs.TextAlign = ContentAlignment.TopLeft;
            this.rbVueJs.UseVisualStyleBackColor = true;
            // 
            // rbJQuery
            // 
            this.rbJQuery.Anchor = ((AnchorStyles.Top | AnchorStyles.Left)
            | AnchorStyles.Right);
            this.rbJQuery.CheckAlign = ContentAlignment.TopLeft;
            this.rbJQuery.Location = new Point(18, 5);
            this.rbJQuery.Name = "rbJQuery";
            this.rbJQuery.Size = new Size(497, 20);
            this.rbJQuery.TabIndex = 0;
            this.rbJQuery.Text = "jQuery";
            this.rbJQuery.TextAlign = ContentAlignment.TopLeft;
            this.rbJQuery.UseVisualStyleBackColor = true;
            // 
            // lblAspNetWindows
            // 
            this.lblAspNetWindows.Anchor = ((AnchorStyles.Top | AnchorStyles.Left)
            | AnchorStyles.Right);
            this.lblAspNetWindows.Location = new Point(18, 21);
            this.lblAspNetWindows.Name = "lblAspNetWindows";
            this.lblAspNetWindows.Size = new Size(494, 17);
            this.lblAspNetWindows.TabIndex = 12;
            this.lblAspNetWindows.Text = "Select client UI for demo page:";
            // 
            // Step5Control
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.lblAspNetWindows);
            this.Controls.Add(this.panelWithRbs);
            this.Name = "Step5Control";
            this.Size = new Size(529, 475);
            this.panelWithRbs.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
