/*
 * Implements the new-project wizard for the WebDAV sample. Execute reads the hosting environment,
 * CalDAV-only flag and language from CustomParams, and the name, location, directory and framework
 * from ContextParams. It then gets a license, builds a NewProjectGenerator, adjusts its DLL path
 * with Connect.SetCorrectDotNetVersionBinFolder and shows a WizardForm whose Result becomes the
 * wizard result. A missing license or a framework below 4.5.1 backs out before the form is shown,
 * and any exception is reported and returns failure.
 */
using System;
using EnvDTE;
using System.Windows.Forms;
using GalsaZa.WebDav.Server.SampleGenerator;
using GalsaZa.WebDAV.Server.Wizard;
using System.Runtime.InteropServices;
using GalsaZa.WebDAV.Server.Wizard.Forms;
using GalsaZa.WebDAV.Server.Wizard.Generator;
using LicenseManager = GalsaZa.WebDAV.Server.Wizard.RegistrationWizard.LicenseManager;

namespace GalsaZa.WebDAV.Server.Wizard5_6_3502_12
{
    /// <summary>
    /// Creates new Web Project (project of a Web Site)
    /// </summary>
    [ComVisible(true), Guid("82FB4235-2020-4A1B-A444-99D8F300FCE5")]
    public class WebDavWizard : IDTWizard
    {
        /// <summary>Implements the Execute method of the IDTWizard interface.</summary>        
        #region IDTWizard Members
        [
            ComVisible(true)
        ]
        public void Execute(object Application, IntPtr hwndOwner, ref object[] ContextParams, ref object[] CustomParams, ref wizardResult retval)
        {
            try
            {
                HostingEnvironment environment = HostingEnvironment.IIS;
                LanguageType language = LanguageType.CSharp;
                bool calDavOnly = false;
             
                if (CustomParams.Length > 0)
                {
                    // "Listener" and "CalDav.Listener" select Listener, "NetCore" selects NetCore, and
                    // any other value selects IIS. The two CalDav values also limit the form
                    // to CalDAV/CardDAV.
                    environment = CustomParams[0].Equals("Listener") || CustomParams[0].Equals("CalDav.Listener") ? 
                        HostingEnvironment.Listener : (CustomParams[0].Equals("NetCore") ? HostingEnvironment.NetCore : HostingEnvironment.IIS);
                    calDavOnly  = CustomParams[0].Equals("CalDav") || CustomParams[0].Equals("CalDav.Listener");
                    // The second custom parameter is read only when a first one exists; only the
                    // exact value "VB" picks Visual Basic, anything else keeps C#.
                    if (CustomParams.Length > 1 && CustomParams[1].Equals("VB"))
                        language = LanguageType.VisualBasic;
                }

                string license = LicenseManager.GetLicense(false);
                // A null license stops the wizard with a back-out result before the form is
                // created.
                if (license == null)
                {
                    retval = wizardResult.wizardResultBackOut;
                    return;
                }

                WizardForm frm = new WizardForm(calDavOnly ? WizardType.CalDAVCardDAVServer : WizardType.WebDAVServer);
                //Fill form fields with wizard data
                string projectName = ContextParams[1].ToString();
                // ContextParams is read by fixed position: index 1 name, 2 location, 5 directory,
                // 7 framework version; a shorter array throws and ends as a failure.
                string location = ContextParams[2].ToString();
                string directoryName = ContextParams[5].ToString();
                string frameworkVersion = ContextParams[7].ToString();

                // Plain string comparison: "4.6" sorts after "4.5.1" and passes, while "4.5" is a
                // prefix of it and fails.
                if (frameworkVersion.CompareTo("4.5.1") < 0)
                {
                    MessageBox.Show("Only .NET 4.5.1 and higher is supported.", WizardForm.FormHeader);
                    retval = wizardResult.wizardResultBackOut;
                    return;
                }

                // Example: location "C:\Src" and name "Site" in C# give "C:\Src\Site.csproj".
                frm.ProjectFile = System.IO.Path.Combine(location, projectName + (language == LanguageType.VisualBasic ? ".vbproj" : ".csproj"));
                frm.Generator = new NewProjectGenerator((Application as DTE), projectName, location, directoryName, frameworkVersion, license, environment, language, calDavOnly);
                Connect.SetCorrectDotNetVersionBinFolder(frm.Generator.Params);
                frm.ShowDialog();
                retval = frm.Result;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                retval = wizardResult.wizardResultFailure;
            }
        }

        #endregion

        /// <summary>
        /// Calls GetLicense with true rather than the false that Execute passes, and ignores the
        /// returned license.
        /// </summary>
        public static void RegistrationRun()
        {
            LicenseManager.GetLicense(true);
        }
    }



}
