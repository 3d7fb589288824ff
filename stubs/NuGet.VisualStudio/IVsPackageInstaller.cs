// Stand-in for NuGet's Visual Studio service interface (NuGet.VisualStudio), which no package
// serves here. Holds only the member the wizard calls; a Visual Studio stand-in implements it.
namespace NuGet.VisualStudio
{
    /// <summary>Installs a NuGet package into a project open in Visual Studio.</summary>
    public interface IVsPackageInstaller
    {
        void InstallPackage(string source, EnvDTE.Project project, string packageId, string version, bool ignoreDependencies);
    }
}
