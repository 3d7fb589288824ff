namespace GalsaZa.WebDAV.Server.ResumableUpload
{
    /// <summary>
    /// Represents resumable upload request XML elements.
    /// </summary>
    internal class XmlElements
    {
        /// <summary>
        /// ReportDAVHandler queries this name with its own literal, so renaming it here does not
        /// change that lookup.
        /// </summary>
        public const string UPLOAD_PROGRESS = "upload-progress";        
    }     
}
