namespace GalsaZa.Server.Extensibility
{
    /// <summary>
    /// Holds the documentation of the namespace.
    /// </summary>
    internal class NamespaceDoc
    {
    }
}
