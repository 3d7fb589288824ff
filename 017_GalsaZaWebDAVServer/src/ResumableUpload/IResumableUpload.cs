using System;
using System.Linq;
using System.Threading.Tasks;

namespace GalsaZa.WebDAV.Server.ResumableUpload
{
    /// <summary>
    /// Allows to support resumable uploads. Implemented by upload progress collection.
    /// </summary>
    public interface IResumableUpload: IResumableUploadBase
    {
        /// <summary>
        /// Cancels the upload and closes the file stream, if any. To be called by the WebDAV engine.
        /// </summary>
        Task CancelUploadAsync();

        /// <summary>
        /// Returns the time when the last chunk of the file was saved. To be used to remove the partially uploaded files that were not updated for a long time.
        /// </summary>
        DateTime LastChunkSaved
        {
            // This contract does not fix the DateTime kind. Compare it with a clock of the same
            // kind when finding stale uploads.
            get;
        }

        /// <summary>
        /// Returns number of bytes that were received from the client as of the moment the request was processed.    
        /// </summary>
        long BytesUploaded { get; }

        /// <summary>
        /// The total length of the file. To be used to display the upload progress.
        /// </summary>
        Int64 TotalContentLength
        {
            // Progress is BytesUploaded divided by this value. For example, 2,500,000 of
            // 10,000,000 bytes is 25 percent. Check for a zero total before dividing.
            get;
        }
    }
}
