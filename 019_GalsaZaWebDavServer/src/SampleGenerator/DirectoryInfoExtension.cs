using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace GalsaZa.WebDav.Server.SampleGenerator
{
    /// <summary>
    /// Helper functions that deal with <see cref="DirectoryInfo"/> object.
    /// </summary>
    public static class DirectoryInfoExtension
    {
        /// <summary>
        /// Copy all files and folders from one folder to another.
        /// </summary>
        /// <param name="source">Folder to copy from.</param>
        /// <param name="target">Folder to copy to.</param>
        /// <param name="overWrite">If <b>true</b> existing destination files will be overwritten.</param>
        public static void CopyDirectory(this DirectoryInfo source, DirectoryInfo target, bool overWrite = true)
        {
            foreach (DirectoryInfo folder in source.GetDirectories())
            {
                // Subfolders are copied first, creating each target folder; CreateSubdirectory
                // does not fail when the folder already exists.
                folder.CopyDirectory(target.CreateSubdirectory(folder.Name), overWrite);
            }

            foreach (FileInfo file in source.GetFiles())
            {
                FileInfo newTargetFileName = new FileInfo(Path.Combine(target.FullName, file.Name));
                // Existing files are kept only when overWrite is false; otherwise CopyTo replaces
                // them.
                if (newTargetFileName.Exists && !overWrite)
                {
                    continue;
                }

                file.CopyTo(newTargetFileName.FullName, true);
            }
        }
    }
}
