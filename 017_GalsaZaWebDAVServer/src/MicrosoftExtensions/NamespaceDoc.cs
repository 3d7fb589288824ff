namespace GalsaZa.WebDAV.Server.MicrosoftExtensions
{
    /// <summary>
    /// Helper class for correct displaying the namespace documentation in <see cref="WebDAV.Server"/> namespace.
    /// </summary>
    /// <exclude />
    class NamespaceDoc
    { 
    }
}
