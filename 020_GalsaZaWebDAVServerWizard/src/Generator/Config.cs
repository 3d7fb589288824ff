/*
 * Resolves the locations of the bundled server DLL, the refactoring DLL and the sample model,
 * relative to the directory of the executing assembly. The server-DLL and sample-model paths are
 * computed on first read and then cached in static fields. The other paths are rebuilt on every
 * read.
 */
using System.IO;
using System.Reflection;

namespace GalsaZa.WebDAV.Server.Wizard.Generator
{
    /// <summary>
    /// Generator config
    /// </summary>
    class Config
    {
        /// <summary>
        /// Cached after the first read of PathToGalsaZaWebDavDll; null until then.
        /// </summary>
        static string pathToGalsaZaWebDavDll = null;
        /// <summary>
        /// Directory of the assembly that contains this code, so bundled files are found beside the
        /// installed wizard whatever the process's working directory is.
        /// </summary>
        public static string PathToCallingAssembly
        {
            get
            {
                return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            }
        }

        public static string PathToGalsaZaWebDavDll
        {
            get
            {
                if (!string.IsNullOrEmpty(pathToGalsaZaWebDavDll))
                    return pathToGalsaZaWebDavDll;

                // The relative subpath is not rooted, so Path.Combine appends it under the
                // assembly directory.
                string ret = Path.Combine(Config.PathToCallingAssembly, @"Server\bin\.Net 4.5.1\GalsaZa.WebDAV.Server.dll");
                pathToGalsaZaWebDavDll = ret;

                return ret;
            }
        }
        public static string PathToRefactoringEssentialsDll
        {
            get
            {
                return Path.Combine(Config.PathToCallingAssembly, @"Tools\RefactoringEssentials.dll");
            }
        }

        static string sampleModelPath = null;

        /// <summary>
        /// Same caching rule as PathToGalsaZaWebDavDll: computed on first access, then returned
        /// unchanged.
        /// </summary>
        public static string SampleModelPath
        {
            get
            {
                if (!string.IsNullOrEmpty(sampleModelPath))
                    return sampleModelPath;

                string ret = Path.Combine(Config.PathToCallingAssembly, @"VSWizardSampleModel");
                sampleModelPath = ret;

                return ret;
            }
        }

        /// <summary>
        /// Strips two path levels: "C:\a\b\c.dll" gives "C:\a\b" and then "C:\a".
        /// </summary>
        static string TwoFoldersHigher(string path)
        {
            return Path.GetDirectoryName(Path.GetDirectoryName(path));
        }
    }
}
