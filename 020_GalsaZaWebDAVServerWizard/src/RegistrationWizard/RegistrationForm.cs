/*
 * Hosts the registration wizard pages in one panel and moves between them through the static
 * State. Next and Back first call the current page's Next or Back, which may change State.
 * ChangeView then hides the old page and shows the page for the new State, closing the form once
 * State is Finished. Pages are created on first use and reused afterwards.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;

namespace GalsaZa.WebDAV.Server.Wizard.RegistrationWizard
{
    /// <summary>
    /// Registration wizard window (WinForms twin of RegistrationWindow). Each step sets State in
    /// Next/Back; ChangeView then shows the page for the new State.
    /// </summary>
    public class RegistrationForm : Form
    {
        /// <summary>
        /// Also used as the window title.
        /// </summary>
        static internal string AppName = "GalsaZa WebDAV Server Engine for .Net Registration";

        /// <summary>
        /// Step controls are cached by type, so going back shows what the user already entered.
        /// </summary>
        Dictionary<Type, RegStep> controls = new Dictionary<Type, RegStep>(4);

        /// <summary>
        /// Static, so it is shared by every RegistrationForm and every RegStep, which read and set
        /// it through their State property.
        /// </summary>
        internal static State State { get; set; }

        RegStep step;
        private Panel stepPanel;
        private Button btnBuy;
        private Button btnBack;
        private Button btnNext;

        /// <summary>
        /// Resets the shared State, so each new form starts at Step1 even if an earlier form
        /// finished.
        /// </summary>
        public RegistrationForm()
        {
            // default state
            State = State.Step1;

            InitializeComponent();
        }

        private void RegistrationForm_Load(object sender, EventArgs e)
        {
            ChangeView();
        }

        private void ChangeView()
        {
            try
            {
                if (State == State.Finished)
                {
                    this.Close();
                    return;
                }

                // Pages stay in the panel once added; only the current one is shown.
                if (step != null)
                    step.Hide();

                step = GetControl(State);
                if (!stepPanel.Controls.Contains(step))
                    stepPanel.Controls.Add(step);

                // Step4 is the last page: Next is relabelled Close and Back is hidden; at Step1
                // Back is labelled Close.
                if (State == State.Step4)
                    btnNext.Text = "Close";

                btnBack.Text = (State == State.Step1) ? "Close" : "< Previous";
                btnBack.Visible = State != State.Step4;

                step.Show();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Returns the cached page for the state and creates it on first request; Step3 receives
        /// this form. Finished has no page and falls through to the ArgumentNullException.
        /// </summary>
        private RegStep GetControl(State st)
        {
            Type controlType = null;

            switch (st)
            {
                case State.Step1:
                    controlType = typeof(Step1Control);
                    if (!controls.ContainsKey(controlType))
                        controls.Add(controlType, new Step1Control());
                    break;
                case State.Step2:
                    controlType = typeof(Step2Control);
                    if (!controls.ContainsKey(controlType))
                        controls.Add(controlType, new Step2Control());
                    break;
                case State.Step3:
                    controlType = typeof(Step3Control);
                    if (!controls.ContainsKey(controlType))
                        controls.Add(controlType, new Step3Control(this));
                    break;
                case State.Step4:
                    controlType = typeof(Step4Control);
                    if (!controls.ContainsKey(controlType))
                        controls.Add(controlType, new Step4Control());
                    break;
            }
            if (controlType != null)
                return controls[controlType];
            throw new ArgumentNullException();
        }

        private void btnBuy_Click(object sender, EventArgs e)
        {
            Process.Start("http://www.vendor.example/server/buy");
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            // If the page's Back leaves State unchanged, ChangeView shows the same page again.
            GetControl(State).Back();
            ChangeView();
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            GetControl(State).Next();
            ChangeView();
        }

        public string License { get; set; }

        private void InitializeComponent()
        {
            this.stepPanel = new Panel();
            this.btnBuy = new Button();
            this.btnBack = new Button();
            this.btnNext = new Button();
            this.SuspendLayout();
            this.stepPanel.Location = new System.Drawing.Point(0, 0);
            this.stepPanel.Size = new System.Drawing.Size(412, 227);
            this.btnBuy.Location = new System.Drawing.Point(12, 235);
            this.btnBuy.Size = new System.Drawing.Size(80, 25);
            this.btnBuy.Text = "Buy";
            this.btnBuy.Click += new EventHandler(this.btnBuy_Click);
            this.btnBack.Location = new System.Drawing.Point(230, 235);
            this.btnBack.Size = new System.Drawing.Size(80, 25);
            this.btnBack.Text = "Close";
            this.btnBack.Click += new EventHandler(this.btnBack_Click);
            this.btnNext.Location = new System.Drawing.Point(320, 235);
            this.btnNext.Size = new System.Drawing.Size(80, 25);
            this.btnNext.Text = "Next >";
            this.btnNext.Click += new EventHandler(this.btnNext_Click);
            this.ClientSize = new System.Drawing.Size(412, 270);
            this.Controls.Add(this.stepPanel);
            this.Controls.Add(this.btnBuy);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.btnNext);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RegistrationForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = AppName;
            this.Load += new EventHandler(this.RegistrationForm_Load);
            this.ResumeLayout(false);
        }
    }
}
