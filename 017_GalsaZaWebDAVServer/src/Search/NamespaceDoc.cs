namespace GalsaZa.WebDAV.Server.Search
{
    /// <summary>
    /// Helper class for correct displaying the namespace documentation in <see cref="WebDAV.Server"/> namespace.
    /// </summary>
    /// <exclude />
    class NamespaceDoc
    { 
    }
}
