namespace GalsaZa.WebDAV.Server.Extensibility
{
	/// <summary>
	/// Contains classes that allow you to extend WebDAV Engine functionality.
	/// </summary>

	/// <title>Client Applications</title>
	/// <prefix>CL</prefix>
	/// <topicOrder>0</topicOrder>
	class NamespaceDoc
    {
    }
}
