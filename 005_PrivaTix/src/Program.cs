/*
 * Runs as a command-line installer step that registers a wizard assembly. It shows a tiny
 * borderless form, splits its one argument at '@' into two paths and passes them to
 * RegisterWizard. RegisterWizard picks a wizard folder by which TextTemplating versions are in the
 * GAC, and stores the install folder in the registry under the server's version number. It then
 * launches regasm /codebase on the wizard DLL. Progress lines and caught exceptions are appended
 * to a log file rather than rethrown.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;

namespace PrivaTix
{
    static class Program
    {
        static readonly string windir = Path.GetDirectoryName(System.Environment.GetFolderPath(System.Environment.SpecialFolder.System));
        /// <summary>
        /// Each GAC_MSIL subfolder is named after an assembly, which DoesAssemblyExistsInGac relies
        /// on.
        /// </summary>
        static readonly string gacDir = Path.Combine(windir, @"Microsoft.NET\assembly\GAC_MSIL");

        private static Form mainForm;

        [STAThread]
        static int Main(string[] args)
        {
            mainForm = new Form();
            mainForm.FormBorderStyle = FormBorderStyle.None;
            mainForm.Load += new EventHandler(mainForm_Load);
            mainForm.Show();
            mainForm.Size = new System.Drawing.Size(3, 3);
            // Returns exit code 1 without registering when no argument is passed.
            if (args.Length < 1)
                return 1;

            // The argument is expected in the form installPath@binaryPath.
            string[] paths = args[0].Split('@');
            RegisterWizard(paths[0], paths[1]);
            return 0;
        }

        static void mainForm_Load(object sender, EventArgs e)
        {
            // Keeps the borderless 3x3 form up for two seconds, then closes the first open form.
            System.Threading.Thread.Sleep(2000);
            Application.OpenForms[0].Close();
        }

        public static void RegisterWizard(string installPath, string binaryPath)
        {
            try
            {
                WriteFile(DateTime.Now.ToString("u") + Environment.NewLine + Environment.OSVersion.VersionString);

                bool textTemplating11 = DoesAssemblyExistsInGac("Microsoft.VisualStudio.TextTemplating.11.0");
                bool textTemplating12 = DoesAssemblyExistsInGac("Microsoft.VisualStudio.TextTemplating.12.0");
                bool textTemplating14 = DoesAssemblyExistsInGac("Microsoft.VisualStudio.TextTemplating.14.0");
                WriteFile("textTemplating11 = " + textTemplating11);
                WriteFile("textTemplating12 = " + textTemplating12);
                WriteFile("textTemplating14 = " + textTemplating14);

                // The newest version found wins: with 14.0 and 12.0 both present, a path
                // containing VSWizard\ becomes VSWizard14\. The replace only matches when VSWizard
                // is followed by a backslash.
                if (textTemplating14)
                {
                    binaryPath = binaryPath.Replace(@"VSWizard\", @"VSWizard14\");
                    WriteRegistry(binaryPath);
                }
                else if (textTemplating12)
                {
                    binaryPath = binaryPath.Replace(@"VSWizard\", @"VSWizard12\");
                    WriteRegistry(binaryPath);
                }
                else if (textTemplating11)
                {
                    binaryPath = binaryPath.Replace(@"VSWizard\", @"VSWizard11\");
                    WriteRegistry(binaryPath);
                }
                else
                {
                    WriteRegistry(binaryPath);
                }

                string fileName = Path.Combine(binaryPath, "GalsaZa.WebDAV.Server.Wizard.dll");

                string regasmPath = Path.Combine(windir, @"Microsoft.NET\Framework\v4.0.30319\regasm.exe");
                // Falls back to the 2.0 framework regasm when the 4.0 one is missing; regasm is
                // started without waiting for it to finish.
                if (!File.Exists(regasmPath))
                {
                    regasmPath = regasmPath.Replace("v4.0.30319", "v2.0.50727"); // for .NET 2.0 in case .NET 4.0 not installed
                }
                ProcessStartInfo start = new ProcessStartInfo(regasmPath, " /codebase \"" + fileName + "\"");
                start.CreateNoWindow = true;
                Process.Start(start);
            }
            catch (Exception ex)
            {
                WriteFile(ex.ToString());
            }
        }

        static bool DoesAssemblyExistsInGac(string name)
        {
            // Matches subfolder names against the assembly name; this throws if the GAC folder is
            // missing, and RegisterWizard's catch logs it.
            return Directory.GetDirectories(gacDir, name).Length > 0;
        }

        static void WriteRegistry(string path)
        {
            using (RegistryKey softwareKey = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\GalsaZa\WebDAV Server Engine .NET"))
            {
                // The value's data is the folder one level above the wizard binaries; its name is
                // the server version, read from one level further up.
                DirectoryInfo path_di = new DirectoryInfo(path).Parent;
                if (path_di != null)
                {
                    string basePath = path_di.FullName; //install folder
                    if (softwareKey != null)
                    {
                        softwareKey.SetValue(GetServerVersionNumber(basePath), basePath);
                    }
                }
            }
        }

        static string GetServerVersionNumber(string path)
        {
            // On any failure the error is logged and null is returned as the version.
            string serverBasePath = new DirectoryInfo(path).Parent.FullName;
            string sVersionNumber = null;
            try
            {
                string assemblyPath = Path.Combine(serverBasePath, @"Server\bin\.Net 3.5\GalsaZa.WebDAV.Server.dll");
                Version version = Assembly.LoadFrom(assemblyPath).GetName().Version;
                sVersionNumber = version.ToString();
                if (sVersionNumber.EndsWith(".0"))
                {
                    sVersionNumber = sVersionNumber.TrimEnd('0').TrimEnd('.');
                }
            }
            catch (Exception ex)
            {
                WriteFile(ex.ToString());
            }
            return sVersionNumber;
        }

        static void WriteFile(string s)
        {
            // Each call opens the log in the user's documents folder, creating it if absent,
            // appends one line and closes it.
            FileInfo file = new FileInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "galsaza_install_log.txt"));
            using (StreamWriter sw = file.AppendText())
            {
                sw.WriteLine(s);
            }
        }
    }
}
