using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace GalsaZa.WebDav.Server.SampleGenerator
{
    /// <summary>
    /// Recursively lists files and, on request, folders under a directory.
    /// </summary>
    public static class FileEnumerator
    {
        /// <summary>
        /// Enumerates all directories and subdirectories for specified search pattern.
        /// </summary>
        /// <param name="directory">Directory to enumerate.</param>
        /// <param name="extensions">File extensions to include in enumeration. This parameter can be <b>null</b>.</param>
        /// <param name="includeDirectories">Whether to include directories to result.</param>
        /// <returns>Enumerates all the files for given directory.</returns>
        public static IEnumerable<string> EnumerateDirectory(string directory, string[] extensions, bool includeDirectories = false)
        {
            foreach (string file in Directory.GetFiles(directory))
            {
                string extension = Path.GetExtension(file);
                // Extensions are compared exactly and case-sensitively and must include the dot,
                // for example ".cs"; null means every file.
                if (extensions == null || extensions.Any(candidate => candidate == extension))
                {
                    yield return file;
                }
            }

            // Each folder is yielded before its contents, and the files of a folder come before
            // its subfolders.
            foreach (string dir in Directory.GetDirectories(directory))
            {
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
