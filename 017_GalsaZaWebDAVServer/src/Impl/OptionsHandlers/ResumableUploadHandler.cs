using GalsaZa.WebDAV.Server.ResumableUpload;
using GalsaZa.WebDAV.Server.Extensibility;


namespace GalsaZa.WebDAV.Server.Impl.OptionsHandlers
{
    /// <summary>
    /// Represents a handler for the <b>OPTIONS</b> option that provides information about resumable upload support.
    /// </summary>
    [OptionsHandler("resumable-upload")]
    class ResumableUploadHandler : IOptionsHandler
    {
        /// <summary>
        /// Checks whether the handler applies to given item.
        /// </summary>
        /// <returns>Returns <strong>true</strong> if a handler applies to given item.</returns>
        public bool AppliesTo(IHierarchyItem item)
        {
            // The feature is advertised only for items supporting resumable upload.
            return item is IResumableUploadBase;
        }
    }
}
