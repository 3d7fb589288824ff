using System.Threading.Tasks;
using GalsaZa.WebDAV.Server.Class1;
using System.IO;
using GalsaZa.WebDAV.Server.DeltaV;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server.Acl;

namespace GalsaZa.WebDAV.Server.Impl.Util
{
    /// <summary>
    /// Dispatches creation on the parent's type. IFolder is tested first, so a parent implementing
    /// both IFolder and IPrincipalFolder creates files and folders, not principals.
    /// </summary>
    class CreateUtil
    {
        /// <summary>
        /// Creates hierarchy item.
        /// </summary>
        /// <param name="parent">Destination item.</param>        
        /// <param name="name">Hierarchy item name.</param>
        /// <param name="content">Content stream to copy.</param>
        /// <param name="contentType">Content type header value, for example: "audio/mpeg". This value will be returned in BrowserHeaders when client requests the content.</param>
        /// <param name="totalFileSize">Total size of the file.</param>
        public static async Task<IHierarchyItem> CreateItemAsync(IItemCollection parent, string name, Stream content, string contentType, long totalFileSize)
        {
            if (parent is IFolder)
            {
                IFolder parentFolder = parent as IFolder;
                
                return await parentFolder.CreateFileAsync(name, content, contentType, totalFileSize);
            }
            else if (parent is IPrincipalFolder)
            {
                IPrincipalFolder parentPrincipalFolder = parent as IPrincipalFolder;
                // Only the name is passed for principals; content, contentType and totalFileSize
                // are not used.
                return await parentPrincipalFolder.CreatePrincipalAsync(name);
            }
            else
            {
                // Any other collection type gets NOT_ALLOWED.
                throw new DavException("Method not allowed", DavStatus.NOT_ALLOWED);
            }

        }

        /// <summary>
        /// Creates new folder.
        /// </summary>
        /// <param name="parent">target parent item</param>        
        /// <param name="name">Collection item name.</param>        
        public static async Task<IItemCollection> CreateCollectionAsync(IItemCollection parent, string name)
        {
            if (parent is IFolder)
            {
                IFolder parentFolder = parent as IFolder;
                
                return await parentFolder.CreateFolderAsync(name);
            }
            else if (parent is IPrincipalFolder)
            {
                IPrincipalFolder principalFolder = parent as IPrincipalFolder;
                
                IPrincipalFolder newFolder = null;
                try
                {
                    newFolder = await principalFolder.CreateFolderAsync(name);
                }
                finally
                {
                    DavEngineAsync.DisposeSafe(newFolder);
                }
                return newFolder;
            }
            else
            {
                // Same rule as for items: a parent that is neither an IFolder nor an
                // IPrincipalFolder gets NOT_ALLOWED.
                throw new DavException("Method not allowed", DavStatus.NOT_ALLOWED);
            }

        }
    }
}
