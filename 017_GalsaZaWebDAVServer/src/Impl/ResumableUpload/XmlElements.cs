namespace GalsaZa.WebDAV.Server.Impl.ResumableUpload
{
    /// <summary>
    /// XML elements uses in the resumable upload protocol.
    /// </summary>
    class XmlElements
    {
        /// <summary>
        /// Upload progress XML element.
        /// </summary>
        public const string UPLOAD_PROGRESS = "upload-progress";
    }
}
