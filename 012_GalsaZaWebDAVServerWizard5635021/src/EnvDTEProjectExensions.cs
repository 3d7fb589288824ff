/*
 * Reads Visual Studio project metadata for the add-in's command and wizard code.
 * GetProjectTypeGuids goes from a project's DTE object, through the IVsSolution service found by
 * GetService, to its IVsHierarchy and IVsAggregatableProject, and returns the type GUID list that
 * Connect.QueryStatus checks before enabling the menu commands. GetFullPath builds the project
 * path that Connect.Exec hands to the wizard form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell.Interop;
using EnvDTE;
using System.IO;

namespace GalsaZa.WebDAV.Server.Wizard5_6_3502_12
{
    internal static class EnvDTEProjectExensions
    {
        /// <summary>
        /// Returns list of project type guids defined for project
        /// </summary>
        /// <param name="proj">Project object</param>
        /// <returns>List of project type guids or null</returns>
        public static List<Guid> GetProjectTypeGuids(this Project proj)
        {
            // A null project gives null, but a project whose GUIDs cannot be read gives an empty
            // list, so the two cases look different to callers.
            if (proj == null)
            {
                return null;
            }

            string projectTypeGuids = "";
            object service = null;
            IVsSolution solution = null;
            IVsHierarchy hierarchy = null;
            IVsAggregatableProject aggregatableProject = null;
            int result = 0;

            service = GetService(proj.DTE, typeof(IVsSolution));
            solution = (IVsSolution)service;

            // Zero is S_OK; any other HRESULT skips the aggregatable-project query and ends in the
            // empty-list return.
            result = solution.GetProjectOfUniqueName(proj.UniqueName, out hierarchy);

            if (result == 0)
            {
                aggregatableProject = (IVsAggregatableProject)hierarchy;
                result = aggregatableProject.GetAggregateProjectTypeGuids(out projectTypeGuids);
            }

            if (result != 0 || string.IsNullOrEmpty(projectTypeGuids))
            {
                return new List<Guid>();
            }

            // The aggregate string is semicolon separated, so two GUIDs joined by ';' yield a list
            // of two; a malformed entry makes new Guid throw FormatException.
            string[] webProjectTypeGuids = projectTypeGuids.Split(';');
            List<Guid> webProjectTypeGuidList = new List<Guid>(webProjectTypeGuids.Length);
            foreach (string webProjectTypeGuid in webProjectTypeGuids)
                webProjectTypeGuidList.Add(new Guid(webProjectTypeGuid));

            return webProjectTypeGuidList;
        }
        private static object GetService(object serviceProvider, Type type)
        {
            return GetService(serviceProvider, type.GUID);
        }

        private static object GetService(object serviceProviderObject, Guid guid)
        {
            object service = null;
            IntPtr serviceIntPtr;
            int hr = 0;
            Guid SID_SVsSolution = guid;
            Guid IID_IUnknown = SID_SVsSolution;

            // Ask service provider for the service
            Microsoft.VisualStudio.OLE.Interop.IServiceProvider serviceProvider = (Microsoft.VisualStudio.OLE.Interop.IServiceProvider)serviceProviderObject;

            hr = serviceProvider.QueryService(ref SID_SVsSolution, ref IID_IUnknown, out serviceIntPtr);

            // A failing HRESULT becomes an exception, while success with a zero pointer returns
            // null.
            if (hr != 0)
            {
                Marshal.ThrowExceptionForHR(hr);
            }
            else if (!serviceIntPtr.Equals(IntPtr.Zero))
            {
                // Get an object from the pointer
                service = Marshal.GetObjectForIUnknown(serviceIntPtr);
                // GetObjectForIUnknown holds its own reference, so the reference handed out by
                // QueryService is released here.
                Marshal.Release(serviceIntPtr);
            }
            return service;
        }

        // Combines the path and file name into full path for webistes and web applications
        public static string GetFullPath(this Project project)
        {
            string path = project.Properties.Item("FullPath").Value.ToString();
            //WebApplication for csharp contains c:\...project.csproj
            if (project.FullName.EndsWith(".csproj", StringComparison.InvariantCultureIgnoreCase))
            {
                // Example: FullPath "C:\Src\App\" and FullName ending "App.csproj" give
                // "C:\Src\App\App.csproj".
                path = Path.Combine(path, Path.GetFileName(project.FullName));
            }
            else
            {
                // Website paths end in exactly one backslash: "C:\Sites\Web" and "C:\Sites\Web\\"
                // both become "C:\Sites\Web\".
                path = path.TrimEnd('\\') + "\\";
            }
            return path;
        }

    }
}
