namespace GalsaZa.WebDAV.Server.Class1
{
    /// <summary>
    /// Contains types that represent WebDAV Class 1 items.
    /// </summary>
    class NamespaceDoc
    {
    }
}
