using System.Collections.Generic;
using System.Threading.Tasks;
using GalsaZa.WebDAV.Server.ResumableUpload;

namespace GalsaZa.WebDAV.Server.ResumableUpload
{
    /// <summary>
    /// Allows to support resumable uploads. Implemented by upload resource.
    /// </summary>
    public interface IUploadProgress : IResumableUploadBase
    {
        /// <summary>
        /// Gets upload progress.
        /// </summary>
        /// <returns>Collection of the current uploads.</returns> 
        Task<IEnumerable<IResumableUpload>> GetUploadProgressAsync();
    }
}
