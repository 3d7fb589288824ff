using System;
using System.IO;
using EnvDTE;
using GalsaZa.Mono.Tests.Wizard;
using GalsaZa.WebDAV.Server.Wizard.Forms;
using GalsaZa.WebDAV.Server.Wizard.Generator;
using VisualStudio.StandIn;

namespace GalsaZa.Mono.Tests.VisualStudio
{
    /// <summary>
    /// A Visual Studio stand-in with an existing web application open, and the generation step of
    /// the wizard (Finish runs the generator with the progress view).
    /// </summary>
    static class Studio
    {
        public static string NewFolder()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "vs-" + Guid.NewGuid().ToString("N"))).FullName;
        }

        /// <summary>Copies tests/data/VisualStudio/WebApp to a new solution folder, opens it and selects it.</summary>
        public static Project OpenWebApp(VisualStudioHost vs)
        {
            string solution = NewFolder(), folder = Path.Combine(solution, "WebApp");
            Directory.CreateDirectory(folder);
            foreach (string file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "VisualStudio", "WebApp")))
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
            vs.Solution.Create(solution, "WebApp");
            Project project = vs.Solution.AddFromFile(Path.Combine(folder, "WebApp.csproj"), false);
            vs.Select(project);
            return project;
        }

        /// <summary>What the wizard's Finish does: Generate with the progress view.</summary>
        public static bool Generate(GeneratorBase generator)
        {
            StepFinal view = new StepFinal(new Uri("http://help.example/"));
            IntPtr handle = view.Handle;
            return generator.Generate(view);
        }
    }
}
