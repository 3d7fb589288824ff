// Part of the Visual Studio stand-in (Visual Studio can't be had here): a C# or VB project open in
// the solution, over its project file on disk. Properties, items and references read and change
// the project file (MSBuild XML); SaveAs writes it. The shell's view of it (IVsHierarchy with
// IVsAggregatableProject) gives the project type GUIDs.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Xml;
using EnvDTE;
using VSLangProj;

namespace VisualStudio.StandIn
{
    /// <summary>
    /// Keeps the project file as one XmlDocument loaded when constructed; properties, items and
    /// references are read and changed there, and nothing reaches disk until SaveAs or Save.
    /// </summary>
    public class ProjectModel
    {
        public const string CSharp = "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}";
        public const string VisualBasic = "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}";

        public readonly Project Proxy;
        readonly VisualStudioHost host;
        readonly SolutionModel solution;
        readonly XmlDocument doc = new XmlDocument();
        readonly XmlNamespaceManager ns;

        public ProjectModel(VisualStudioHost host, SolutionModel solution, string fileName)
        {
            this.host = host;
            this.solution = solution;
            FullName = fileName;
            doc.Load(fileName);
            ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("x", doc.DocumentElement.NamespaceURI);
            Guid = Element("ProjectGuid")?.InnerText ?? System.Guid.NewGuid().ToString("B").ToUpper();
            Proxy = StandIn.Proxy.Of<Project>(this);
        }

        public string FullName { get; private set; }
        public string FileName { get { return FullName; } }
        public string Name { get { return Path.GetFileNameWithoutExtension(FullName); } }
        public string UniqueName { get { return solution.Relative(FullName); } }
        /// <summary>
        /// Only the extension decides: .vbproj gives the Visual Basic GUID and every other file the
        /// C# one, whereas Visual Studio reports the loaded project's real type.
        /// </summary>
        public string Kind { get { return Path.GetExtension(FullName).ToLower() == ".vbproj" ? VisualBasic : CSharp; } }
        public string Guid { get; private set; }
        public DTE DTE { get { return host.Dte; } }
        public object Object { get { return StandIn.Proxy.Of<VSProject>(this); } }
        public Properties Properties { get { return StandIn.Proxy.Of<Properties>(new PropertyList(this)); } }
        public ProjectItems ProjectItems { get { return StandIn.Proxy.Of<ProjectItems>(new ItemList(this)); } }
        string Folder { get { return Path.GetDirectoryName(FullName); } }
        /// <summary>The files the project lists (references aside), as their Include values.</summary>
        internal System.Collections.Generic.IEnumerable<string> Includes
        {
            get { return doc.SelectNodes("/x:Project/x:ItemGroup/*[@Include][not(self::x:Reference)]", ns).Cast<XmlElement>().Select(e => e.GetAttribute("Include")); }
        }

        public void SaveAs(string fileName)
        {
            doc.Save(fileName);
            FullName = Path.GetFullPath(fileName);
        }

        public void Save(string fileName)
        {
            SaveAs(string.IsNullOrEmpty(fileName) ? FullName : fileName);
        }

        // IVsAggregatableProject
        public int GetAggregateProjectTypeGuids(out string guids)
        {
            guids = Element("ProjectTypeGuids")?.InnerText ?? Kind;
            return 0;
        }

        // VSProject
        public References References { get { return StandIn.Proxy.Of<References>(new ReferenceList(this)); } }

        XmlElement Element(string name)
        {
            return (XmlElement)doc.SelectSingleNode("/x:Project/x:PropertyGroup/x:" + name, ns);
        }

        XmlElement Add(string parentPath, string name, string include)
        {
            XmlElement parent = (XmlElement)doc.SelectSingleNode(parentPath, ns);
            if (parent == null)
                parent = (XmlElement)doc.DocumentElement.AppendChild(doc.CreateElement(parentPath.Split('/').Last().Substring(2).Split('[')[0], ns.LookupNamespace("x")));
            XmlElement e = (XmlElement)parent.AppendChild(doc.CreateElement(name, ns.LookupNamespace("x")));
            if (include != null)
                e.SetAttribute("Include", include);
            return e;
        }

        /// <summary>Project property: "FullPath", "TargetFrameworkMoniker", "WebApplication.*" (web
        /// project settings) or an MSBuild property.</summary>
        class PropertyModel
        {
            readonly ProjectModel project;

            public PropertyModel(ProjectModel project, string name)
            {
                this.project = project;
                Name = name;
            }

            public string Name { get; private set; }

            XmlElement Find(bool create)
            {
                bool web = Name.StartsWith("WebApplication.");
                string parent = web ? "/x:Project/x:ProjectExtensions/x:VisualStudio/x:FlavorProperties/x:WebProjectProperties" : "/x:Project/x:PropertyGroup[not(@Condition)]";
                string name = web ? Name.Substring("WebApplication.".Length) : Name;
                XmlElement e = (XmlElement)project.doc.SelectSingleNode(parent + "/x:" + name, project.ns);
                return e != null || !create ? e : project.Add(parent, name, null);
            }

            public object Value
            {
                get
                {
                    if (Name == "FullPath")
                        return project.Folder + Path.DirectorySeparatorChar;
                    if (Name == "TargetFrameworkMoniker")
                        return ".NETFramework,Version=" + project.Element("TargetFrameworkVersion").InnerText;
                    XmlElement e = Find(false);
                    bool flag;
                    // An absent property reads as "" and boolean text as bool; Visual Studio's
                    // Properties.Item throws for a name the project doesn't define.
                    return e == null ? "" : bool.TryParse(e.InnerText, out flag) ? (object)flag : e.InnerText;
                }
                set
                {
                    Find(true).InnerText = Convert.ToString(value);
                }
            }
        }

        class PropertyList
        {
            readonly ProjectModel project;

            public PropertyList(ProjectModel project)
            {
                this.project = project;
            }

            public Property Item(object index)
            {
                return StandIn.Proxy.Of<Property>(new PropertyModel(project, (string)index));
            }
        }

        /// <summary>A file of the project.</summary>
        class ItemModel
        {
            readonly string path;

            public ItemModel(string path)
            {
                this.path = path;
            }

            public string Name { get { return Path.GetFileName(path); } }
            public short FileCount { get { return 1; } }
            public Document Document { get { return null; } }
            public string get_FileNames(short index) { return path; }

            /// <summary>Opens the file in an editor: the stand-in has none, so there is no window.</summary>
            public Window Open(string viewKind) { return null; }
        }

        class ItemList
        {
            readonly ProjectModel project;

            public ItemList(ProjectModel project)
            {
                this.project = project;
            }

            /// <summary>An item at the top of the project, by file name (any case, as on Windows).</summary>
            public ProjectItem Item(object index)
            {
                string include = project.doc.SelectNodes("/x:Project/x:ItemGroup/*[@Include]", project.ns).Cast<XmlElement>()
                    .Select(e => e.GetAttribute("Include")).FirstOrDefault(i => string.Equals(i, (string)index, StringComparison.OrdinalIgnoreCase));
                if (include == null)
                    throw new ArgumentException("The parameter is incorrect.");
                return StandIn.Proxy.Of<ProjectItem>(new ItemModel(Path.Combine(project.Folder, include)));
            }

            public ProjectItem AddFromFile(string fileName)
            {
                string include = fileName.Substring(project.Folder.Length + 1).Replace('/', '\\');
                // Only .cs and .vb become Compile and all else Content, whereas Visual Studio
                // takes the item type from per-extension settings, such as EmbeddedResource for
                // .resx.
                string type = Path.GetExtension(fileName) == ".cs" || Path.GetExtension(fileName) == ".vb" ? "Compile" : "Content";
                if (project.doc.SelectSingleNode("/x:Project/x:ItemGroup/*[@Include='" + include + "']", project.ns) == null)
                    project.Add("/x:Project/x:ItemGroup[x:" + type + "]", type, include);
                return StandIn.Proxy.Of<ProjectItem>(new ItemModel(fileName));
            }

            /// <summary>Adds the folder's files, in all its subfolders.</summary>
            public ProjectItem AddFromDirectory(string directory)
            {
                foreach (string file in Directory.GetFiles(directory, "*", SearchOption.AllDirectories))
                    AddFromFile(file);
                return StandIn.Proxy.Of<ProjectItem>(new ItemModel(directory));
            }
        }

        class ReferenceModel
        {
            public ReferenceModel(string include)
            {
                Name = include.Split(',')[0].Trim();
            }

            public string Name { get; private set; }
        }

        class ReferenceList
        {
            readonly ProjectModel project;

            public ReferenceList(ProjectModel project)
            {
                this.project = project;
            }

            public int Count { get { return project.doc.SelectNodes("/x:Project/x:ItemGroup/x:Reference", project.ns).Count; } }

            public IEnumerator GetEnumerator()
            {
                return project.doc.SelectNodes("/x:Project/x:ItemGroup/x:Reference", project.ns).Cast<XmlElement>()
                    .Select(e => StandIn.Proxy.Of<Reference>(new ReferenceModel(e.GetAttribute("Include")))).ToList().GetEnumerator();
            }

            public Reference Add(string bstrPath)
            {
                // The argument goes into Include as given, with no HintPath and no check that the
                // assembly exists, where Visual Studio resolves the reference before adding it.
                project.Add("/x:Project/x:ItemGroup[x:Reference]", "Reference", bstrPath);
                return StandIn.Proxy.Of<Reference>(new ReferenceModel(bstrPath));
            }
        }
    }
}
