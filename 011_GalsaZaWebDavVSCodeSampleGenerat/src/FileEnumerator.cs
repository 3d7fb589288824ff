using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GalsaZa.WebDav.VSCode.SampleGenerator
{
    /// <summary>
    /// Enumerates files in a directories filtering them by file extension.
    /// </summary>
    public static class FileEnumerator
    {
        /// <summary>
        /// Enumerate Files Recursively.
        /// </summary>
        /// <param name="directory">Root directory.</param>
        /// <param name="extensions">null  to enumerate all files.</param>
        /// <param name="includeDirectories">if to include directories.</param>
        /// <returns>List of file full paths.</returns>
        public static IEnumerable<string> EnumerateDirectory(string directory, string[] extensions = null, bool includeDirectories = false)
        {
            // Files in the current folder.
            foreach (string file in Directory.GetFiles(directory))
            {
                string extension = Path.GetExtension(file);
                // Extensions include the dot and match case-sensitively, for example ".cs" matches
                // "a.cs" but not "a.CS".
                if (extensions == null || extensions.Any(a => a == extension))
                {
                    yield return file;    
                }
            }

            // Enumerating directories.
            foreach (string dir in Directory.GetDirectories(directory))
            {
                // A directory is listed before its contents, so callers can create it before its
                // files.
                if (includeDirectories)
                {
                    yield return dir;
                }
                foreach (string file in EnumerateDirectory(dir, extensions, includeDirectories))
                {
                    yield return file;
                }
            }
        }
    }
}
