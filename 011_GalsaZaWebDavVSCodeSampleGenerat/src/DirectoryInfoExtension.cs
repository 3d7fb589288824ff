/*
 * Recursively copies a directory tree into a target folder. Subfolders are copied first, then
 * files. When overWrite is false, files already in the target are kept.
 */
using System.IO;

namespace GalsaZa.WebDav.VSCode.SampleGenerator
{
    public static class DirectoryInfoExtension
    {
        public static void CopyDirectory(this DirectoryInfo source, DirectoryInfo target, bool overWrite = true)
        {
            // Copy each subdirectory using recursion.
            foreach (DirectoryInfo diSourceSubDir in source.GetDirectories())
            {
                // CreateSubdirectory also returns the folder if it already exists, so copying into
                // an existing tree works.
                DirectoryInfo nextTargetSubDir = target.CreateSubdirectory(diSourceSubDir.Name);
                CopyDirectory(diSourceSubDir, nextTargetSubDir, overWrite);
            }

            // Copy each file.
            foreach (FileInfo file in source.GetFiles())
            {
                FileInfo targetFile = new FileInfo(Path.Combine(target.FullName, file.Name));
                // A file is copied if it is new, or if overWrite is true.
                if (!targetFile.Exists || overWrite)
                {
                    file.CopyTo(targetFile.FullName, true);
                }
            }
        }
    }
}
