using EnvDTE;
using System;
using System.Collections.Generic;
using Microsoft.VisualStudio.Shell.Interop;

namespace GalsaZa.WebDAV.Server.Wizard
{
    public static class EnvDTEProjectExensions
    {
        public static List<Guid> GetProjectTypeGuids(this Project proj)
        {
            // WARNING: This method is obsolete but still used in this sample because of compatibility with VS2008. 
            // Please see the following topic for a compatible code sample: 
            // http://code.msdn.microsoft.com/Visual-Studio-Project-28fb7375/sourcecode?fileId=21591&pathId=20450024

            if (proj == null)
            {
                // A null project gives null, not an empty list.
                return null;
            }

            string result = "";
            object service = null;
            IVsHierarchy hierarchy = null;
            IVsAggregatableProject aggregatableProject = null;
            // Holds the HRESULT of the lookup; 0 means S_OK.
            int result2 = 0;

            service = GetService(proj.DTE, typeof(IVsSolution));

            IVsSolution solution = (IVsSolution)service;
            result2 = solution.GetProjectOfUniqueName(proj.UniqueName, out hierarchy);

            //if you want to know why we should QI for IVsAggregatableProject see the 
            //GetAggregateProjectTypeGuids method documentation
            //to know why we call it on the hierarchy, and not on the project
            if (result2 == 0)
            {
                // A hierarchy that does not aggregate project types is reported as a web
                // application alone.
                aggregatableProject = hierarchy as IVsAggregatableProject;
                if (aggregatableProject != null)
                {
                    aggregatableProject.GetAggregateProjectTypeGuids(out result);
                }
                else
                    return new List<Guid> { EnvDTEProjectType.WebApplication };
            }
            // The value is a ';'-separated list such as "{A};{B}", which gives two GUIDs. If the
            // lookup failed, result stays empty and so does the list.
            string[] guidsArray = result.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            List<Guid> guidsList = new List<Guid>(guidsArray.Length);
            foreach (string guidString in guidsArray)
                guidsList.Add(new Guid(guidString));
            return guidsList;
        }

        /// <summary>
        /// The type's GUID serves as both the service id and the requested interface id.
        /// </summary>
        private static object GetService(object serviceProvider, Type type)
        {
            return GetService(serviceProvider, type.GUID);
        }

        private static object GetService(object serviceProviderObject, Guid guid)
        {
            object serviceObject = null;
            Microsoft.VisualStudio.OLE.Interop.IServiceProvider serviceProvider = null;
            IntPtr serviceIntPtr;
            int hr = 0;

            Guid service = guid;
            Guid riid = service;
            serviceProvider = (Microsoft.VisualStudio.OLE.Interop.IServiceProvider)serviceProviderObject;
            // QueryService hands back an added reference. GetObjectForIUnknown takes its own, so
            // the pointer is released only after it has been wrapped.
            hr = serviceProvider.QueryService(ref service, ref riid, out serviceIntPtr);
            if (hr != 0)
            {
                // Throws only for failure HRESULTs. A non-zero success code falls through and null
                // is returned.
                System.Runtime.InteropServices.Marshal.ThrowExceptionForHR(hr);
            }
            else if (!serviceIntPtr.Equals(IntPtr.Zero))
            {
                serviceObject = System.Runtime.InteropServices.Marshal.GetObjectForIUnknown(serviceIntPtr);
                System.Runtime.InteropServices.Marshal.Release(serviceIntPtr);
            }
            return serviceObject;
        }

        /// <summary>
        /// This is very sample implementation it gets full path to the project using Properties.Item("FullPath").Value
        /// While this works in most cases in some cases this is incorrect.
        /// </summary>
        /// <returns></returns>
        public static string GetFullPath(this Project project)
        {
            //If project file exists return it's path
            if (!string.IsNullOrEmpty(project.FileName))
            {
                // An existing project file wins over the FullPath property.
                System.IO.FileInfo projFileInfo = new System.IO.FileInfo(project.FileName);
                if (projFileInfo.Exists)
                    return projFileInfo.FullName;
            }
            
            // FullPath is the project folder, not the project file.
            string fullPath = project.Properties.Item("FullPath").Value.ToString();

            //For C# projects append the project file name to the project folder
            if (project.FullName.EndsWith(".csproj", StringComparison.InvariantCultureIgnoreCase))
            {
                fullPath = System.IO.Path.Combine(fullPath, System.IO.Path.GetFileName(project.FullName));
            }
            else
            {
                // Always end with a single slash to be consistent for later tests
                fullPath = fullPath.TrimEnd('\\') + "\\";
            }

            // Returns a .csproj file path, or a folder path ending in exactly one backslash, such
            // as "C:\Site\".
            return fullPath;
        }
    }
}
