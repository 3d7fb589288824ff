/*
 * Shows WizardForm on an STA thread and walks its steps by clicking Next, reading the current step
 * from the form's private "views" list and "current" index. Choices are set on each step's private
 * controls. The tests then check the ProcessingParams the form builds and the view it hands the
 * generator at Finish. RecordingGenerator only records that view, while the existing-project and
 * listener tests use real generators writing into temp folders. One further test reads the wizard
 * texts with the framework's ResourceReader. Another checks that an empty storage folder keeps the
 * wizard on its step with RS.SpecifyFolder shown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using System.Xml.Linq;
using EnvDTE;
using GalsaZa.WebDav.Server.SampleGenerator;
using GalsaZa.WebDAV.Server.Wizard;
using GalsaZa.WebDAV.Server.Wizard.Forms;
using GalsaZa.WebDAV.Server.Wizard.Generator;
using GalsaZa.Mono.Tests.VisualStudio;
using VisualStudio.StandIn;
using Xunit;

namespace GalsaZa.Mono.Tests.Wizard
{
    public class WizardFormTests
    {
        /// <summary>
        /// Generator handed to the form by the test: it records the view it gets at Finish.
        /// </summary>
        class RecordingGenerator : GeneratorBase
        {
            /// <summary>
            /// Stays null until the form's Finish calls Generate.
            /// </summary>
            public object View;

            public RecordingGenerator()
            {
                // Each instance gets its own temp folder, so runs never share a root folder.
                Params.ProjectRootFolder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "wizard-" + Guid.NewGuid())).FullName;
                // Points at the file of the loaded assembly that holds LicenseValidator.
                Params.PathToGalsaZaWebDavDll = typeof(GalsaZa.WebDAV.Server.License.LicenseValidator).Assembly.Location;
            }

            public override bool Generate(object view)
            {
                View = view;
                // Writes nothing and reports success, so the form finishes as though generation
                // worked.
                return true;
            }
        }

        static WizardForm Open(WizardType type, GeneratorBase generator, Project project = null)
        {
            // Generator and Project are set before Show.
            WizardForm form = new WizardForm(type) { Generator = generator, Project = project };
            form.Show();
            // Pumping 700 ms lets the form load and paint its first step.
            Ui.Pump(700);
            return form;
        }

        static Xstep Current(WizardForm form)
        {
            // The step at index "current" in the form's "views" list.
            return Ui.Get<List<Xstep>>(form, "views")[Ui.Get<int>(form, "current")];
        }

        static Xstep Next(WizardForm form)
        {
            // After the click, pumping 100 ms lets the step change; if validation refuses, the
            // same step comes back.
            Ui.Get<Button>(form, "btnNext").PerformClick();
            Ui.Pump(100);
            return Current(form);
        }

        [Fact]
        public void WizardTextsReadWithTheFrameworksOwnResourceReader()
        {
            // a host without this runner's binding redirects, such as the README's csharp start, has only this reader
            using (Stream stream = typeof(RS).Assembly.GetManifestResourceStream("GalsaZa.WebDAV.Server.Wizard.RS.resources"))
            using (ResourceReader reader = new ResourceReader(stream))
                Assert.Contains(reader.Cast<System.Collections.DictionaryEntry>(), e => (string)e.Key == "SpecifyFolder");
        }

        [Fact]
        public void NewWebDavProjectWalksEveryStepAndHandsTheChoicesToTheGenerator()
        {
            Ui.Run(() =>
            {
                RecordingGenerator generator = new RecordingGenerator();
                WizardForm form = Open(WizardType.WebDAVServer, generator);

                Xstep step = Current(form);
                Assert.IsType<EngineAndGSuite>(step);
                Ui.Get<CheckBox>(step, "cbGSuite").Checked = false;

                step = Next(form);
                Assert.IsType<Step1Control>(step);
                Ui.Get<RadioButton>(step, "rbLeaveBlank").Checked = true;

                step = Next(form);
                Assert.IsType<Step2Control>(step);
                Ui.Get<CheckBox>(step, "ckBoxQuota").Checked = true;
                // Ticking DeltaV is what puts the DeltaVOptionsControl step next.
                Ui.Get<CheckBox>(step, "ckBoxDeltav").Checked = true;

                step = Next(form);
                Assert.IsType<DeltaVOptionsControl>(step);
                Ui.Get<RadioButton>(step, "rbAllowAutoVersioning").Checked = true;
                Ui.Get<RadioButton>(step, "rbCheckOutUpdate").Checked = true;

                step = Next(form);
                Assert.IsType<Step3Control>(step);
                Ui.Get<CheckBox>(step, "ckBoxResumableUpload").Checked = false;

                step = Next(form);
                Assert.IsType<Step4Control>(step);
                Ui.Get<RadioButton>(step, "rbDigest").Checked = true;

                step = Next(form);
                Assert.IsType<Step5Control>(step);
                // On the last step before Finish, the Next button reads "&Finish", where & marks
                // the access key.
                Assert.Equal("&Finish", Ui.Get<Button>(form, "btnNext").Text);
                Ui.Get<RadioButton>(step, "rbVueJs").Checked = true;

                // This Next calls Generate with the StepFinal view, then shows TweetControl.
                Assert.IsType<TweetControl>(Next(form));
                Assert.IsType<StepFinal>(generator.View);
                Assert.Equal(wizardResult.wizardResultSuccess, form.Result);

                ProcessingParams p = form.ProcessingParams;
                Assert.False(p.GSuite);
                Assert.Equal(StorageType.Blank, p.Storage);
                Assert.False(p.PopulateWithSampleData);
                // Class2 is asserted true although no step in this walk set it.
                Assert.True(p.Quota && p.DeltaV && p.Class2);
                Assert.Equal(AutoVersionMode.CheckOut, p.AutoVersionMode);
                Assert.False(p.ResumableUpload);
                // MicrosoftExtensions ends true without being touched here.
                Assert.True(p.MicrosoftExtensions);
                Assert.Equal(AuthenticationType.Digest, p.AuthenticationType);
                Assert.Equal(ClientUIDemoPageType.VueJs, p.ClientUIDemoPageType);
                form.Close();
            });
        }

        [Fact]
        public void NewCalDavCardDavProjectWalksEveryStepAndHandsTheChoicesToTheGenerator()
        {
            Ui.Run(() =>
            {
                RecordingGenerator generator = new RecordingGenerator();
                WizardForm form = Open(WizardType.CalDAVCardDAVServer, generator);

                Xstep step = Current(form);
                Assert.IsType<StepCalDavCardDav>(step);
                // Unticking CardDAV leaves CalDav true and CardDav false.
                Ui.Get<CheckBox>(step, "cbxCardDav").Checked = false;

                step = Next(form);
                Assert.IsType<CalDavCardDavStorageTypeControl>(step);
                Ui.Get<RadioButton>(step, "rbLeaveBlank").Checked = true;

                step = Next(form);
                Assert.IsType<CalDavCardAuthModeStep>(step);
                Ui.Get<RadioButton>(step, "rbDigest").Checked = true;

                Assert.IsType<TweetControl>(Next(form));
                Assert.IsType<StepFinal>(generator.View);

                ProcessingParams p = form.ProcessingParams;
                Assert.True(p.CalDav);
                Assert.False(p.CardDav);
                Assert.Equal(StorageType.Blank, p.Storage);
                // ACL and the custom GET handler come out on, and Class2, DeltaV and Microsoft
                // extensions off, though no step for them was shown.
                Assert.True(p.ACL && p.AddCustomGetHandler);
                Assert.False(p.Class2 || p.DeltaV || p.MicrosoftExtensions);
                Assert.Equal(AuthenticationType.Digest, p.AuthenticationType);
                form.Close();
            });
        }

        [Fact]
        public void ExistingProjectWalksEveryStepToFinish()
        {
            Ui.Run(() =>
            {
                Project project = Studio.OpenWebApp(new VisualStudioHost("15.0"));
                // what Connect.Exec hands the form once a licence is in hand
                AddToExistingProjectGenerator generator = new AddToExistingProjectGenerator(project, "licence-text", false);
                WizardForm form = Open(WizardType.WebDAVServer, generator, project);

                // An existing project starts with StepAspNetControl, before EngineAndGSuite.
                Assert.IsType<StepAspNetControl>(Current(form));
                Assert.IsType<EngineAndGSuite>(Next(form));
                Xstep step = Next(form);
                Assert.IsType<Step1Control>(step);
                Ui.Get<RadioButton>(step, "rbLeaveBlank").Checked = true;
                Assert.IsType<Step2Control>(Next(form));
                step = Next(form);
                Assert.IsType<Step3Control>(step);
                Ui.Get<CheckBox>(step, "ckBoxCustomGetHandler").Checked = false; // its npm step needs cmd.exe
                Assert.IsType<AuthModeStepForExistingProject>(Next(form));
                Assert.True(form.Visible); // its captions painted
                Assert.IsType<Step5Control>(Next(form));
                // StartAction is the step after Step5Control on this path, and Finish follows it.
                Assert.IsType<StartAction>(Next(form));

                Assert.IsType<TweetControl>(Next(form));
                Assert.Equal(wizardResult.wizardResultSuccess, form.Result);
                // The real generator ran: the project file now lists the generated settings file.
                Assert.Contains(@"WebDAVServerImpl\DavSettings.cs", File.ReadAllText(project.FullName));
                form.Close();
            });
        }

        [Fact]
        public void ListenerTemplateGivesAListenerProject()
        {
            Ui.Run(() =>
            {
                string location = Path.Combine(Studio.NewFolder(), "MyDav");
                // what WebDavWizard.Execute hands on for the "Listener" template once a licence is in hand
                NewProjectGenerator generator = new NewProjectGenerator(new VisualStudioHost("15.0").Dte, "MyDav", location, "MySolution", "4.6.1",
                    "licence-text", HostingEnvironment.Listener, LanguageType.CSharp, false);
                // the listener step's load fails under Mono (its WPF twin does not load), and the form shows that in a message box
                Timer driver = Ui.Drive(() =>
                {
                    Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => !(f is WizardForm));
                    box?.Close();
                    return box != null;
                });
                WizardForm form = Open(WizardType.WebDAVServer, generator);
                // Stopped so it cannot close forms that open later.
                driver.Stop();
                Assert.IsType<StepListenerControl>(Current(form));
                form.Close();

                // Generation runs separately after the form is closed, with the choices set on the
                // generator directly.
                generator.Params.Storage = StorageType.Ntfs;
                generator.Params.RepositoryPath = Path.Combine(location, "Storage");
                Assert.True(Studio.Generate(generator));
                XNamespace x = "http://schemas.microsoft.com/developer/msbuild/2003";
                // Listener hosting gives an Exe project, where the IIS test in NewProjectTests
                // gets Library.
                Assert.Equal("Exe", XDocument.Load(Path.Combine(location, "MyDav.csproj")).Descendants(x + "OutputType").Single().Value);
            });
        }

        [Fact]
        public void StorageStepWithoutAFolderKeepsTheWizardOnThatStep()
        {
            Ui.Run(() =>
            {
                WizardForm form = Open(WizardType.WebDAVServer, new RecordingGenerator());
                Xstep step = Next(form);
                Assert.IsType<Step1Control>(step);
                // Clears the storage folder path before asking for the next step.
                Ui.Get<TextBox>(step, "tbFileStorageLocation").Text = "";

                // Same checks identity: the step instance is unchanged, so the wizard did not move
                // on.
                Assert.Same(step, Next(form));
                Assert.Equal(RS.SpecifyFolder, Ui.Get<Label>(step, "lblPathError").Text);
                form.Close();
            });
        }
    }
}
