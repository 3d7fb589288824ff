namespace GalsaZa.Server
{
    /// <summary>
    /// Holds the documentation of the namespace.
    /// </summary>
    internal class NamespaceDoc
    {
    }
}
