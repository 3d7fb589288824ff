// Stand-in for Visual Studio's VsWebSite interop (web site projects), which no package serves.
// Holds only the members the wizard calls; a Visual Studio stand-in implements them.
using System.Collections;

namespace VsWebSite
{
    /// <summary>The object behind a web site project (<c>Project.Object</c>).</summary>
    public interface VSWebSite
    {
        AssemblyReferences References { get; }

        void Refresh();
    }

    /// <summary>The assembly references of a web site project.</summary>
    public interface AssemblyReferences : IEnumerable
    {
        void AddFromGAC(string assemblyName);

        void AddFromFile(string path);
    }

    /// <summary>One assembly reference of a web site project.</summary>
    public interface AssemblyReference
    {
        string Name { get; }

        string FullPath { get; }

        void Remove();
    }
}
