namespace GalsaZa.WebDAV.Server.ResumableUpload
{
    /// <summary>
    /// Marks an item that supports resumable upload.
    /// </summary>
    public interface IResumableUploadBase : IHierarchyItem
    {
    }
}
