/*
 * Builds paths to the libraries, tools and sample model that the generator needs. Each path sits
 * under the folder two levels above the directory holding the calling assembly. The WebDAV
 * library, Collab library and sample model paths are cached in static fields after the first read,
 * while the RefactoringEssentials path is rebuilt on every read.
 */
using System;
using System.Reflection;

namespace GalsaZa.WebDAV.Server.Wizard5_6_3502_12.Generator
{
	class Config
	{
		private static string pathToGalsaZaWebDavDll = null;
		public static string PathToCallingAssembly
		{
			get
			{
				// EscapedCodeBase is parsed as a URI so that LocalPath turns the file URL into an
				// ordinary file system path.
				Uri uri = new Uri(Assembly.GetCallingAssembly().EscapedCodeBase);
				return System.IO.Path.GetDirectoryName(uri.LocalPath);
			}
		}

		public static string PathToGalsaZaWebDavDll
		{
			get
			{
				if (!string.IsNullOrEmpty(pathToGalsaZaWebDavDll))
					return pathToGalsaZaWebDavDll;

				string path = System.IO.Path.Combine(TwoFoldersHigher(PathToCallingAssembly), @"Server\bin\.Net 4.5.1\GalsaZa.WebDAV.Server.dll");
				pathToGalsaZaWebDavDll = path;
				return path;
			}
		}

		public static string PathToRefactoringEssentialsDll
		{
			get 
			{
				return System.IO.Path.Combine(TwoFoldersHigher(PathToCallingAssembly), @"Tools\RefactoringEssentials.dll");
			}
		}

		private static string sampleModelPath = null;
		public static string SampleModelPath
		{
			get
			{
				if (!string.IsNullOrEmpty(sampleModelPath))
					return sampleModelPath;

				string path = System.IO.Path.Combine(TwoFoldersHigher(PathToCallingAssembly), @"VSWizardSampleModel");
				sampleModelPath = path;
				return path;
			}
		}

		private static string pathToGalsaZaCollabDll = null;
		public static string PathToGalsaZaCollabDll
		{
			get
			{
				if (!string.IsNullOrEmpty(pathToGalsaZaCollabDll))
					return pathToGalsaZaCollabDll;

				string path = System.IO.Path.Combine(TwoFoldersHigher(PathToCallingAssembly), @"GalsaZa.Collab\bin\.Net 4.6\GalsaZa.Collab.dll");
				pathToGalsaZaCollabDll = path;
				return path;
			}
		}

		/// <summary>
		/// Example: "C:\Kit\Wizard\bin" becomes "C:\Kit", the parent of the parent.
		/// </summary>
		private static string TwoFoldersHigher(string path)
		{
			return System.IO.Path.GetDirectoryName(System.IO.Path.GetDirectoryName(path));
		}
	}
}
