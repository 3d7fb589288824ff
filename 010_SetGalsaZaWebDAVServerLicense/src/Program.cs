using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using GalsaZa.WebDAV.Server.Wizard5_6_3502_12;

namespace SetGalsaZaWebDAVServerLicense
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                // This application is part of a sample project and could not be run. 
                // This application is launched by the main installer after installation.
                // It launches LicenseWizard, which asks for a license and installs it.
                return 1;
            }

            // Ordinal match, so only the exact lowercase "license" opens the wizard.
            if (string.CompareOrdinal(args[0], "license") == 0)
            {
                try
                {
                    // Must be attached before RunRegWizard is first called, otherwise the wizard
                    // assembly can fail to load.
                    AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(currentDomain_AssemblyResolve);
                    System.Windows.Forms.Application.EnableVisualStyles();
                    System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);

                    RunRegWizard();
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.ToString());
                }

                // Returns 0 even when the wizard threw, so the installer sees success after the
                // message box.
                return 0;
            }

            // This application is part of a sample and could not be run. This application is launched by the main
            // installer after installation.
            return 0;
        }

        /// <summary>
        /// The assembly lookup so Wizard assembly is always found despite of the current directory.
        /// </summary>
        /// <remarks>
        /// In our case wizard lies in the same directory as this exe but the current directory may be irrelevant.
        /// </remarks>
        static System.Reflection.Assembly currentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            if (args.Name.StartsWith("GalsaZa.WebDAV.Server.Wizard", StringComparison.InvariantCultureIgnoreCase))
            {
                // Resolves against this exe's folder rather than the current directory; any wizard
                // version requested maps to the one unversioned dll there.
                string path = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
                path = Path.Combine(path, "GalsaZa.WebDAV.Server.Wizard.dll");
                return Assembly.LoadFrom(path);
            }

            // Returning null leaves every other assembly to the default lookup.
            return null;
        }

        /// <summary>
        /// Runs the registration wizard.
        /// </summary>
        private static void RunRegWizard()
        {
            // Kept in its own method so the wizard assembly is only needed when this method is
            // JIT-compiled, which happens after the resolve handler is attached.
            WebDavWizard.RegistrationRun();
        }
    }
}
