using System.IO;
using System.Threading.Tasks;
using GalsaZa.Server;

namespace GalsaZa.WebDAV.Server.Class1
{
    /// <summary>
    /// WebDAV Class 1 folder.
    /// </summary>
    public interface IFolder : IItemCollection
    {
        /// <summary>
        /// Creates a new file within folder.
        /// </summary>
        /// <param name="name">A name of the new file.</param>
        /// <param name="content">File stream, cannot be <see langword="null"/>.</param>
        /// <param name="contentType">Content type.</param>
        /// <param name="totalFileSize">This value should be used with resumable uploads. Value is set with Content-Range header.</param>
        /// <returns>Created file.</returns>
        Task<IFile> CreateFileAsync(string name, Stream content, string contentType, long totalFileSize);

        /// <summary>
        /// Creates a new subfolder.
        /// </summary>
        /// <param name="name">A name of the folder to be created.</param>
        /// <returns>Created folder.</returns>
        new Task<IFolder> CreateFolderAsync(string name);
    }
}
