// Folders and files on disk as WebDAV items (Class 1) for the example server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using GalsaZa.WebDAV.Server;
using GalsaZa.WebDAV.Server.Class1;
using GalsaZa.WebDAV.Server.Paging;

namespace HttpListenerServer
{
    /// <summary>
    /// Base of the disk-backed WebDAV items. It wraps a FileSystemInfo for the name and UTC
    /// timestamps, and keeps path, the item's location relative to the served root with '/'
    /// separators, from which the escaped URL path is built. Custom properties are not stored:
    /// reads give empty lists and updates are refused with 403.
    /// </summary>
    public abstract class DiskItem : IHierarchyItem
    {
        protected readonly FileSystemInfo info;
        protected readonly string path;

        protected DiskItem(FileSystemInfo info, string path)
        {
            this.info = info;
            this.path = path;
        }

        public string Name => info.Name;
        /// <summary>
        /// Each segment is escaped on its own so the slashes stay. For example, "docs/my file.txt"
        /// gives "/docs/my%20file.txt", and an empty path gives "/".
        /// </summary>
        public virtual string Path => "/" + string.Join("/", path.Split('/', StringSplitOptions.RemoveEmptyEntries).Select(Uri.EscapeDataString));
        public DateTime Modified => info.LastWriteTimeUtc;
        public DateTime Created => info.CreationTimeUtc;

        protected string Target(IItemCollection destFolder, string destName)
        {
            // The destination must be a DiskFolder, otherwise the cast throws
            // InvalidCastException. The target is the destination directory's full path joined
            // with destName.
            return System.IO.Path.Combine(((DiskFolder)destFolder).info.FullName, destName);
        }

        public abstract Task CopyToAsync(IItemCollection destFolder, string destName, bool deep, MultistatusException multistatus);
        public abstract Task MoveToAsync(IItemCollection destFolder, string destName, MultistatusException multistatus);
        public abstract Task DeleteAsync(MultistatusException multistatus);

        public Task<IEnumerable<PropertyValue>> GetPropertiesAsync(IList<PropertyName> props, bool allprop)
        {
            return Task.FromResult(Enumerable.Empty<PropertyValue>());
        }

        public Task<IEnumerable<PropertyName>> GetPropertyNamesAsync()
        {
            return Task.FromResult(Enumerable.Empty<PropertyName>());
        }

        public Task UpdatePropertiesAsync(IList<PropertyValue> setProps, IList<PropertyName> delProps, MultistatusException multistatus)
        {
            throw new DavException("This server keeps no custom properties.", DavStatus.FORBIDDEN);
        }
    }

    public class DiskFolder : DiskItem, IFolder
    {
        private DirectoryInfo Directory => (DirectoryInfo)info;

        public DiskFolder(DirectoryInfo info, string path) : base(info, path) { }

        /// <summary>
        /// Folder paths end in exactly one slash; the root, whose base path is "/", stays "/".
        /// </summary>
        public override string Path => base.Path.TrimEnd('/') + "/";

        /// <summary>
        /// Builds a child's relative path. At the root, where path is empty, "" + "/" + "a" is
        /// trimmed to "a"; under "docs/" the result is "docs/a".
        /// </summary>
        private string Child(string name) => (path.Trim('/') + "/" + name).TrimStart('/');

        public Task<PageResults> GetChildrenAsync(IList<PropertyName> propNames, long? offset, long? nResults, IList<OrderProperty> orderProps)
        {
            // Subfolders come first, then files, each in the order the file system returns them.
            // The whole list is returned as one page, with its count as the total.
            var children = Directory.GetDirectories().Select(d => (IHierarchyItem)new DiskFolder(d, Child(d.Name)))
                .Concat(Directory.GetFiles().Select(f => new DiskFile(f, Child(f.Name)))).ToList();
            return Task.FromResult(new PageResults(children, children.Count));
        }

        public async Task<IFile> CreateFileAsync(string name, Stream content, string contentType, long totalFileSize)
        {
            var file = new DiskFile(new FileInfo(System.IO.Path.Combine(Directory.FullName, name)), Child(name));
            // Creates the file, or truncates an existing one, and closes it at once, so an empty
            // file exists even when content is null.
            using (File.Create(System.IO.Path.Combine(Directory.FullName, name))) { }
            if (content != null)
                await file.WriteAsync(content, contentType, 0, totalFileSize);
            return file;
        }

        public Task<IFolder> CreateFolderAsync(string name)
        {
            DirectoryInfo created = Directory.CreateSubdirectory(name);
            return Task.FromResult<IFolder>(new DiskFolder(created, Child(name)));
        }

        public override Task CopyToAsync(IItemCollection destFolder, string destName, bool deep, MultistatusException multistatus)
        {
            string target = Target(destFolder, destName);
            // The target folder is created even for a shallow copy. Only when deep is true are all
            // subfolders, and then all files, recreated under it, overwriting files of the same
            // name.
            System.IO.Directory.CreateDirectory(target);
            if (deep)
            {
                // Every folder is created before any file is copied, so each copied file's parent
                // folder already exists.
                foreach (string dir in System.IO.Directory.GetDirectories(Directory.FullName, "*", SearchOption.AllDirectories))
                    System.IO.Directory.CreateDirectory(dir.Replace(Directory.FullName, target));
                foreach (string file in System.IO.Directory.GetFiles(Directory.FullName, "*", SearchOption.AllDirectories))
                    File.Copy(file, file.Replace(Directory.FullName, target), true);
            }
            return Task.CompletedTask;
        }

        public override Task MoveToAsync(IItemCollection destFolder, string destName, MultistatusException multistatus)
        {
            string target = Target(destFolder, destName);
            // An existing target folder is deleted with all its contents first, because
            // DirectoryInfo.MoveTo throws when the destination exists.
            if (System.IO.Directory.Exists(target))
                System.IO.Directory.Delete(target, true);
            Directory.MoveTo(target);
            return Task.CompletedTask;
        }

        public override Task DeleteAsync(MultistatusException multistatus)
        {
            // Deletes recursively, removing every file and subfolder.
            Directory.Delete(true);
            return Task.CompletedTask;
        }
    }

    public class DiskFile : DiskItem, IFile
    {
        private FileInfo File => (FileInfo)info;

        public DiskFile(FileInfo info, string path) : base(info, path) { }

        public string ContentType => "application/octet-stream";
        public long ContentLength => File.Length;
        /// <summary>
        /// The ETag is the last-write time in ticks, so it changes whenever a write updates that
        /// time.
        /// </summary>
        public string Etag => File.LastWriteTimeUtc.Ticks.ToString();

        public async Task ReadAsync(Stream output, long startIndex, long count)
        {
            using (FileStream stream = File.OpenRead())
            {
                // Copies count bytes starting at startIndex, in chunks of at most 81,920 bytes.
                // The loop also stops when the file ends, so a range past the end yields fewer
                // bytes.
                stream.Seek(startIndex, SeekOrigin.Begin);
                byte[] buffer = new byte[81920];
                int read;
                while (count > 0 && (read = await stream.ReadAsync(buffer, 0, (int)Math.Min(buffer.Length, count))) > 0)
                {
                    await output.WriteAsync(buffer, 0, read);
                    count -= read;
                }
            }
        }

        public async Task<bool> WriteAsync(Stream content, string contentType, long startIndex, long totalFileSize)
        {
            // Offset 0 replaces the file. Any other offset opens or creates it and writes from
            // there, keeping the existing bytes outside the written range.
            using (FileStream stream = new FileStream(File.FullName, startIndex == 0 ? FileMode.Create : FileMode.OpenOrCreate, FileAccess.Write))
            {
                stream.Seek(startIndex, SeekOrigin.Begin);
                await content.CopyToAsync(stream);
            }
            return true;
        }

        public override Task CopyToAsync(IItemCollection destFolder, string destName, bool deep, MultistatusException multistatus)
        {
            // Overwrites a file of the same name at the destination; deep is not read for a file.
            File.CopyTo(Target(destFolder, destName), true);
            return Task.CompletedTask;
        }

        public override Task MoveToAsync(IItemCollection destFolder, string destName, MultistatusException multistatus)
        {
            // The overwrite flag replaces an existing destination file instead of throwing.
            File.MoveTo(Target(destFolder, destName), true);
            return Task.CompletedTask;
        }

        public override Task DeleteAsync(MultistatusException multistatus)
        {
            File.Delete();
            return Task.CompletedTask;
        }
    }
}
