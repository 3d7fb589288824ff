/*
 * Drives a multi-page setup wizard hosted in a dialog: on load it builds an ordered list of page
 * controls and a parallel list of sidebar labels, then moves through the pages with the Previous,
 * Next and Cancel buttons. Which pages appear depends on the wizard type, on whether the generator
 * adds to an existing project, and on the hosting mode in the generator's parameters. When the
 * user reaches the final page, code generation runs on a background task while the UI thread keeps
 * pumping messages, and the outcome is stored in Result for the caller. The Generator property
 * must be set before the form loads, and ProjectFile before loading if storage pages are to
 * receive a project folder.
 */
namespace GalsaZa.WebDAV.Server.Wizard4_5_2599.Forms
{
    using System;
    using System.Windows.Forms;
    using System.IO;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    using WebDav = GalsaZa.WebDav.Server.SampleGenerator4_5_2599;
    using GalsaZa.WebDAV.Server.Wizard4_5_2599.Generator;

    using System.ComponentModel;
    using System.Text;

    using Timer = System.Timers.Timer;

    public partial class WizardForm : Form
    {
        private string projectPath;
        private string projectFile;
        /// <summary>
        /// Set once generation fails. A later arrival at the final page then closes the form
        /// instead of generating again.
        /// </summary>
        private bool generationFailed = false;
        private readonly WizardType wizardType;
        /// <summary>
        /// Window title prefix, also used as the caption of error message boxes. It is static, so
        /// the most recently loaded form decides its value.
        /// </summary>
        internal static string FormHeader;

        /// <summary>
        /// Pages whose exact runtime type appears here are stepped over in both directions. The
        /// list is static, so it applies to every instance of the form.
        /// </summary>
        internal static readonly List<Type> TypesToSkip = new List<Type>(2);

        /// <summary>
        /// Starts as cancel once loading succeeds. It becomes success or failure after generation,
        /// and back-out when the user cancels before a success.
        /// </summary>
        public EnvDTE.wizardResult Result { get; private set; }

        private int current = 0;
        /// <summary>
        /// Pages in display order. The label at the same index in labels marks that page in the
        /// sidebar, so both lists must be built in step.
        /// </summary>
        private readonly List<Xstep> views = new List<Xstep>();
        /// <summary>
        /// Can be shorter than views: the final and share pages have no label. Any code that
        /// indexes it by current checks the count first.
        /// </summary>
        private readonly List<Label> labels = new List<Label>();
        private Timer timer;
        
        internal WizardForm(WizardType wizardType)
        {
            this.InitializeComponent();
            this.wizardType = wizardType;
        }

        /// <summary>
        /// Base address for per-page help. Each page gets a fragment appended through new Uri(base,
        /// "#Section"), which keeps the path and replaces only the fragment.
        /// </summary>
        private Uri helpUrl = new Uri("http://www.vendor.example/server/documentation/vs_wizard");


        private void WizardForm_Load(object sender, EventArgs e)
        {
            try
            {
                // ========= WebDAV Wizard ============
                if (this.wizardType == WizardType.WebDAVServer)
                {
                    FormHeader = "GalsaZa WebDAV Server Wizard";
                    // When adding to an existing project, the first page picks the server folder.
                    // Otherwise a listener page is added only for the self-hosted server.
                    if (this.Generator is AddToExistingProjectGenerator)
                    {
                        views.Add(new StepAspNetControl(this.ProcessingParams, this.Project, new Uri(this.helpUrl, "#WebDAVServerFolder")));
                    }
                    else
                    {
                        if (this.ProcessingParams.Hosting == WebDav.HostingEnvironment.SelfHostedHttpServer)
                        {
                            this.views.Add(new StepListenerControl(this.ProcessingParams, new Uri(this.helpUrl, "#Listener")));
                        }
                    }
                    this.views.Add(new Step1Control(this.ProcessingParams, this.projectPath, new Uri(this.helpUrl, "#StorageType")));
                    this.views.Add(new Step2Control(this.ProcessingParams, new Uri(this.helpUrl, "#StandardFeatures")));
                    this.views.Add(new DeltaVOptionsControl(this.ProcessingParams, new Uri(this.helpUrl, "#DeltaVOptions")));
                    this.views.Add(new Step3Control(this.ProcessingParams, new Uri(this.helpUrl, "#ExtendedFeatures")));
                    if (this.Generator is AddToExistingProjectGenerator)
                    {
                        this.views.Add(new AuthModeStepForExistingProject(this.ProcessingParams, this.wizardType,  new Uri(this.helpUrl, "#AuthenticationSettings")));
                    }
                    else
                    {
                        this.views.Add(new Step4Control(this.ProcessingParams, new Uri(this.helpUrl, "#AuthenticationSettings")));
                    }
                    if (this.Generator is AddToExistingProjectGenerator)
                    {
                        this.views.Add(new StartAction(this.ProcessingParams, this.Project, new Uri(this.helpUrl, "#VSStartAction")));
                    }
                    this.views.Add(new StepFinal(new Uri(this.helpUrl, "#FinalStep")));
                    this.views.Add(new TweetControl(new Uri(this.helpUrl, "#TweetStep")));
                    // The first sidebar label is kept only if a matching first page was added
                    // above, so label indexes keep lining up with page indexes.
                    if (this.Generator is AddToExistingProjectGenerator)
                    {
                        this.labels.Add(this.lblStepAspNet);
                    }
                    else if (this.ProcessingParams.Hosting == WebDav.HostingEnvironment.SelfHostedHttpServer)
                    {
                        this.labels.Add(lblStepAspNet); 
                        lblStepAspNet.Text = "General";
                    }
                    else
                    {
                        this.lblStepAspNet.Visible = false;
                    }
                    this.labels.Add(this.lblStep1);
                    this.labels.Add(this.lblStep2);
                    // This wizard has no ACL page, so its label is hidden and left out of labels;
                    // otherwise every later label would shift by one slot.
                    this.lblAclOptions.Visible = false;
                    this.labels.Add(this.lblDeltaVOptions);
                    this.labels.Add(this.lblStep3);
                    this.labels.Add(this.lblStep4);
                    if (this.Generator is AddToExistingProjectGenerator)
                    {
                        this.labels.Add(this.lblStartAction);
                    }
                    else
                    {
                        this.lblStartAction.Visible = false;
                    }
                }

                // ========= CalDAV / CardDAV Wizard ============
                else
                {
                    FormHeader = "GalsaZa CalDAV / CardDAV Server Wizard";
                    // Unlike the WebDAV branch, the self-hosted check comes before the
                    // existing-project check, so a self-hosted server gets the listener page even
                    // when adding to an existing project.
                    if (this.ProcessingParams.Hosting == WebDav.HostingEnvironment.SelfHostedHttpServer)
                    {
                        this.views.Add(new StepListenerControl(this.ProcessingParams, new Uri(this.helpUrl, "#Listener")));
                        this.labels.Add(this.lblStepAspNet);
                        lblStepAspNet.Text = "General";
                    }
                    else if (this.Generator is AddToExistingProjectGenerator)
                    {
                        this.views.Add(new CalDavCardStepAspNetControl(this.ProcessingParams, this.Project, new Uri(this.helpUrl, "#CalDAVCardDAVServerFolder")));
                        this.labels.Add(this.lblStepAspNet);
                        lblStepAspNet.Text = "DAV Folder";
                    }
                    this.views.Add(new StepCalDavCardDav(this.ProcessingParams, new Uri(this.helpUrl, "#CalDAVCardDAVStep")));
                    // This label sits second in labels to match the CalDAV/CardDAV page that
                    // follows the optional first page.
                    this.labels.Add(this.lblCalDavCardDAV);

                    this.views.Add(new CalDavCardDavStorageTypeControl(this.ProcessingParams, this.projectPath, new Uri(this.helpUrl, "#StorageType")));
                    this.views.Add(new CalDavCardDavStandardFeaturesControl(this.ProcessingParams, new Uri(this.helpUrl, "#StandardFeatures")));
                    this.views.Add(new CalDavCardDavExtendedFeaturesControl(this.ProcessingParams, new Uri(this.helpUrl, "#ExtendedFeatures")));
                    this.labels.Add(this.lblStep1);
                    this.labels.Add(this.lblStep2);
                    this.labels.Add(this.lblStep3);

                    if (this.Generator is AddToExistingProjectGenerator)
                    {
                        this.views.Add(new CalDavCardAuthModeStepForExistingProject(this.ProcessingParams, this.wizardType, new Uri(this.helpUrl, "#AuthenticationSettings")));
                        this.views.Add(new StartAction(this.ProcessingParams, this.Project, new Uri(this.helpUrl, "#VSStartAction")));
                    }
                    else this.views.Add(new CalDavCardAuthModeStep(this.ProcessingParams, new Uri(this.helpUrl, "#AuthenticationSettings")));

                    this.views.Add(new StepFinal(new Uri(this.helpUrl, "#FinalStep")));
                    this.views.Add(new TweetControl(new Uri(this.helpUrl, "#TweetStep")));
                    this.labels.Add(this.lblStep4);


                    if (this.Generator is AddToExistingProjectGenerator)
                        this.labels.Add(this.lblStartAction);
                    else
                        this.lblStartAction.Visible = false;

                    this.lblCalDavCardDAV.Visible = true;
                    // The loop after this branch repositions every listed label, so this location
                    // only matters if the label is not in labels.
                    this.lblCalDavCardDAV.Location = this.lblStepAspNet.Location;

                    this.HideEveryNotUsedLabel();
                }

                // Row spacing is taken from the designer positions (46 - 24 = 22) before any label
                // moves. Labels are then restacked from the top by list order, so hidden labels
                // leave no gaps; for example, index 3 is placed at 24 + 22*3 = 90.
                int delta = this.lblStep1.Top - this.lblStepAspNet.Top;
                for (int i = 0; i < this.labels.Count; i++)
                {
                    this.labels[i].Top = this.lblStepAspNet.Top + delta * i;
                }


                this.Text = FormHeader + " v" + this.ServerVersion;
                this.CurrentShow();
                this.ChangeButtonsState();
                // Set after the first page is shown, so closing the window without pressing a
                // button reports cancel.
                this.Result = EnvDTE.wizardResult.wizardResultCancel;
                // If the share group box would extend past the fixed left panel width, it is
                // pulled to the left edge.
                if (grboxShare.Right > this.splitContainerVertical.SplitterDistance)
                    grboxShare.Left = 6;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }


            // Created outside the try block, so it starts even if page setup failed. System.Timers
            // events fire on a pool thread, which is why TimerEvent marshals to the UI thread.
            timer = new Timer(500);
            timer.Elapsed += TimerEvent;
            timer.Start();
        }

        private void TimerEvent(object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Invoke(new Action(Bring));

        }

        /// <summary>
        /// Runs once on the UI thread about half a second after load, bringing the dialog to the
        /// front and then stopping the timer.
        /// </summary>
        private void Bring()
        {
            this.BringToFront();
            timer.Stop();
            
        }

        /// <summary>
        /// Hides every label in the left panel that is not in labels. The share group box is not a
        /// Label and stays visible.
        /// </summary>
        private void HideEveryNotUsedLabel()
        {
            foreach (Control control in this.splitContainerVertical.Panel1.Controls)
            {
                Label label = control as Label;
                if (label != null)
                    if (!labels.Contains(label)) label.Visible = false;
            }
        }



        private string ServerVersion
        {
            get
            {
                string version = System.Reflection.Assembly.LoadFrom(this.Generator.Params.PathToGalsaZaWebDavDll).GetName().Version.ToString();
                version = version.TrimEnd('0');
                version = version.TrimEnd('.');
                return version;
            }
        }

        /// <summary>
        /// Pages are added to the right panel lazily, the first time they are shown. They are
        /// docked to fill it and start hidden.
        /// </summary>
        private void AddViewToContainer(Xstep control)
        {
            this.splitContainerVertical.Panel2.Controls.Add(control);
            control.Dock = DockStyle.Fill;
            control.Hide();
        }

        /// <summary>
        /// On the last page Next closes the form. Otherwise the current page must accept its
        /// settings before the wizard advances. Arriving at the final page starts generation; on
        /// success the wizard moves on to the share page.
        /// </summary>
        private void btnNext_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.ViewIsLast)
                {
                    this.Close();
                    return;
                }

                if (!this.CurrentView.SetSettings())
                    return;

                this.MoveNextView();

                if (this.CurrentView is StepFinal)
                {
                    if (this.generationFailed)
                    {
                        this.Close();
                        return;
                    }
                    // All three buttons are disabled while generation runs. Finish pumps UI
                    // messages meanwhile, so this keeps the user from clicking them during the
                    // run.
                    this.btnBack.Enabled = this.btnCancel.Enabled = this.btnNext.Enabled = false;
                    this.Finish();
                    if (this.Result == EnvDTE.wizardResult.wizardResultSuccess)
                    {
                        this.BringToFront();
                        this.MoveNextView();
                    }
                    else this.GenerationFailed();
                }

            }
            catch (Exception)
            {
                // Any exception, including one rethrown by Finish, leaves the form in the failed
                // state rather than propagating out of the click handler.
                this.GenerationFailed();
            }
        }

        private void GenerationFailed()
        {
            // Removes the share page that follows the current one, so the failure page becomes the
            // last page and the next Next click closes the form.
            if (this.NextView is TweetControl) views.RemoveAt(this.current + 1);
            this.Result = EnvDTE.wizardResult.wizardResultFailure;
            this.btnCancel.Enabled = true;
            this.btnCancel.Text = "&Close";
            this.generationFailed = true;
        }

        /// <summary>
        /// Hides the current page and unbolds its label, advances past any skipped page types, then
        /// shows the new page. Its Entering and SetButtons run before the shared button text and
        /// visibility are recomputed.
        /// </summary>
        private void MoveNextView()
        {
            this.CurrentHide();
            this.current++;
            while (TypesToSkip.Contains(this.CurrentView.GetType()))
            {
                this.current++;
            }
            this.CurrentShow();
            this.CurrentView.Entering();
            this.CurrentView.SetButtons(this.btnBack, this.btnNext, this.btnCancel);
            this.ChangeButtonsState();
        }

        private bool ViewIsFirst => this.current == 0;
        private bool ViewIsLast => this.current == views.Count - 1;
        /// <summary>
        /// Both accessors index views directly and throw if current is out of range.
        /// </summary>
        Xstep NextView => this.views[this.current + 1];
        Xstep CurrentView => this.views[this.current];


        /// <summary>
        /// Runs the generator on a task and polls it every 100 ms with Application.DoEvents, so the
        /// final page can repaint and take output while the UI thread waits. Reading task.Result
        /// rethrows a task failure into the catch block.
        /// </summary>
        private void Finish()
        {
            bool result;
            StepFinal view = this.CurrentView as StepFinal;
            if (view != null)
            {
                try
                {
                    this.SetViewCursor(new Control[] { view, this.panel1 }, Cursors.WaitCursor);
                    Task<bool> task = Task<bool>.Factory.StartNew(() => this.Generator.Generate(view));
                    while (!task.IsCompleted && !task.IsCanceled && !task.IsFaulted)
                    {
                        System.Threading.Thread.Sleep(100);
                        Application.DoEvents();
                    }
                    result = task.Result;
                }
                catch (Exception ex)
                {
                    // Reports the error in a message box and on the final page, then rethrows so
                    // btnNext_Click marks the generation as failed.
                    MessageBox.Show(this, ex.Message, FormHeader);
                    this.PrintMessage(view, ex.ToString());
                    this.PrintMessage(view, "-=============== ERROR ===============");
                    this.PrintMessage(view, "-END");
                    throw;
                }
                finally
                {
                    this.SetViewCursor(new Control[] { view, this.panel1 }, Cursors.Default);
                }

                // A false return from Generate gives cancel, which btnNext_Click then handles as a
                // failure.
                this.Result = result ? EnvDTE.wizardResult.wizardResultSuccess : EnvDTE.wizardResult.wizardResultCancel;
            }
        }

        /// <summary>
        /// Sets the cursor on each given control and its direct children only. Controls nested
        /// deeper keep their own cursor.
        /// </summary>
        private void SetViewCursor(IEnumerable<Control> controls, Cursor cursor)
        {
            foreach(Control control in controls)
            {
                control.Cursor = cursor;

                foreach (Control cntrl in control.Controls)
                {
                    cntrl.Cursor = cursor;
                }
            }
        }

        private void PrintMessage(StepFinal view, string message)
        {
            // BeginInvoke queues the call on the page's UI thread and returns without waiting, so
            // it works from any thread.
            view.BeginInvoke(new Action<string>(view.Forward), message);
        }

        /// <summary>
        /// Returns the first page whose exact type matches, or null when none does. Subclasses do
        /// not match.
        /// </summary>
        private Control GetControlByType(Type type)
        {
            foreach (Control control in this.views)
                if (control.GetType() == type) 
                    return control;
            return null;

        }

        /// <summary>
        /// Unlike MoveNextView, this does not call SetButtons on the page it returns to. Only the
        /// shared button state is recomputed.
        /// </summary>
        private void btnBack_Click(object sender, EventArgs e)
        {
            this.CurrentHide();
            this.current--;

            while (TypesToSkip.Contains(this.CurrentView.GetType()))
            {
                this.current--;
            }
            this.CurrentShow();

            this.CurrentView.Entering();

            this.ChangeButtonsState();
        }

        /// <summary>
        /// With the final page and share page always last, Count - 3 is the page just before the
        /// final one. For example, with 9 pages, index 6 shows Finish. At later indexes the text is
        /// left as it was.
        /// </summary>
        private void ChangeButtonsState()
        {
            if (this.current < this.views.Count - 3)
            {
                this.btnNext.Text = "&Next >";
            }
            else if (this.current == this.views.Count - 3)
            {
                this.btnNext.Text = "&Finish";
            }
            if (this.ViewIsFirst)
            {
                this.btnBack.Hide();
            }
            else if (!(this.CurrentView is StepFinal) && !this.ViewIsLast)
            {
                this.btnBack.Show();
            }
        }

        private void CurrentShow()
        {
            // The page is added to the panel on its first display; later displays only unhide it.
            if(!this.splitContainerVertical.Panel2.Controls.Contains(this.CurrentView))
                this.AddViewToContainer(this.CurrentView);
            this.CurrentView.Show();
            if (this.labels.Count > this.current)
            {
                // A new bold font is derived from the label's current font. The label index is
                // checked because the last pages have no label.
                this.labels[this.current].Font = new System.Drawing.Font(this.labels[current].Font, System.Drawing.FontStyle.Bold);
            }
            // Processes pending messages so the new page paints before any longer work starts.
            Application.DoEvents();
            this.BringToFront();
        }


        private void CurrentHide()
        {
            this.CurrentView.Hide();
            this.MakeCurrentFontRegular();
        }

        private void MakeCurrentFontRegular()
        {
            if (this.labels.Count > this.current)
            {
                this.labels[this.current].Font = new System.Drawing.Font(this.labels[current].Font, System.Drawing.FontStyle.Regular);
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // After a successful generation, closing keeps the success result; otherwise it
            // reports that the user backed out.
            if (Result != EnvDTE.wizardResult.wizardResultSuccess)
                Result = EnvDTE.wizardResult.wizardResultBackOut;
            this.Close();
        }

        public string ProjectPath => this.projectPath;

        public string ProjectFile
        {
            get => this.projectFile;
            set
            {
                this.projectFile = value;
                // The project folder is derived from the file path, for example
                // "C:\src\App\App.csproj" gives "C:\src\App". The storage-type page receives this
                // folder when the form loads.
                this.projectPath = Path.GetDirectoryName(this.projectFile);
            }
        }

        public GeneratorBase Generator { get; set; }

        public WebDav.ProcessingParams ProcessingParams
        {
            // Reads straight from Generator, so it throws if Generator has not been set.
            get { return this.Generator.Params; }
        }

        internal EnvDTE.Project Project { get; set; }

        private void WizardForm_HelpButtonClicked(object sender, CancelEventArgs e)
        {
            this.Help();
        }

        private void WizardForm_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            this.Help();
        }

        /// <summary>
        /// Opens the current page's help address through the shell. Any failure, such as having no
        /// handler for the address, is ignored.
        /// </summary>
        private void Help()
        {
            try
            {
                string helpUrl = this.CurrentView.HelpUri.ToString();
                System.Diagnostics.Process.Start(helpUrl);
            }
            catch { }
        }

        private void btnFb_Click(object sender, EventArgs e)
        {
            // Builds a feed-dialog share link as a query string. Only the caption and description
            // fragments have their spaces replaced with %20 before the link is opened in the
            // default browser.
            StringBuilder url = new StringBuilder();
            url.Append("https://www.facebook.com/dialog/feed?");
            url.Append("app_id=YOUR_FACEBOOK_APP_ID&");
            url.Append("link=https://developers.facebook.com/docs/reference/dialogs/&");
            url.Append("picture=http://www.vendor.example/images/server/facebook/logo_90.png&");
            url.Append("name=http://www.vendor.example/server/&");
            url.Append("caption=GalsaZa WebDAV server&".Replace(" ", "%20"));
            url.Append("description=The GalsaZa WebDAV Server Engine can publish data from file system, SQL database, Amazon S3, Azure or any DMS/CMS/CRM. Virtually any storage can be used to keep the files data and hierarchy. You are free to program any required files tree hierarchy.&".Replace(" ", "%20"));
            url.Append("redirect_uri=http://www.vendor.example/server/");
            System.Diagnostics.Process.Start(url.ToString());
        }

        private void btnGp_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start("https://plus.google.com/share?url=http://www.vendor.example/server/");
        }

    }
}
