namespace GalsaZa.WebDAV.Server.CardDav
{
    /// <summary>
    /// Allows clients to access, store and share contact data.
    /// </summary>
    /// <remarks>
    /// <para>CardDAV uses the <see href="http://tools.ietf.org/html/rfc6352">RFC 6352: CardDAV: vCard Extensions to Web Distributed Authoring and Versioning (WebDAV)</see>
    /// extension to the WebDAV protocol to define access management, storage and sharing of contact data (such as names, addresses, phone numbers, email addresses, 
    /// image etc.). Clients can retrieve contact information from the CardDAV server to do client side searches and lookups, or it can use CardDAV's server side search 
    /// and retrieval capabilities to avoid downloading an entire collection. Address book collections can be shared between different users, as well as with other 
    /// types of clients such as task management clients.
    /// </para>
    /// <para>
    /// The CardDAV specification is designed to work with any standard vCard data, and multiple media types have been approved by the IANA for this purpose: text/directory, 
    /// text/directory;profile=vCard and of course text/vcard. 
    /// </para>
    /// </remarks>
    /// <title>CardDAV</title>
    /// <topicOrder>30</topicOrder>
    /// <prefix>CRD</prefix>
    class NamespaceDoc
    {        
    }
}
