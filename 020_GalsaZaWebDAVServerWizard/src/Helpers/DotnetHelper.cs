/*
 * Lists installed ASP.NET Core runtime versions as "major.minor" strings by running "dotnet
 * --list-runtimes" and parsing its redirected output line by line. If starting or running the
 * process throws, a fixed fallback list replaces the result. An optional maximum then filters
 * either list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace GalsaZa.WebDAV.Server.Wizard.Helpers
{
    public class DotnetHelper
    {
        public static List<string> GetSdksVersions(int? maxVersion)
        {
            List<string> versions = new List<string>();

            ProcessStartInfo start;
            StringBuilder output;
            Process process;

            try
            {
                start = new ProcessStartInfo();
                start.FileName = "dotnet";
                start.Arguments = "--list-runtimes";
                start.UseShellExecute = false;
                start.CreateNoWindow = true;
                start.RedirectStandardOutput = true;
                start.RedirectStandardError = true;
                output = new StringBuilder();

                process = new Process();
                process.StartInfo = start;
                process.OutputDataReceived += (s, ev) =>
                {
                    if (!string.IsNullOrWhiteSpace(ev.Data) && ev.Data.StartsWith("Microsoft.AspNetCore.App"))
                    {
                        // Substring(25) skips "Microsoft.AspNetCore.App" and the following space,
                        // e.g. "Microsoft.AspNetCore.App 3.1.32 [path]" gives "3.1.32", then
                        // "3.1".
                        string version = string.Join(".", ev.Data.Substring(25).Split(' ')[0].Split('.').Take(2));
                        if (!versions.Contains(version))
                        {
                            // Inserting at the front reverses the output order, and the Contains
                            // check drops later patch releases of the same major.minor.
                            versions.Insert(0, version);
                        }
                    }
                };
                process.EnableRaisingEvents = true;
                process.Start();
                process.BeginOutputReadLine();
                process.BeginErrorReadLine();

                // The parameterless WaitForExit also waits for the asynchronous output handlers to
                // finish, so the list is complete here.
                process.WaitForExit();
            }
            catch
            {
                // Show available targets
                versions = new List<string>()
                {
                    "5.0",
                    "3.1",
                    "2.1",
                };
            }

            // Versions are compared with their dots removed, so maxVersion uses that form: "3.1"
            // becomes 31, and a limit of 50 keeps 5.0 but drops 6.0 (60).
            var filteredResults = maxVersion == (null)
                ? versions
                : versions.Where(p => int.Parse(p.Replace(".", string.Empty)) <= maxVersion).ToList();
            

            return filteredResults;
        }
    }
}
