namespace GalsaZa.WebDAV.Server.DeltaV
{
    /// <summary>
    /// Exposes the version management capabilities that WebDAV servers can provide to WebDAV clients. 
    /// </summary>
    /// <remarks>
    /// DeltaV protocol extends the WebDAV protocol by adding version control capabilities to WebDAV. 
    /// Updates created by today's WebDAV servers wipe out metadata, which may contain important meaning. WebDAV versioning 
    /// maintains the consistency of metadata across edits, while providing each author with an independent editing space. 
    /// </remarks>
    /// <title>Version Control</title>
    /// <topicOrder>80</topicOrder>
    /// <prefix>VC</prefix>
    class NamespaceDoc
    {
    }
}
