using System.IO;

namespace GalsaZa.WebDav.Server.SampleGenerator8_1_5257
{
    /// <summary>
    /// Provides Copy extention for DirectoryInfo object.
    /// </summary>
    public static class DirectoryInfoExtension
    {
        /// <summary>
        /// Recursively copies directory content into target directory.
        /// </summary>
        /// <param name="source">Calling instance.</param>
        /// <param name="target">Directory where to copy <paramref name="source"/>.</param>
        public static void CopyDirectory(this DirectoryInfo source, DirectoryInfo target)
        {
            // Subfolders are copied before files; existing target files are overwritten.
            foreach (DirectoryInfo dir in source.GetDirectories())
                CopyDirectory(dir, target.CreateSubdirectory(dir.Name));
            foreach (FileInfo file in source.GetFiles())
                file.CopyTo(Path.Combine(target.FullName, file.Name), true);
        }
    }
}
