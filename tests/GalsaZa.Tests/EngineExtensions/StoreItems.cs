/*
 * In-memory store items combining several engine extensions. The folder has a byte quota, search
 * by name and content, Windows attributes, and a change log that feeds sync-collection reports.
 * Its files take resumable chunked uploads under that quota. Every addition or removal goes
 * through Add or Remove, so Log stays in step with Children. A file's write reads its parent's
 * free space, so a StoreFile has to live in a StoreFolder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using GalsaZa.Server;
using GalsaZa.Tests.Engine;
using GalsaZa.WebDAV.Server;
using GalsaZa.WebDAV.Server.Class1;
using GalsaZa.WebDAV.Server.MicrosoftExtensions;
using GalsaZa.WebDAV.Server.Paging;
using GalsaZa.WebDAV.Server.Quota;
using GalsaZa.WebDAV.Server.ResumableUpload;
using GalsaZa.WebDAV.Server.Search;
using GalsaZa.WebDAV.Server.Synchronization;

namespace GalsaZa.Tests.EngineExtensions
{
    // A folder with a byte quota, search, a change log for sync-collection and Windows attributes,
    // holding files that take resumable uploads.

    internal class StoreFolder : MemFolder, IFolder, ISearch, ISynchronizationCollection, IQuota, IMsItem
    {
        public long Limit = 100;
        public FileAttributes Attributes = FileAttributes.Directory | FileAttributes.Hidden;
        /// <summary>
        /// Change log; each token is Log.Count + 1 at insertion, so tokens run 1, 2, 3 and the
        /// latest token equals Log.Count.
        /// </summary>
        public readonly List<(int token, StoreFile file)> Log = new List<(int, StoreFile)>();
        public StoreFolder(string name, params StoreFile[] files) : base(name) { foreach (var f in files) Add(f); }

        public string Id => Name;
        public string ParentId => Parent?.Name;

        public void Add(StoreFile file) { Put(file); Log.Add((Log.Count + 1, file)); }

        public void Remove(StoreFile file)
        {
            Children.Remove(file);
            file.ChangeType = Change.Deleted;
            Log.Add((Log.Count + 1, file));
        }

        /// <summary>
        /// Because the class lists IFolder again, calls made through IFolder reach this method
        /// rather than the hidden base one. The file is added and logged before any content is
        /// written.
        /// </summary>
        public new async Task<IFile> CreateFileAsync(string name, Stream content, string contentType, long totalFileSize)
        {
            var file = new StoreFile(name, "");
            Add(file);
            if (content != null) await file.WriteAsync(content, contentType, 0, totalFileSize);
            return file;
        }

        public Task<long> GetUsedBytesAsync() => Task.FromResult(Children.OfType<MemFile>().Sum(f => (long)f.Data.Length));
        /// <summary>
        /// Can go negative once stored files exceed Limit; with the three test files, 12 + 4 + 9 =
        /// 25 bytes used leaves 75.
        /// </summary>
        public async Task<long> GetAvailableBytesAsync() => Limit - await GetUsedBytesAsync();
        public Task<FileAttributes> GetFileAttributesAsync() => Task.FromResult(Attributes);
        public Task SetFileAttributesAsync(FileAttributes value) { Attributes = value; return Task.CompletedTask; }

        // Changes after the token (all items when there is none), the last entry per file.
        public Task<DavChanges> GetChangesAsync(IList<PropertyName> propNames, string syncToken, bool deep, long? limit = null)
        {
            // An empty token means a full listing; int.Parse throws on a token that is not an
            // integer.
            int from = string.IsNullOrEmpty(syncToken) ? 0 : int.Parse(syncToken);
            var changes = new DavChanges { NewSyncToken = Log.Count.ToString() };
            // Distinct keeps each file once even if it was logged several times, and ChangeType is
            // read from the file, so it reflects the file's latest state. A full listing drops
            // deleted files. Example: after token 3, removing a file logs 4 and adding one logs 5;
            // token "3" then returns both files with new token "5".
            changes.AddRange(Log.Where(l => l.token > from).Select(l => l.file).Distinct().Where(f => from > 0 || f.ChangeType == Change.Changed));
            return Task.FromResult(changes);
        }

        // searchString is a name pattern with '*' / '%' wildcards, or a text to find in the content.
        public Task<PageResults> SearchAsync(string searchString, SearchOptions options, List<PropertyName> propNames, long? offset, long? nResults)
        {
            // Regex.Escape turns '*' into "\*", which is then replaced by ".*"; '%' is not
            // escaped, so it is replaced directly. The anchors make "note*" match note1.txt but
            // not list.txt.
            var name = new Regex("^" + Regex.Escape(searchString).Replace("\\*", ".*").Replace("%", ".*") + "$");
            var found = Children.OfType<MemFile>().Where(f => options.SearchName ? name.IsMatch(f.Name) : f.Text.Contains(searchString)).ToList();
            // The total is counted before paging: "snow" matches two files, offset 1 returns one
            // of them, and the total stays 2.
            return Task.FromResult(new PageResults(found.Skip((int)(offset ?? 0)).Take((int)(nResults ?? int.MaxValue)).Cast<IHierarchyItem>().ToList(), found.Count));
        }
    }

    internal class StoreFile : MemFile, IFile, IResumableUpload, IUploadProgress, IChangedItem, IBind, IMsItem
    {
        public FileAttributes Attributes = FileAttributes.Archive;
        public bool Cancelled;
        public StoreFile(string name, string text) : base(name, text) { TotalContentLength = Data.Length; }

        public Change ChangeType { get; set; } = Change.Changed;
        public string Id => Name;
        public string ParentId => Parent.Name;
        /// <summary>
        /// Advances one minute per accepted write from a fixed start, so the reported
        /// last-chunk-saved value is predictable.
        /// </summary>
        public DateTime LastChunkSaved { get; private set; } = new DateTime(2024, 5, 6, 7, 8, 9, DateTimeKind.Utc);
        public long BytesUploaded => Data.Length;
        public long TotalContentLength { get; private set; }

        /// <summary>
        /// IFile is listed again so IFile calls land here. TotalContentLength and LastChunkSaved
        /// change only after the quota check passes.
        /// </summary>
        public new async Task<bool> WriteAsync(Stream content, string contentType, long startIndex, long totalFileSize)
        {
            var folder = (StoreFolder)Parent;
            // Only the growth is charged. A 90-byte PUT over a 9-byte file needs 81 bytes against
            // 75 free, so it is rejected before any bytes change.
            if (totalFileSize - Data.Length > await folder.GetAvailableBytesAsync()) throw new InsufficientStorageException("Quota exceeded", InsufficientStorageException.QUOTA_NOT_EXCEEDED);
            TotalContentLength = totalFileSize;
            LastChunkSaved = LastChunkSaved.AddMinutes(1);
            return await base.WriteAsync(content, contentType, startIndex, totalFileSize);
        }

        /// <summary>
        /// Cancelling empties the content, so BytesUploaded drops to 0.
        /// </summary>
        public Task CancelUploadAsync() { Cancelled = true; Data = new byte[0]; return Task.CompletedTask; }
        public Task<IEnumerable<IResumableUpload>> GetUploadProgressAsync() => Task.FromResult<IEnumerable<IResumableUpload>>(new[] { this });
        public Task<FileAttributes> GetFileAttributesAsync() => Task.FromResult(Attributes);
        public Task SetFileAttributesAsync(FileAttributes value) { Attributes = value; return Task.CompletedTask; }
    }
}
