namespace GalsaZa.WebDAV.Server.Acl
{
    /// <summary>
    /// Allows WebDAV client applications to manipulate Access Control Lists (ACLs) and to query access control information for a WebDAV resource.
    /// </summary>
    /// <title>Access Control</title>
    /// <topicOrder>40</topicOrder>
    /// <prefix>CLA</prefix>
    class NamespaceDoc
    {        
    }
}
