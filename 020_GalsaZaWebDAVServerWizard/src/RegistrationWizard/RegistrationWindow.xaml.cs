/*
 * Drives a four-step registration dialog by mapping the shared static State to one cached step
 * control, swapping that control into StepPanel and relabelling the buttons. Back and Next call
 * the current step's Back or Next and then ChangeView, which reads State afresh, so the view shown
 * follows whatever State holds after that call. When State is Finished the window closes instead
 * of showing a step.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;

using System.ServiceModel;

using SWindow = System.Windows;
using Microsoft.VisualStudio.PlatformUI;

namespace GalsaZa.WebDAV.Server.Wizard.RegistrationWizard
{
    /// <summary>
    /// Interaction logic for RegistrationWindow.xaml
    /// </summary>
    public partial class RegistrationWindow : DialogWindow
    {
        static internal string AppName = "GalsaZa WebDAV Server Engine for .Net Registration";
        /// <summary>
        /// Caches one control per step type, so returning to a step reuses the same instance
        /// instead of building a new one.
        /// </summary>
        Dictionary<Type, RegStep> controls = new Dictionary<Type, RegStep>(4);
        /// <summary>
        /// Static, so step controls can read or change it without a window reference; each new
        /// window resets it to Step1.
        /// </summary>
        internal static State State { get; set; }

        RegStep step;
        public RegistrationWindow()
        {
            // default state
            State = State.Step1;           

            InitializeComponent();
        }

        private void RegistrationForm_Load(object sender, RoutedEventArgs e)
        {
            ChangeView();
        }

        private void ChangeView()
        {
            try
            {
                // Finished has no step control and GetControl would throw for it, so it must be
                // handled before the lookup.
                if (State == State.Finished)
                {
                    this.Close();
                    return;
                }

                if (step != null)
                    step.Hide();

                step = GetControl(State);
                if (step != null)
                {
                    // Each control is added to the panel only on its first visit, since the cache
                    // hands back the same instance on later visits.
                    if (!StepPanel.Children.Contains(step))
                        StepPanel.Children.Add(step);
                    step.Hide();
                }
                if (State == State.Step4)
                    btnNext.Content = "Close";

                // On Step1 the Back button serves as Close, and on Step4 it is collapsed
                // altogether.
                btnBack.Content = (State == State.Step1) ? "Close" : "< Previous";

                btnBack.Visibility = State != State.Step4 ? Visibility.Visible : Visibility.Collapsed;

                step.Show();
            }
            catch (Exception ex)
            {
                // Any failure, including the exception GetControl raises for an unmapped State, is
                // shown as text rather than escaping the event handler.
                SWindow.MessageBox.Show(ex.ToString());
            }
        }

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
                    // Only Step3 receives this window as a constructor argument.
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
            // Reached for any State other than Step1 to Step4, such as Finished.
            throw new ArgumentNullException();
        }

        private void btnBuy_Click(object sender, EventArgs e)
        {
            Process.Start("http://www.vendor.example/server/buy");
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            GetControl(State).Back();
            ChangeView();
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            // The lookup returns the cached control for the current State, so Next acts on the
            // visible step before ChangeView redraws.
            GetControl(State).Next();
            ChangeView();
        }

        public string License { get; set; }
    }
}
