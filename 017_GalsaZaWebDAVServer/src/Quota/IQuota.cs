using System.Threading.Tasks;

namespace GalsaZa.WebDAV.Server.Quota
{
    /// <summary>
    /// WebDAV quota.
    /// </summary>
    public interface IQuota
    {
        /// <summary>
        /// Gets space available on the server in bytes.
        /// </summary>
        /// <returns>Available space (in bytes).</returns>
        /// <remarks>This value is returned in WebDAV "quota-available-bytes" property.
        /// </remarks>
        Task<long> GetAvailableBytesAsync();

        /// <summary>
        /// Gets disk space used by the current item in bytes.
        /// </summary>
        /// <returns>Disk space used (in bytes).</returns>
        /// <remarks>This value is returned in WebDAV "quota-used-bytes" property.
        /// </remarks>
        Task<long> GetUsedBytesAsync();
    }
}
