namespace GalsaZa.WebDAV.Server.iCalendar.Components.Properties
{
    /// <summary>
    /// Helper class for correct displaying the namespace documentation in <see cref="WebDAV.Server"/> namespace.
    /// </summary>
    /// <exclude />
    class NamespaceDoc
    { 
    }
}
