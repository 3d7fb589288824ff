/*
 * Command-line entry point that turns name=value arguments into a configured GenerateSample,
 * creates its output, repository and log folders, and then runs generation, returning 0 on success
 * and 1 on failure. Arguments are stored in a dictionary with lowercase keys. Only the model path,
 * sample path, project name and three enum names come from the arguments; every other option is
 * fixed in the initializer. When storage is Db, building the connection string reads the LocalDB
 * instance name from ChecksHelper, which triggers its connection probe.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;

namespace GalsaZa.WebDav.VSCode.SampleBuild
{
    using Helpers;

    class Program
    {
        // generates sample
        static int Main(string[] args)
        {
            // Parse arguments
            var argumentDictionary = ParseArguments(args);

            string modelPath = GetValue(argumentDictionary, "modelPath");
            // The sample path and project name are joined with the platform separator. If either
            // is missing, its null value interpolates as empty text.
            string samplePath = GetValue(argumentDictionary, "samplePath");
            string projectName = GetValue(argumentDictionary, "projectName");
            // A missing value falls back to the name of the enum's default member. The Storage
            // setter and the Db test below both use Enum.Parse without ignoreCase, so a supplied
            // value must match a member name exactly.
            string storageType = GetValue(argumentDictionary, "storageType") ?? default(GalsaZa.WebDav.VSCode.SampleGenerator.StorageType).ToString();
            string authenticationType = GetValue(argumentDictionary, "authenticationType") ?? default(GalsaZa.WebDav.VSCode.SampleGenerator.AuthenticationType).ToString();
            string clientUIDemoPageType = GetValue(argumentDictionary, "clientUIDemoPageType") ?? default(GalsaZa.WebDav.VSCode.SampleGenerator.ClientUIDemoPageType).ToString();

            // Initialize GenerateSample object with fixed values
            var generateSample = new GenerateSample
            {
                ModelDir = modelPath,
                OutputDir = $"{samplePath}{Path.DirectorySeparatorChar}{projectName}",
                ProjectRootFolder = $"{samplePath}{Path.DirectorySeparatorChar}{projectName}",
                ProjectName = projectName,
                ACL = false,
                DeltaV = false,
                Class2 = true,
                GSuite = false,
                Quota = false,
                MicrosoftExtensions = true,
                Hosting = "NetCore",
                Storage = storageType,
                AuthStorage = "Custom",
                RepositoryPath = $"{samplePath}{Path.DirectorySeparatorChar}{projectName}/App_Data/WebDav/Storage",
                AddCustomGetHandler = true,
                AuthenticationType = authenticationType,
                License = "",
                ListenerPrefix = "",
                GenerateStorage = true,
                PopulateWithSampleData = true,
                LogPath = $"{samplePath}{Path.DirectorySeparatorChar}{projectName}/App_Data/WebDav/Logs",
                VisualStudioVersion = "14.0",
                DASL = true,
                ResumableUpload = true,
                PackageVersionName = "14.1.13942",
                WebSockets = true,
                RemoveExampleComments = true,
                ClientUIDemoPageType = clientUIDemoPageType,
                SqlConnectionString = ((GalsaZa.WebDav.VSCode.SampleGenerator.StorageType)Enum.Parse(typeof(GalsaZa.WebDav.VSCode.SampleGenerator.StorageType), storageType) == GalsaZa.WebDav.VSCode.SampleGenerator.StorageType.Db)
                ? $@"Server=(localdb)\\{ChecksHelper.DefaultLocalDbInstanceName};Database=WebDav-{DateTime.Now.ToString("yyyyMMddhhmmss")};Trusted_Connection=True;MultipleActiveResultSets=true"
                : string.Empty
            };

            // These values are read back through getters, so they are the paths stored in the
            // processing parameters.
            var paramsToCreate = new[]
            {
                generateSample.OutputDir,
                generateSample.ProjectRootFolder,
                generateSample.RepositoryPath,
                generateSample.LogPath
            };

            foreach (var folderPath in paramsToCreate)
            {
                // Path.Combine returns the second argument when it is absolute, so only relative
                // sample paths are resolved against the current directory.
                CreateDirectory(Path.Combine(Environment.CurrentDirectory, folderPath));
            }

            // Execute logs any exception and returns false, which becomes exit code 1.
            return generateSample.Execute() ? 0 : 1;
        }

        private static Dictionary<string, string> ParseArguments(string[] args)
        {
            var argumentDictionary = new Dictionary<string, string>();
            foreach (var item in args)
            {
                // A value that itself contains '=' splits into more than two parts, so an argument
                // such as "x=a=b" is dropped.
                var parts = item.Split('=');
                if (parts.Length == 2 && !string.IsNullOrWhiteSpace(parts[0]) && !string.IsNullOrWhiteSpace(parts[1]))
                {
                    // Leading dashes and slashes are removed, so "--modelPath=x", "/modelPath=x"
                    // and "modelPath=x" all land under the key "modelpath". A later duplicate
                    // overwrites an earlier one.
                    var param = parts[0].TrimStart('-', '/');
                    var value = parts[1];
                    argumentDictionary[param.ToLower()] = value;
                    Console.WriteLine(param + '=' + value);
                }
            }
            return argumentDictionary;
        }

        private static void CreateDirectory(string path)
        {
            if (!Directory.Exists(path))
            {
                try
                {
                    // A failure is only printed, and Main carries on to the next folder.
                    Directory.CreateDirectory(path);
                    Console.WriteLine($"Folder created: {path}");
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"Failed to create folder {path}: {ex.Message}");
                }
            }
            else
            {
                Console.WriteLine($"Folder already exists: {path}");
            }
        }

        private static string? GetValue(Dictionary<string, string> argumentDictionary, string key)
        {
            // The key is lowercased to match how ParseArguments stored it. Returning null for an
            // absent key lets callers supply defaults with ??.
            return argumentDictionary.ContainsKey(key.ToLower()) ? argumentDictionary[key.ToLower()] : null;
        }
    }
}
