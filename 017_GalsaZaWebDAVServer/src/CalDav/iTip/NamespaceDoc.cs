namespace GalsaZa.WebDAV.Server.CalDav.iTip
{
    /// <summary>
    /// Allows clients to schedule meactings by exchanging calendar object.
    /// </summary>
    /// <title>Scheduling</title>
    /// <topicOrder>42</topicOrder>
    /// <prefix>CLSCH</prefix>
    class NamespaceDoc
    {        
    }
}
