using Microsoft.VisualStudio.Shell;

namespace GalsaZa.WebDAV.Server.Wizard {
    /// <summary>
    /// <para>
    /// This class is needed to create required ApplicationInfo attribute required for VSIX manifest.
    /// After the build is complete please change hidden back by replacing [PackageRegistration(UseManagedResourcesOnly = true)]
    /// with [PackageRegistration(UseManagedResourcesOnly = true, RegisterUsing = RegistrationMethod.Assembly)]
    /// The problem with the following property is that this assembly will be registered as VSIX plugin.
    /// </para>
    /// </summary>
    [PackageRegistration(UseManagedResourcesOnly = true)]
    public class TempVsixRegistration
    {
    }
}
