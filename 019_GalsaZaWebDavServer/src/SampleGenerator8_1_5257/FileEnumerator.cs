using System.IO;
using System.Collections.Generic;
using System.Linq;

namespace GalsaZa.WebDav.Server.SampleGenerator8_1_5257
{
    /// <summary>
    /// Recursively gets all files in diretory.
    /// </summary>
    public static class FileEnumerator
    {
        /// <summary>
        /// Gets all files in directory that match given extension.
        /// </summary>
        /// <param name="directory">Direcotry from where to start enumerate..</param>
        /// <param name="extensions">File extentions. Example: ".txt".</param>
        /// <param name="includeDirectories">Set to True if need to enumetare directories as well as files.</param>
        public static IEnumerable<string> EnumerateDirectory(string directory, string[] extensions, bool includeDirectories)
        {
            // A null extensions list returns every file; matching is exact and case sensitive,
            // e.g. ".TXT" does not match ".txt".
            foreach (var file in Directory.GetFiles(directory))
            {
                string extension = Path.GetExtension(file);
                if (extensions == null || extensions.Any(ext => ext == extension))
                    yield return file;
            }

            // Folders are listed after the files of their parent and before their own contents.
            foreach (var dir in Directory.GetDirectories(directory))
            {
                if (includeDirectories)
                    yield return dir;
                foreach (var item in EnumerateDirectory(dir, extensions, includeDirectories))
                    yield return item;
            }
        }
    }
}
