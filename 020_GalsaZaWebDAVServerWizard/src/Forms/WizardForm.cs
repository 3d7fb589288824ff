/*
 * Runs a multi-step project wizard inside a dialog. On load it builds an ordered list of step
 * controls and a matching list of sidebar labels, chosen by wizard type, generator kind and
 * hosting environment. Next and Back move an index through the steps, skip step types listed in
 * TypesToSkip, swap the control shown in the right pane and bold the label at the same index. On
 * reaching StepFinal, generation runs on a background task while the UI thread pumps messages, and
 * the outcome is left in Result for the caller. Every step shares one ProcessingParams object, the
 * generator's own Params, so Generator must be assigned before the form loads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Timers;
using System.Windows.Forms;
using GalsaZa.WebDAV.Server.Wizard.Helpers;
using GalsaZa.WebDAV.Server.Wizard.RegistrationWizard;
using GalsaZa.WebDav.Server.SampleGenerator;
using EnvDTE;
using System.IO;
using System.Diagnostics;
using System.Threading.Tasks;

namespace GalsaZa.WebDAV.Server.Wizard.Forms
{
    public partial class WizardForm : Form
    {
        #region Properties

        #region Public Properties

        /// <summary>
        /// Path where the wizard should generate the project. It's the same as decribed in the wizard template.
        /// </summary>
        public string ProjectPath { get { return projectPath; } }

        /// <summary>
        /// Name of the project file with the whole path.
        /// </summary>
        public string ProjectFile
        {
            get { return projectFile; }
            // Setting the file also derives the folder, e.g. "C:\src\App\App.csproj" gives a
            // ProjectPath of "C:\src\App".
            set
            {
                projectFile = value;
                projectPath = Path.GetDirectoryName(projectFile);
            }
        }

        /// <summary>
        /// Result of the wizard.
        /// </summary>
        public EnvDTE.wizardResult Result { get; private set; }

        #endregion

        #region Internal Properties

        /// <summary>
        /// Static, so every instance shares it; Load sets it per wizard type and it feeds the
        /// window title and message box captions.
        /// </summary>
        internal static string FormHeader;

        #region Project Generator

        /// <summary>
        /// Generator for this wizard form.
        /// </summary>
        public Generator.GeneratorBase Generator { get; set; }

        /// <summary>
        /// Pass-through to Generator.Params, so reading it before Generator is assigned throws.
        /// </summary>
        public ProcessingParams ProcessingParams
        {
            get
            {
                return Generator.Params;
            }
        }

        /// <summary>
        /// Handed to the steps that work against an existing project (folder, start action and auth
        /// steps).
        /// </summary>
        public Project Project { get; set; }

        #endregion

        #endregion

        #endregion

        #region Fields

        /// <summary>
        /// Path where the wizard should generate the project. It's the same as decribed in the wizard template.
        /// </summary>
        private string projectPath;

        /// <summary>
        /// Name of the project file with the whole path.
        /// </summary>
        private string projectFile;

        /// <summary>
        /// Index of the current visible view.
        /// </summary>
        private int current = 0;

        /// <summary>
        /// Set by GenerationFailed; if StepFinal is entered again afterwards, Next closes the form
        /// instead of generating again.
        /// </summary>
        private bool generationFailed = false;
        private readonly WizardType wizardType;

        /// <summary>
        /// views and labels match by index: labels[i] is the sidebar entry bolded while views[i]
        /// shows. views is longer because StepFinal and TweetControl have no label, which is why
        /// label access is guarded by labels.Count &gt; current.
        /// </summary>
        private readonly List<Xstep> views = new List<Xstep>();
        private readonly List<Label> labels = new List<Label>();
        /// <summary>
        /// Started at the end of Load; Bring stops it after the first tick.
        /// </summary>
        System.Timers.Timer timer;

        /// <summary>
        /// Step types that Next and Back step over; static, so shared by every form instance.
        /// </summary>
        internal static List<Type> TypesToSkip = new List<Type>(2);

        /// <summary>
        /// Base help address; each step gets a fragment appended to it for its own help page.
        /// </summary>
        private Uri helpUrl = new Uri("http://help.vs-wizard-docs.example/server/documentation/vs_wizard");

        #endregion



        /// <summary>
        /// Creates the wizard form of the given type.
        /// </summary>
        public WizardForm(WizardType wizardType)
        { 
            InitializeComponent();
            this.wizardType = wizardType;
        }

        /// <summary>
        /// Any exception while building the steps is shown in a message box and the form stays
        /// open; the timer below is started either way.
        /// </summary>
        private void WizardForm_Load(object sender, EventArgs e)
        {
            try
            {
                // Registers the resolver before any step or generator code can ask for that
                // assembly.
                LoadRefactoringEssentialsAssembly();

                if (wizardType == WizardType.WebDAVServer)
                {
                    FormHeader = "GalsaZa WebDAV Server Wizard";
                    // The first step depends on the generator: existing-project generators start
                    // with a folder step, Listener hosting starts with a listener step, and
                    // otherwise the wizard opens at the engine step.
                    if (Generator is Generator.AddToExistingProjectGenerator)
                    {
                        
                        views.Add(new StepAspNetControl(ProcessingParams, Project, new Uri(helpUrl, "#WebDAVServerFolder")));
                    }
                    else if (ProcessingParams.Hosting == HostingEnvironment.Listener)
                    {
                        views.Add(new StepListenerControl(ProcessingParams, new Uri(helpUrl, "#Listener")));
                    }
                    views.Add(new EngineAndGSuite(ProcessingParams, new Uri(helpUrl, "#EngineAndGSuite")));
                    lblEngineAndGSuite.Visible = true;
                    views.Add(new Step1Control(ProcessingParams, projectPath, new Uri(helpUrl, "#StorageType")));
                    views.Add(new Step2Control(ProcessingParams, new Uri(helpUrl, "#StandardFeatures")));
                    views.Add(new DeltaVOptionsControl(ProcessingParams, new Uri(helpUrl, "#DeltaVOptions")));
                    views.Add(new Step3Control(ProcessingParams, new Uri(helpUrl, "#ExtendedFeatures")));

                    if (Generator is Generator.AddToExistingProjectGenerator)
                    {
                        // Existing projects get their own authentication step, which also receives
                        // the wizard type.
                        views.Add(new AuthModeStepForExistingProject(ProcessingParams, wizardType, new Uri(helpUrl, "#AuthenticationSettings")));
                    }
                    else
                    {
                        views.Add(new Step4Control(ProcessingParams, new Uri(helpUrl, "#AuthenticationSettings")));
                    }
                    views.Add(new Step5Control(ProcessingParams, new Uri(helpUrl, "#ClientUIType")));
                    if (Generator is Generator.AddToExistingProjectGenerator) 
                    {
                        views.Add(new StartAction(ProcessingParams, Project, new Uri(helpUrl, "#VSStartAction")));
                    }
                    // StepFinal and TweetControl are always the last two views; ChangeButtonsState
                    // relies on this when it labels the step before them Finish.
                    views.Add(new StepFinal(new Uri(helpUrl, "#FinalStep")));
                    views.Add(new TweetControl(new Uri(helpUrl, "#TweetStep")));

                    // Labels are added in the same order as the views above so indexes line up. In
                    // the new-project, non-Listener case the first label is hidden and the engine
                    // label becomes index 0.
                    if (Generator is Generator.AddToExistingProjectGenerator)
                    {
                        labels.Add(lblStepAspNet);
                        labels.Add(lblEngineAndGSuite);
                    }
                    else if (ProcessingParams.Hosting == HostingEnvironment.Listener)
                    {
                        labels.Add(lblStepAspNet);
                        lblStepAspNet.Text = "General";
                        labels.Add(lblEngineAndGSuite);
                    }
                    else
                    {
                        lblStepAspNet.Visible = false;
                        labels.Add(lblEngineAndGSuite);
                    }
                    labels.Add(lblStep1);
                    labels.Add(lblStep2);
                    // ACL is not offered in the WebDAV flow, so its label is hidden and never
                    // joins the list.
                    lblAclOptions.Visible = false;
                    labels.Add(lblDeltaVOptions);
                    labels.Add(lblStep3);
                    labels.Add(lblStep4);
                    labels.Add(lblStep5);
                    lblStep5.Visible = true;

                    if (Generator is Generator.AddToExistingProjectGenerator)
                    {
                        
                        labels.Add(lblStartAction);
                    }
                    else
                    {
                        lblStartAction.Visible = false;
                    }
                }
                else
                {
                    // CalDAV/CardDAV flow: a shorter list of steps, with the feature flags fixed
                    // below.
                    FormHeader = "GalsaZa CalDAV / CardDAV Server Wizard";
                    if (ProcessingParams.Hosting == HostingEnvironment.Listener)
                    {
                        views.Add(new StepListenerControl(ProcessingParams, new Uri(helpUrl, "#Listener")));
                        labels.Add(lblStepAspNet);
                        lblStepAspNet.Text = "General";
                    }
                    else if (Generator is Generator.AddToExistingProjectGenerator)
                    {
                        
                        views.Add(new CalDavCardStepAspNetControl(ProcessingParams, Project, new Uri(helpUrl, "#CalDAVCardDAVServerFolder")));
                        
                        labels.Add(lblStepAspNet);
                        lblStepAspNet.Text = "DAV Folder";
                    }
                    views.Add(new StepCalDavCardDav(ProcessingParams, new Uri(helpUrl, "#CalDAVCardDAVStep")));
                    labels.Add(lblCalDavCardDAV);
                    views.Add(new CalDavCardDavStorageTypeControl(ProcessingParams, projectPath, new Uri(helpUrl, "#StorageType")));
                    // These flags are forced off and ACL plus the custom GET handler forced on,
                    // whatever values Params held before.
                    ProcessingParams.IEUpload = ProcessingParams.ResumableUpload = ProcessingParams.MarkMacOsFilesHidden = ProcessingParams.MicrosoftExtensions = ProcessingParams.DASL = ProcessingParams.DeltaV = ProcessingParams.Class2 = ProcessingParams.Quota = false;
                    ProcessingParams.ACL = ProcessingParams.AddCustomGetHandler = true;

                    labels.Add(lblStep1);
                    if (Generator is Generator.AddToExistingProjectGenerator)
                    {
                        views.Add(new CalDavCardAuthModeStepForExistingProject(ProcessingParams, wizardType, new Uri(helpUrl, "#AuthenticationSettings")));

                        views.Add(new StartAction(ProcessingParams, Project, new Uri(helpUrl, "#VSStartAction")));
                    }
                    else
                        views.Add(new CalDavCardAuthModeStep(ProcessingParams, new Uri(helpUrl, "#AuthenticationSettings")));
                    views.Add(new StepFinal(new Uri(helpUrl, "#FinalStep")));
                    views.Add(new TweetControl(new Uri(helpUrl, "#TweetStep")));
                    labels.Add(lblStep4);
                    if (Generator is Generator.AddToExistingProjectGenerator)
                        labels.Add(lblStartAction);
                    else
                        lblStartAction.Visible = false;

                    this.lblCalDavCardDAV.Visible = true;

                    // Puts the CalDAV label in the first label's column; its vertical position is
                    // reassigned by the spacing loop below.
                    lblCalDavCardDAV.Location = lblStepAspNet.Location;

                    // Only this branch hides unlisted labels.
                    HideEveryNotUsedLabel();
                }

                if (ProcessingParams.Hosting == HostingEnvironment.NetCore)
                {
                    cbNetCoreVersions.Visible = true;
                    Dictionary<string, string> comboSource = new Dictionary<string, string>();
                    // Passes null for Visual Studio 16 and later, otherwise 21. Dictionary.Add
                    // throws on a duplicate version string, which the catch below would show.
                    DotnetHelper.GetSdksVersions(ProcessingParams.VisualStudioVersionNumber >= 16 ? null : 21 as int?)
                        .ForEach(p => comboSource.Add(p, $"ASP.NET Core {p}"));
                    if (comboSource.Count != 0)
                    {
                        cbNetCoreVersions.DataSource = new BindingSource(comboSource, null);
                        cbNetCoreVersions.DisplayMember = "Value";
                        cbNetCoreVersions.ValueMember = "Key";
                        // Selecting index 0 raises SelectedIndexChanged, which stores the first
                        // version in NetCoreVersion; with no SDKs found the combo stays empty and
                        // NetCoreVersion is untouched.
                        cbNetCoreVersions.SelectedIndex = 0;
                    }
                }

                // Labels are restacked evenly from the first label's designer position: Top 24 and
                // a spacing of 46 - 24 = 22 put label i at 24 + 22*i, e.g. index 3 at 90. This
                // holds even when lblStepAspNet itself is hidden.
                var labelsY0 = lblStepAspNet.Top;
                var labelsDeltaY = lblStep1.Top - lblStepAspNet.Top;
                for (int i = 0; i < labels.Count; i++)
                {
                    labels[i].Top = labelsY0 + labelsDeltaY * i;
                }

                Text = FormHeader + " v" + ServerVersion;
                CurrentShow();
                ChangeButtonsState();

                // Stays Cancel until Finish reports success.
                Result = wizardResult.wizardResultCancel;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }

            // System.Timers.Timer raises Elapsed on a thread-pool thread, so TimerEvent marshals
            // to the UI thread with Invoke.
            timer = new System.Timers.Timer(500);
            timer.Elapsed += TimerEvent;
            timer.Start();
        }

        private void TimerEvent(object sender, ElapsedEventArgs e)
        {
            Invoke(new Action(Bring));
        }

        private void Bring()
        {
            BringToFront();
            timer.Stop();
        }

        /// <summary>
        /// Used only by the CalDAV branch.
        /// </summary>
        private void HideEveryNotUsedLabel()
        {
            foreach (Control control in splitContainerVertical.Panel1.Controls)
            {
                Label label = control as Label;
                // LinkLabel derives from Label, so it is excluded to keep the license link
                // visible.
                if (label != null && !(control is LinkLabel))
                    if (!labels.Contains(label))
                        label.Visible = false;
            }
        }


        private string ServerVersion
        {
            get
            {
                // Loads the assembly from the configured path on every read and trims trailing
                // zeros and dots, e.g. "6.0.4000.0" becomes "6.0.4000." and then "6.0.4000".
                var version = Assembly.LoadFrom(Generator.Params.PathToGalsaZaWebDavDll).GetName().Version.ToString();
                version = version.TrimEnd('0').TrimEnd('.');
                return version;
            }
        }

        
        private void LoadRefactoringEssentialsAssembly()
        {
            // The handler serves any request whose name contains the substring from the configured
            // path and returns null otherwise, letting normal resolution fail. It is added on
            // every Load and never removed.
            AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
            {
                if (args.Name.Contains("RefactoringEssentials"))
                {
                    return Assembly.LoadFile(Generator.Params.PathToRefactoringEssentialsDll);
                }
                return null;
            };
        }


        /// <summary>
        /// Adds the selected view to the panel container.
        /// </summary>
        /// <param name="control">Control to add.</param>
        private void AddViewToContainer(Control control)
        {
            // Views are added lazily on first display, fill the right pane and start hidden until
            // CurrentShow calls Show.
            splitContainerVertical.Panel2.Controls.Add(control);
            control.Dock = DockStyle.Fill;
            control.Hide();
        }

        

        /// <summary>
        /// Handles move to the next step event (Next or Finish button is hit).
        /// </summary>
        private void btnNext_Click(object sender, EventArgs e)
        {
            try
            {
                // "Finish" button is an actual Close button.
                if (ViewIsLast)
                {
                    // Only the last view (TweetControl after success, or StepFinal once it has
                    // been removed) reaches here, so Next acts as a close button.
                    Close();
                    return;
                }

                //Handle move to next step event.
                if (!CurrentView.SetSettings()) return;

                //Move to the next control form showing appropriate labels.
                MoveNextView();

                // If the last step, run project generation.
                if (CurrentView is StepFinal)
                {
                    // Entering StepFinal after an earlier failure closes the form rather than
                    // generating again.
                    if (generationFailed)
                    {
                        Close();
                        return;
                    }

                    // Make sure that Back button is not enabled
                    btnCancel.Enabled = btnNext.Enabled = btnBack.Enabled = false;

                    //Start project generation task.
                    Finish();

                    // Finish has set Result; on success the wizard moves on to TweetControl.
                    if (Result == wizardResult.wizardResultSuccess)
                    {
                        this.BringToFront();
                        MoveNextView();
                    }
                    else
                    {
                        GenerationFailed();
                    }
                }
            }
            catch (Exception)
            {
                // This also catches the exception Finish rethrows, so every generation error ends
                // in GenerationFailed.
                GenerationFailed();
            }
        }

        /// <summary>
        /// Prepares the wizard form to be colsed after solution generation failed.
        /// </summary>
        void GenerationFailed()
        {
            // Removing the trailing TweetControl makes StepFinal the last view, so a later Next
            // closes the form.
            if (NextView is TweetControl)
                views.RemoveAt(current + 1);
            
            Result = wizardResult.wizardResultFailure;
            btnCancel.Enabled = true;
            // Cancel was disabled before generation; it is re-enabled and relabelled as the way
            // out.
            btnCancel.Text = "&Close";
            
            generationFailed = true;
        }

        /// <summary>
        /// Hides old view and shows the new one, marking the label as neccessery.
        /// </summary>
        private void MoveNextView()
        {
            // Hides the old view and un-bolds its label before the index moves, since both use
            // current.
            CurrentHide();
            current++;
            while (TypesToSkip.Contains(CurrentView.GetType()))
            {
                current++;
            }
            CurrentShow();
            // Entering runs before SetButtons so the step can prepare itself first;
            // ChangeButtonsState then applies the wizard-wide button text.
            CurrentView.Entering();
            CurrentView.SetButtons(btnBack, btnNext, btnCancel);
            ChangeButtonsState();
        }

        /// <summary>
        /// Determines whether the first view is visible.
        /// </summary>
        private bool ViewIsFirst
        {
            get
            {
                return current == 0;
            }
        }

        /// <summary>
        /// Determines whether the last view is visible.
        /// </summary>
        private bool ViewIsLast
        {
            get
            {
                return current == views.Count - 1;
            }
        }

        /// <summary>
        /// Next view to be shown.
        /// </summary>
        private Xstep NextView
        {
            get
            {
                return views[current + 1];
            }
        }

        /// <summary>
        /// Currently visible view.
        /// </summary>
        private Xstep CurrentView
        {
            // The cast matches the list's element type.
            get { return (Xstep)views[current]; }
        }

        /// <summary>
        /// Runs the project generation keeping the UI responsive.
        /// </summary>
        private void Finish()
        {
            // Only StepFinal triggers generation; the view is also what the generator writes
            // progress to.
            var generatingView = CurrentView as StepFinal;
            if (generatingView == null) return;
            bool genSuccess = false;
            try
            {
                // Wait cursor goes on the view, the button panel and their direct children only.
                SetViewCursor(new Control[] { generatingView, panel1 }, Cursors.WaitCursor);
                //Run generation in a separate task.
                var task = Task<bool>.Factory.StartNew(() => Generator.Generate(generatingView));

                //Wait for task to complete keeping UI responsive
                while (!task.IsCompleted && !task.IsCanceled && !task.IsFaulted)
                {
                    // Polls every 100 ms and pumps messages so StepFinal can repaint progress
                    // while the generator runs on a pool thread; the buttons were disabled
                    // beforehand so these pumped events cannot start another step.
                    System.Threading.Thread.Sleep(100);
                    Application.DoEvents();
                }
                //END - Wait for task to complete keeping UI responsive

                genSuccess = task.Result;
                // A failed npm step still counts as generation success; the user is only warned,
                // and OK opens a download page in the browser.
                if (Generator.NpmCommandFailed)
                {
                    DialogResult result;
                    result = MessageBox.Show(RS.WarningNpmDownloadFailed, $"Error: {FormHeader} {ServerVersion}", MessageBoxButtons.OKCancel,
                        MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                    if (result == DialogResult.OK)
                    {
                        System.Diagnostics.Process.Start("https://nodejs.org/en/download/");
                    }
                }
            }
            catch (Exception exception)
            {
                // task.Result rethrows a faulted task's error wrapped in an AggregateException.
                // The messages are queued to the view with BeginInvoke, then the exception is
                // rethrown for btnNext_Click to handle.
                MessageBox.Show(this, exception.Message, FormHeader);
                PrintMessage(generatingView, exception.ToString());
                PrintMessage(generatingView, "-=============== ERROR ===============");
                PrintMessage(generatingView, "-END");
                throw;
            }
            finally
            {
                // Cursors are restored whether generation succeeded or threw.
                SetViewCursor(new Control[] { generatingView, panel1 }, Cursors.Default);
            }
            // A false result from Generate maps to Cancel, which btnNext_Click treats as a
            // failure.
            Result = genSuccess ? wizardResult.wizardResultSuccess : wizardResult.wizardResultCancel;
        }

        private void SetViewCursor(IEnumerable<Control> controls, Cursor cursor)
        {
            foreach (var xstep in controls)
            {
                // Goes one level deep: nested children keep their own cursor.
                xstep.Cursor = cursor;
                foreach (Control control in xstep.Controls)
                {
                    control.Cursor = cursor;
                }
            }
        }

        private void PrintMessage(StepFinal view, string message)
        {
            // Queues Forward on the view's thread and returns without waiting for it.
            view.BeginInvoke(new Action<string>(view.Forward), message);
        }

        /// <summary>
        /// Returns control of the requested type, if exist. Null otherwise.
        /// </summary>
        /// <param name="type">Type of the control to return.</param>
        private Control GetControlByType(Type type)
        {
            foreach (Control control in views)
                if (control.GetType() == type)
                    return control;
            return null;
        }

        /// <summary>
        /// Handles Back button event.
        /// </summary>
        private void btnBack_Click(object sender, EventArgs e)
        {
            // Mirrors MoveNextView going backwards but does not call SetButtons, so the step
            // cannot adjust buttons on the way back.
            CurrentHide();
            current--;
            while (TypesToSkip.Contains(CurrentView.GetType()))
            {
                current--;
            }
            CurrentShow();
            CurrentView.Entering();
            ChangeButtonsState();
        }

        /// <summary>
        /// Changes buttons State and Label caption depending on number of visible control.
        /// </summary>
        private void ChangeButtonsState()
        {
            // With N views, index N-3 is the step before StepFinal; Next there starts generation,
            // so it reads Finish. E.g. with 9 views, indexes 0-5 show Next and 6 shows Finish.
            // Later indexes keep whatever text is already set.
            if (current < views.Count - 3)
            {
                btnNext.Text = "&Next >";
            }
            else if (current == views.Count - 3)
            {
                btnNext.Text = "&Finish";
            }

            // Back is hidden on the first step and shown on ordinary steps; on StepFinal and the
            // last view its state is left unchanged.
            if (ViewIsFirst)
            {
                btnBack.Hide();
            }
            else if (!(CurrentView is StepFinal) && !ViewIsLast)
            {
                btnBack.Show();
            }
        }

        private void CurrentShow()
        {
            if (!splitContainerVertical.Panel2.Controls.Contains(CurrentView))
                AddViewToContainer(CurrentView);
            CurrentView.Show();
            if (labels.Count > current)
            {
                // Builds a new bold Font from the current one; MakeCurrentFontRegular reverses
                // this when the step is left.
                labels[current].Font = new System.Drawing.Font(labels[current].Font, System.Drawing.FontStyle.Bold);
            }
            // Pumps messages so the new view paints before any slow work that follows.
            Application.DoEvents();
            BringToFront();
        }

        private void CurrentHide()
        {
            CurrentView.Hide();
            MakeCurrentFontRegular();
        }

        private void MakeCurrentFontRegular()
        {
            if (labels.Count > current)
            {
                // Same index guard as in CurrentShow, since the last views have no label.
                labels[current].Font = new System.Drawing.Font(labels[current].Font, System.Drawing.FontStyle.Regular);
            }
        }

        /// <summary>
        /// Handles cancel event.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // The designer also gives this button DialogResult.Cancel; FormClosing then sets
            // Result.
            Close();
        }

        private void WizardForm_HelpButtonClicked(object sender, CancelEventArgs e)
        {
            Help();
        }

        private void WizardForm_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            Help();
        }

        private void Help()
        {
            try
            {
                // Opens the current step's help page through the shell; any failure, including a
                // null HelpUri, is swallowed.
                var url = CurrentView.HelpUri.ToString();
                System.Diagnostics.Process.Start(url);
            }
            catch
            { }
        }

        private void WizardForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Any result other than success, including Cancel and Failure, becomes BackOut when
            // the form closes.
            if ( Result != wizardResult.wizardResultSuccess)
                Result = wizardResult.wizardResultBackOut;
        }

        private void LnkSetLicense_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // A null or empty license leaves the stored license unchanged.
            var license = RegistrationWizard.LicenseManager.GetLicense(true);
            if(!String.IsNullOrEmpty(license))
            {
                ProcessingParams.License = license;
            }
        }

        /// <summary>
        /// Netcore version changedevent
        /// </summary>
        private void cbNetCoreVersions_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Items bound from the Dictionary are KeyValuePair entries; the key (the SDK version)
            // is stored and the display text is ignored.
            if (cbNetCoreVersions.SelectedItem is KeyValuePair<string, string>)
            {
                ProcessingParams.NetCoreVersion = ((KeyValuePair<string, string>)cbNetCoreVersions.SelectedItem).Key;
            }
        }
    }
}
