// Part of the Visual Studio stand-in (Visual Studio can't be had here): the open solution, a .sln
// file on disk with the projects added to it (EnvDTE Solution / Projects and the shell's
// IVsSolution).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using EnvDTE;
using Microsoft.VisualStudio.Shell.Interop;

namespace VisualStudio.StandIn
{
    /// <summary>
    /// Keeps the solution as a list of ProjectModel objects and rewrites the .sln file from it each
    /// time the solution is created, saved under a name or given a project; with no file name set,
    /// Save writes nothing.
    /// </summary>
    public class SolutionModel
    {
        public readonly List<ProjectModel> Projects = new List<ProjectModel>();
        public readonly EnvDTE.Solution Proxy;
        readonly VisualStudioHost host;

        public SolutionModel(VisualStudioHost host)
        {
            this.host = host;
            Proxy = StandIn.Proxy.Of<EnvDTE.Solution>(this);
        }

        /// <summary>The .sln file; empty while no solution is open.</summary>
        public string FullName { get; private set; } = "";

        public void Create(string destination, string name)
        {
            Directory.CreateDirectory(destination);
            FullName = Path.Combine(destination, name.EndsWith(".sln") ? name : name + ".sln");
            Projects.Clear();
            Save();
        }

        /// <summary>Opens a project file and adds it to the solution.</summary>
        public Project AddFromFile(string fileName, bool exclusive)
        {
            // exclusive is ignored: the project always joins the open solution, whereas Visual
            // Studio closes that solution first when exclusive is true.
            if (!File.Exists(fileName))
                throw new FileNotFoundException("The project file does not exist.", fileName);
            ProjectModel project = new ProjectModel(host, this, Path.GetFullPath(fileName));
            Projects.Add(project);
            Save();
            return project.Proxy;
        }

        public void SaveAs(string fileName)
        {
            FullName = fileName;
            Save();
        }

        public EnvDTE.Projects get_Projects()
        {
            return StandIn.Proxy.Of<EnvDTE.Projects>(new ProjectList(this));
        }

        /// <summary>Project path as the solution lists it (relative to the solution folder).</summary>
        internal string Relative(string path)
        {
            string folder = FullName == "" ? "" : Path.GetDirectoryName(FullName) + Path.DirectorySeparatorChar;
            return folder != "" && path.StartsWith(folder) ? path.Substring(folder.Length) : path;
        }

        void Save()
        {
            if (FullName == "")
                return;
            StringBuilder sln = new StringBuilder("\r\nMicrosoft Visual Studio Solution File, Format Version 12.00\r\n");
            foreach (ProjectModel p in Projects)
                sln.AppendFormat("Project(\"{0}\") = \"{1}\", \"{2}\", \"{3}\"\r\nEndProject\r\n", p.Kind, p.Name, p.UniqueName.Replace("/", "\\"), "{" + p.Guid.Trim('{', '}') + "}");
            sln.Append("Global\r\nEndGlobal\r\n");
            File.WriteAllText(FullName, sln.ToString(), Encoding.UTF8);
        }

        // IVsSolution
        public int GetProjectOfUniqueName(string uniqueName, out IVsHierarchy hierarchy)
        {
            ProjectModel project = Projects.FirstOrDefault(p => p.UniqueName == uniqueName);
            hierarchy = project == null ? null : StandIn.Proxy.Of<IVsHierarchy>(project, typeof(IVsAggregatableProject));
            return project == null ? unchecked((int)0x80070057) : 0; // E_INVALIDARG
        }

        class ProjectList
        {
            readonly SolutionModel solution;

            public ProjectList(SolutionModel solution)
            {
                this.solution = solution;
            }

            public int Count { get { return solution.Projects.Count; } }

            /// <summary>1-based index or project name.</summary>
            public Project Item(object index)
            {
                ProjectModel project = index is string ? solution.Projects.FirstOrDefault(p => p.UniqueName == (string)index || p.Name == (string)index)
                    : Convert.ToInt32(index) >= 1 && Convert.ToInt32(index) <= Count ? solution.Projects[Convert.ToInt32(index) - 1] : null;
                if (project == null)
                    throw new ArgumentException("The parameter is incorrect.");
                return project.Proxy;
            }

            public IEnumerator GetEnumerator()
            {
                return solution.Projects.Select(p => p.Proxy).ToList().GetEnumerator();
            }
        }
    }
}
