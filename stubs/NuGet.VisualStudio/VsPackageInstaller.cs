// Stand-in for NuGet's installer service in Visual Studio (NuGet.VisualStudio), which no package
// serves: records each package asked for, in order; the Visual Studio stand-in exports it.
using System.Collections.Generic;

namespace NuGet.VisualStudio
{
    public class VsPackageInstaller : IVsPackageInstaller
    {
        /// <summary>"project: id version" for each call.</summary>
        public readonly List<string> Installed = new List<string>();

        public void InstallPackage(string source, EnvDTE.Project project, string packageId, string version, bool ignoreDependencies)
        {
            Installed.Add(project.Name + ": " + packageId + " " + version);
        }
    }
}
