/*
 * Hosts a multi-step WPF wizard that collects settings into the generator's ProcessingParams and
 * then runs code generation. Load builds two parallel lists, one of step views and one of sidebar
 * labels matched by index, choosing the steps by wizard type, generator type and hosting. Next,
 * Back and the sidebar labels all go through GoToStep, which hides the current view, shows the
 * target and updates the buttons. On reaching StepFinalWpf, Finish runs the generator on a worker
 * task while pumping the dispatcher, then either advances to the closing TweetControlWpf step or
 * switches the dialog into a failed state. Generator, Project and ProjectFile must be set before
 * Load is called.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalsaZa.WebDAV.Server.Wizard.Helpers;
using Microsoft.VisualStudio.Shell.Interop;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using GalsaZa.WebDAV.Server.Wizard.Generator;
using EnvDTE;
using GalsaZa.WebDAV.Server.Wizard.RegistrationWizard;
using Microsoft.VisualStudio.PlatformUI;
using System.Windows.Navigation;
using System.Windows.Threading;

namespace GalsaZa.WebDAV.Server.Wizard.Forms
{
    public partial class WizardDialogWindow : DialogWindow
    {
        /// <summary>
        /// Static, so the header chosen by the latest Load is shared by every instance; Finish also
        /// uses it as the error caption.
        /// </summary>
        internal static string FormHeader;
        public wizardResult Result { get; private set; }
        /// <summary>
        /// Index into views, and also into labels while it is below labels.Count; the final and
        /// tweet views have no label.
        /// </summary>
        private int current = 0;
        private List<XstepWpf> views = new List<XstepWpf>();
        private List<Label> labels = new List<Label>();
        private Uri helpUrl = new Uri(@"http://docs.product.example/server/documentation/vs_wizard");
        private string projectPath;
        private string projectFile;
        private bool generationFailed = false;
        private readonly WizardType wizardType;

        /// <summary>
        /// Only stores the type; no steps exist until Load is called.
        /// </summary>
        public WizardDialogWindow(WizardType wizardType)
        {
            InitializeComponent();
            this.wizardType = wizardType;
            this.HasHelpButton = true;
        }

        private string ServerVersion
        {
            get
            {
                string loadedServerVersion = Assembly.LoadFrom(Generator.Params.PathToGalsaZaWebDavDll).GetName().Version.ToString();
                loadedServerVersion = loadedServerVersion.TrimEnd('0').TrimEnd('.');
                return loadedServerVersion;
            }
        }

        private void LoadRefactoringEssentialsAssembly()
        {
            // Each call adds one more handler to the process-wide AssemblyResolve event. Any
            // requested name containing RefactoringEssentials is loaded from the configured path,
            // and other names are left for the runtime to resolve.
            AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
            {
                if (args.Name.Contains("RefactoringEssentials"))
                {
                    return Assembly.LoadFile(this.Generator.Params.PathToRefactoringEssentialsDll);
                }
                return null;
            };
        }


        public string ProjectPath { get { return projectPath; } }
        public string ProjectFile
        {
            get { return projectFile; }
            // Setting the project file also derives projectPath, which Load passes to the
            // storage-type step, so this must be set before Load.
            set
            {
                projectFile = value;
                projectPath = Path.GetDirectoryName(projectFile);
            }
        }
        public GeneratorBase Generator { get; set; }
        public GalsaZa.WebDav.Server.SampleGenerator.ProcessingParams ProcessingParams { get { return this.Generator.Params; } }
        public EnvDTE.Project Project { get; set; }

        protected override void InvokeDialogHelp()
        {
            this.Help();
        }

        private void Help()
        {
            try
            {
                // Opens the help address of the step currently shown through the shell; any
                // failure to start it is ignored.
                string url = CurrentView.HelpUri.ToString();
                System.Diagnostics.Process.Start(url);
            }
            catch { }
        }

        private void WizardForm_FormClosing(object sender, EventArgs e)
        {
            // Any result other than success, including failure and the cancel value set by Load,
            // is reported as a back-out once the window closes.
            if (Result != wizardResult.wizardResultSuccess)
                Result = wizardResult.wizardResultBackOut;
        }

        public void Load()
        {
            try
            {
                // Registered first so that a step or generator needing the RefactoringEssentials
                // assembly can resolve it.
                LoadRefactoringEssentialsAssembly();

                if (wizardType == WizardType.WebDAVServer)
                {
                    FormHeader = "GalsaZa WebDAV Server Wizard";

                    // Adding to an existing project begins with a server-folder step; a new
                    // Listener-hosted project begins with a listener step instead.
                    if (this.Generator is AddToExistingProjectGenerator)
                    {
                        views.Add(new StepAspNetControlWpf(ProcessingParams, Project, new Uri(helpUrl, "#WebDAVServerFolder")));
                    }
                    else if (ProcessingParams.Hosting == GalsaZa.WebDav.Server.SampleGenerator.HostingEnvironment.Listener)
                    {
                        views.Add(new StepListenerControlWpf(ProcessingParams, new Uri(helpUrl, "#Listener")));
                    }

                    views.Add(new EngineAndGSuiteWpf(ProcessingParams, new Uri(helpUrl, "#EngineAndGSuite")));
                    views.Add(new Step1ControlWpf(ProcessingParams, projectPath, new Uri(helpUrl, "#StorageType")));
                    views.Add(new Step2ControlWpf(ProcessingParams, new Uri(helpUrl, "#StandardFeatures")));
                    views.Add(new DeltaVOptionsControlWpf(ProcessingParams, new Uri(helpUrl, "#DeltaVOptions")));
                    views.Add(new Step3ControlWpf(ProcessingParams, new Uri(helpUrl, "#ExtendedFeatures")));

                    if (this.Generator is AddToExistingProjectGenerator)
                    {
                        views.Add(new AuthModeStepForExistingProjectWpf(ProcessingParams, wizardType, new Uri(helpUrl, "#AuthenticationSettings")));
                    }
                    else
                    {
                        views.Add(new Step4ControlWpf(ProcessingParams, new Uri(helpUrl, "#AuthenticationSettings")));
                    }

                    views.Add(new Step5ControlWpf(ProcessingParams, new Uri(helpUrl, "#ClientUIType")));

                    if (this.Generator is AddToExistingProjectGenerator)
                    {
                        views.Add(new StartActionWpf(ProcessingParams, Project, new Uri(helpUrl, "#VSStartAction")));
                    }
                    views.Add(new StepFinalWpf(new Uri(helpUrl, "#FinalStep")));
                    views.Add(new TweetControlWpf(new Uri(helpUrl, "#TweetStep")));


                    // Labels are added in the same order as the views above, so index i in labels
                    // marks view i. In the Listener case the folder label is reused and retitled
                    // "General".
                    if (this.Generator is AddToExistingProjectGenerator)
                    {
                        labels.Add(lblStepAspNet);
                        labels.Add(lblEngineAndGSuite);
                    }
                    else if (ProcessingParams.Hosting == GalsaZa.WebDav.Server.SampleGenerator.HostingEnvironment.Listener)
                    {
                        labels.Add(lblStepAspNet);
                        lblStepAspNet.Content = "General";
                        labels.Add(lblEngineAndGSuite);
                    }
                    else
                    {
                        labels.Add(lblEngineAndGSuite);
                    }

                    labels.Add(lblStep1);
                    labels.Add(lblStep2);
                    labels.Add(lblDeltaVOptions);
                    labels.Add(lblStep3);
                    labels.Add(lblStep4);
                    labels.Add(lblStep5);

                    if (this.Generator is AddToExistingProjectGenerator)
                    {
                        labels.Add(lblStartAction);
                    }
                }
                else
                {
                    FormHeader = "GalsaZa CalDAV / CardDAV Server Wizard";

                    // For CalDAV/CardDAV, an optional first step is followed by the CalDAV/CardDAV
                    // step, storage type, authentication, optional start action, final and tweet
                    // steps.
                    if (ProcessingParams.Hosting == GalsaZa.WebDav.Server.SampleGenerator.HostingEnvironment.Listener)
                    {
                        views.Add(new StepListenerControlWpf(ProcessingParams, new Uri(helpUrl, "#Listener")));
                        labels.Add(lblStepAspNet);
                        lblStepAspNet.Content = "General";
                    }
                    else if (this.Generator is AddToExistingProjectGenerator)
                    {
                        views.Add(new CalDavCardStepAspNetControlWpf(ProcessingParams, Project, new Uri(helpUrl, "#CalDAVCardDAVServerFolder")));
                        labels.Add(lblStepAspNet);
                        lblStepAspNet.Content = "DAV Folder";
                    }

                    views.Add(new StepCalDavCardDavWpf(ProcessingParams, new Uri(helpUrl, "#CalDAVCardDAVStep")));
                    labels.Add(lblCalDavCardDAV);
                    views.Add(new CalDavCardDavStorageTypeWpf(ProcessingParams, projectPath, new Uri(helpUrl, "#StorageType")));
                    // CalDAV/CardDAV output has no separate feature pages, so these options are
                    // forced off here and ACL plus the custom GET handler are forced on.
                    ProcessingParams.Quota = ProcessingParams.Class2 = ProcessingParams.DeltaV = ProcessingParams.DASL = ProcessingParams.MicrosoftExtensions = ProcessingParams.MarkMacOsFilesHidden =
                        ProcessingParams.ResumableUpload = ProcessingParams.IEUpload = false;
                    ProcessingParams.ACL = ProcessingParams.AddCustomGetHandler = true;
                    labels.Add(lblStep1);

                    if (this.Generator is AddToExistingProjectGenerator)
                    {
                        views.Add(new CalDavCardAuthModeStepForExistingProjectWpf(ProcessingParams, wizardType, new Uri(helpUrl, "#AuthenticationSettings")));
                        views.Add(new StartActionWpf(ProcessingParams, Project, new Uri(helpUrl, "#VSStartAction")));
                    }
                    else
                        views.Add(new CalDavCardAuthModeStepWpf(ProcessingParams, new Uri(helpUrl, "#AuthenticationSettings")));

                    views.Add(new StepFinalWpf(new Uri(helpUrl, "#FinalStep")));
                    views.Add(new TweetControlWpf(new Uri(helpUrl, "#TweetStep")));

                    labels.Add(lblStep4);

                    if (this.Generator is AddToExistingProjectGenerator)
                        labels.Add(lblStartAction);
                }

                // The version picker is shown only for .NET Core hosting. Visual Studio 16 and
                // later passes no SDK filter, while older versions pass 21. Each version becomes
                // both the key and the "ASP.NET Core x" display text, and a repeated version would
                // make Dictionary.Add throw into the catch below.
                if (ProcessingParams.Hosting == GalsaZa.WebDav.Server.SampleGenerator.HostingEnvironment.NetCore)
                {
                    cbNetCoreVersions.Visibility = Visibility.Visible;
                    Dictionary<string, string> comboSource = new Dictionary<string, string>();
                    DotnetHelper.GetSdksVersions(ProcessingParams.VisualStudioVersionNumber >= 16 ? null : (int?)21).ForEach(p =>
                    {
                        comboSource.Add(p, "ASP.NET Core " + p);
                    });
                    // With no SDKs found, the combo stays visible but empty, and NetCoreVersion
                    // keeps whatever value it already had.
                    if (comboSource.Count > 0)
                    {
                        cbNetCoreVersions.ItemsSource = comboSource;
                        cbNetCoreVersions.DisplayMemberPath = "Value";
                        cbNetCoreVersions.SelectedValuePath = "Key";
                        cbNetCoreVersions.SelectedIndex = 0;
                    }
                }

                this.Title = FormHeader + " v" + ServerVersion;

                foreach (Label lbl in labels)
                {
                    lbl.Visibility = Visibility.Visible;
                    // Every label gets a click handler, but labelMunu_Click acts only on labels of
                    // steps before the current one.
                    lbl.MouseDown += labelMunu_Click;
                }

                CurrentShow();
                ChangeButtonsState();
                // Set last, so a successful Load leaves the result at cancel until generation
                // succeeds.
                Result = wizardResult.wizardResultCancel;
            }
            catch (Exception ex)
            {
                // Any failure while building the steps is shown as the full exception text and the
                // dialog keeps whatever was built so far.
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Views join StepPanel lazily on their first visit and start collapsed; CurrentShow makes
        /// them visible.
        /// </summary>
        private void AddViewToContainer(XstepWpf control)
        {
            StepPanel.Children.Add(control);
            control.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Step types listed here are passed over by GoToStep. The list is static, so it is shared
        /// by every wizard instance.
        /// </summary>
        internal static List<Type> TypesToSkip = new List<Type>(2);

        private void btnNext_Click(object sender, EventArgs e)
        {
            try
            {
                // On the last view, Next closes the window. That last view is the tweet step, or
                // the final step once GenerationFailed has removed the tweet step.
                if (ViewIsLast)
                {
                    this.Close();
                    return;
                }

                // The current step validates and stores its input first; a false return keeps the
                // user on this step.
                if (!CurrentView.SetSettings())
                    return;

                MoveNextView();

                if (CurrentView is StepFinalWpf)
                {
                    // Set only after a failed generation. A further arrival at the final step then
                    // closes the window instead of generating again.
                    if (generationFailed)
                    {
                        this.Close();
                        return;
                    }

                    // All buttons stay disabled while Finish blocks, so the user cannot navigate
                    // away mid-generation. Only GenerationFailed re-enables one, the Cancel
                    // button, now captioned Close.
                    btnBack.IsEnabled = btnCancel.IsEnabled = btnNext.IsEnabled = false;
                    Finish();
                    if (Result == wizardResult.wizardResultSuccess)
                        MoveNextView();
                    else
                        GenerationFailed();
                }
            }
            catch (Exception)
            {
                // Exceptions rethrown by Finish end up here, so a generation error leaves the
                // dialog on the final step in the failed state.
                GenerationFailed();
            }
        }

        private void GenerationFailed()
        {
            // Dropping the tweet step makes the final step the last view, so the failed wizard
            // ends there.
            if (NextView is TweetControlWpf)
                views.RemoveAt(current + 1);

            Result = wizardResult.wizardResultFailure;
            btnCancel.IsEnabled = true;
            btnCancel.Content = "Close";
            this.generationFailed = true;
        }

        private void MoveNextView()
        {
            GoToStep(current + 1);
        }

        private bool ViewIsFirst
        {
            get { return current == 0; }
        }
        private bool ViewIsLast
        {
            get { return current == views.Count - 1; }
        }
        /// <summary>
        /// Throws if called on the last view; GenerationFailed calls it only while the final step
        /// is current, which always has the tweet step after it.
        /// </summary>
        private XstepWpf NextView
        {
            get { return views[current + 1]; }
        }
        private XstepWpf CurrentView
        {
            get { return views[current]; }
        }

        private void Finish()
        {
            StepFinalWpf stepFinal = CurrentView as StepFinalWpf;
            if (stepFinal != null)
            {
                try
                {
                    // Generation runs on a thread-pool task, while this UI thread polls every 100
                    // ms and pumps the dispatcher. This keeps the window responsive and lets
                    // PrintMessage output reach the final view.
                    var task = System.Threading.Tasks.Task<bool>.Factory.StartNew(() => Generator.Generate(stepFinal)); //Async call

                    while (!task.IsCompleted && !task.IsCanceled && !task.IsFaulted)
                    {
                        System.Threading.Thread.Sleep(100);
                        DoEvents();
                    }
                    // Reading Result on a faulted task throws an AggregateException, which the
                    // catch below reports. A false return maps to the cancel result rather than to
                    // failure.
                    Result = task.Result ? wizardResult.wizardResultSuccess : wizardResult.wizardResultCancel;

                    if (Generator.NpmCommandFailed)
                    {
                        // A failed npm step is only a warning; OK opens the Node.js download page
                        // and the generation result is unchanged.
                        MessageBoxResult dialogResult = MessageBox.Show(RS.WarningNpmDownloadFailed, string.Format("Error: {0} {1}", FormHeader, ServerVersion), MessageBoxButton.OKCancel, MessageBoxImage.Warning);
                        if (dialogResult == MessageBoxResult.OK)
                        {
                            System.Diagnostics.Process.Start("https://nodejs.org/en/download/");
                        }
                    }

                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, ex.Message, FormHeader);
                    // Messages are posted to the view in call order, so the log ends with the
                    // exception text, then the error banner, then the end marker.
                    PrintMessage(stepFinal, ex.ToString());
                    PrintMessage(stepFinal, "-=============== ERROR ===============");
                    PrintMessage(stepFinal, "-END");
                    // Rethrown so btnNext_Click marks the wizard as failed.
                    throw;
                }
            }
        }

        private void DoEvents()
        {
            // A synchronous, empty Invoke at Background priority returns only after pending work
            // of higher priority, such as rendering and input, has run.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(delegate { }));
        }

        private void PrintMessage(StepFinalWpf view, string message)
        {
            // Posted asynchronously through the view's dispatcher, so it can be called from any
            // thread.
            view.Dispatcher.BeginInvoke(new Action<string>(view.Forward), message);
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            GoToStep(current - 1);
        }

        private void labelMunu_Click(object sender, EventArgs e)
        {
            // The clicked label's index is the step it stands for; only earlier steps are
            // reachable, so a click cannot skip validation of later steps.
            int stepNumber = labels.FindIndex(a => a == (Label)sender);
            if (stepNumber >= 0 && stepNumber < current)
            {
                GoToStep(stepNumber);
            }
        }

        private void GoToStep(int stepNumber)
        {
            // The direction decides which way skipped steps are passed over and whether the new
            // view may set up the buttons.
            bool isBack = stepNumber < current;
            CurrentHide();
            current = stepNumber;
            // Keeps moving in the direction of travel until the current view's type is not in
            // TypesToSkip. If skipping ran past either end of views, the CurrentView lookup would
            // throw.
            while (TypesToSkip.Contains(CurrentView.GetType()))
            {
                current = !isBack ? stepNumber++ : stepNumber--;
            }
            CurrentShow();
            CurrentView.Entering();
            // A view configures the buttons only when it is entered forwards; going back keeps the
            // buttons as they were.
            if (!isBack)
            {
                CurrentView.SetButtons(btnBack, btnNext, btnCancel);
            }
            ChangeButtonsState();
        }

        private void ChangeButtonsState()
        {
            // The last two views are the final and tweet steps, so the step before them is the one
            // that triggers generation. With nine views, indexes 0 to 5 show "Next >" and index 6
            // shows "Finish". From index 7 on, the caption is left unchanged.
            if (current < views.Count - 3)
            {
                btnNext.Content = "Next >";
            }
            else if (current == views.Count - 3)
            {
                btnNext.Content = "Finish";
            }
            if (ViewIsFirst)
            {
                btnBack.Visibility = Visibility.Hidden;
            }
            else if (!(CurrentView is StepFinalWpf) && !ViewIsLast)
            {
                btnBack.Visibility = Visibility.Visible;
            }
        }

        private void CurrentShow()
        {
            if (!StepPanel.Children.Contains(CurrentView))
                AddViewToContainer(CurrentView);

            CurrentView.Visibility = Visibility.Visible;
            // The current label is made bold, and earlier labels get a hand cursor to show they
            // can be clicked. Views past the end of labels, such as the final and tweet steps,
            // change no label.
            if (labels.Count > current)
            {
                labels[current].FontWeight = FontWeights.Bold;
                for (int i = 0; i < labels.Count; ++i)
                {
                    labels[i].Cursor = i < current ? Cursors.Hand : Cursors.Arrow;
                }
            }
            // Pumps the dispatcher so the newly shown step is drawn before any long-running work
            // that follows.
            DoEvents();
        }

        private void CurrentHide()
        {
            // Collapsed rather than removed, so each step keeps its controls and entered values
            // when the user returns.
            CurrentView.Visibility = Visibility.Collapsed;
            MakeCurrentFontRegular();
        }

        private void MakeCurrentFontRegular()
        {
            if (labels.Count > current)
            {
                labels[current].FontWeight = FontWeights.Regular;
            }
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        private void LnkSetLicense_LinkClicked(object sender, RequestNavigateEventArgs e)
        {
            // The license is replaced only when a non-empty one comes back, so an empty result
            // keeps the existing value.
            string webDavLicense = LicenseManager.GetLicense(true);
            if (!string.IsNullOrEmpty(webDavLicense))
            {
                ProcessingParams.License = webDavLicense;
            }
            e.Handled = true;
        }

        private void cbNetCoreVersions_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Items are dictionary entries, so the key stored here is the bare SDK version rather
            // than the display text.
            if (cbNetCoreVersions.SelectedItem is KeyValuePair<string, string>)
            {
                ProcessingParams.NetCoreVersion = ((KeyValuePair<string, string>)cbNetCoreVersions.SelectedItem).Key;
            }
        }
    }
}
