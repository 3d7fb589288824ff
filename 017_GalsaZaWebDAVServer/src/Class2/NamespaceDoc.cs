namespace GalsaZa.WebDAV.Server.Class2
{
    /// <summary>
    /// Allows clients to lock/unlock and manage versions of WebDAV resources that are adjacent to resources 
    /// defined in the WebDAV 1.x (RFC 2518) specification: lock owner, backward compatibility with the HTTP/1.1 specification.
    /// </summary>
    /// <title>Class 2. Locking.</title>
    /// <topicOrder>60</topicOrder>
    /// <prefix>CL2</prefix>
    class NamespaceDoc
    {        
    }
}
