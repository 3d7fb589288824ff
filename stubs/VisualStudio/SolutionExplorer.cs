// Part of the Visual Studio stand-in (Visual Studio can't be had here): Solution Explorer, the window
// DTE.Windows gives for vsWindowKindSolutionExplorer. Its tree (UIHierarchy) holds the solution, its
// projects and, under each, the folders and files that the project lists; every node stays expanded
// until a caller collapses it, and the node selected last is the selection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EnvDTE;

namespace VisualStudio.StandIn
{
    public class SolutionExplorerModel
    {
        readonly VisualStudioHost host;
        readonly Dictionary<string, NodeModel> nodes = new Dictionary<string, NodeModel>();

        public SolutionExplorerModel(VisualStudioHost host)
        {
            this.host = host;
        }

        /// <summary>The node selected last (null before any).</summary>
        public NodeModel Selected { get; private set; }

        // Windows
        public Window Item(object index)
        {
            if (!string.Equals(index as string, Constants.vsWindowKindSolutionExplorer, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("The parameter is incorrect.");
            return Proxy.Of<Window>(this);
        }

        // Window: the tree, whose top holds the solution
        public object Object { get { return Proxy.Of<UIHierarchy>(Node(null, null, "")); } }

        NodeModel Node(ProjectModel project, string path, string name)
        {
            string key = (project == null ? "" : project.FullName) + "|" + (path ?? "/");
            NodeModel node;
            if (!nodes.TryGetValue(key, out node))
                nodes.Add(key, node = new NodeModel(this, project, path, name));
            return node;
        }

        public class NodeModel
        {
            readonly SolutionExplorerModel explorer;
            readonly ProjectModel project;
            /// <summary>Folder or file within the project ("" for the project itself); null above the projects.</summary>
            readonly string path;

            internal NodeModel(SolutionExplorerModel explorer, ProjectModel project, string path, string name)
            {
                this.explorer = explorer;
                this.project = project;
                this.path = path;
                Name = name;
                Proxy = StandIn.Proxy.Of<UIHierarchyItem>(this);
            }

            public readonly UIHierarchyItem Proxy;
            public string Name { get; private set; }
            public bool Expanded { get; set; } = true;
            public DTE DTE { get { return explorer.host.Dte; } }
            public UIHierarchyItems UIHierarchyItems { get { return StandIn.Proxy.Of<UIHierarchyItems>(new ChildList(this)); } }

            public void Select(vsUISelectionType how)
            {
                explorer.Selected = this;
            }

            internal List<NodeModel> Children()
            {
                if (project == null)
                    return path == null ? new List<NodeModel> { explorer.Node(null, "", Path.GetFileNameWithoutExtension(explorer.host.Solution.FullName)) }
                        : explorer.host.Solution.Projects.Select(p => explorer.Node(p, "", p.Name)).ToList();
                string prefix = path == "" ? "" : path + "\\";
                return project.Includes.Where(i => i.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                    .Select(i => i.Substring(prefix.Length).Split('\\')[0]).Distinct(StringComparer.OrdinalIgnoreCase)
                    .Select(n => explorer.Node(project, prefix + n, n)).ToList();
            }
        }

        class ChildList
        {
            readonly NodeModel parent;

            public ChildList(NodeModel parent)
            {
                this.parent = parent;
            }

            public int Count { get { return parent.Children().Count; } }

            /// <summary>Whether the parent shows its children.</summary>
            public bool Expanded { get { return parent.Expanded; } set { parent.Expanded = value; } }

            /// <summary>1-based index or name.</summary>
            public UIHierarchyItem Item(object index)
            {
                List<NodeModel> children = parent.Children();
                NodeModel child = index is string ? children.FirstOrDefault(c => c.Name == (string)index)
                    : Convert.ToInt32(index) >= 1 && Convert.ToInt32(index) <= children.Count ? children[Convert.ToInt32(index) - 1] : null;
                if (child == null)
                    throw new ArgumentException("The parameter is incorrect.");
                return child.Proxy;
            }

            public IEnumerator GetEnumerator()
            {
                return parent.Children().Select(c => c.Proxy).ToList().GetEnumerator();
            }
        }
    }
}
