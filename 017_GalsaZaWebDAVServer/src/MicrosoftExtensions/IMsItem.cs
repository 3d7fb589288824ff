using System.IO;
using System.Threading.Tasks;

namespace GalsaZa.WebDAV.Server.MicrosoftExtensions
{
    /// <summary>
    /// Implemented by file system items that support MicrosoftExtensions: IIS /MSDAV support.
    /// </summary>
    /// <remarks>
    /// Methods of this interface are implementing Microsoft specific WebDAV extensions.
    /// </remarks>
    public interface IMsItem
    {
        /// <summary>
        /// Gets file attributes represented by one or more values from <see cref="FileAttributes" />.
        /// </summary>
        /// <returns>File attributes.</returns>
        Task<FileAttributes> GetFileAttributesAsync();

        /// <summary>
        /// Sets file attributes.
        /// </summary>
        /// <param name="value">Value to set.</param>
        Task SetFileAttributesAsync(FileAttributes value);
    }
}
