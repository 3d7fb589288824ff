// Stand-in for the Google Drive v3 client library (Google.Apis.Drive.v3, not served here): the
// service and request classes the GSuite engine (004) calls, with only the members it uses. Requests
// are carried out on the local Drive in DriveStore; sign-in is not rebuilt, the credential in the
// initializer is not asked for anything.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Google.Apis.Download;
using Google.Apis.Drive.v3.Data;
using Google.Apis.Services;
using Google.Apis.Upload;
using File = Google.Apis.Drive.v3.Data.File;

namespace Google.Apis.Drive.v3
{
    /// <summary>Drive API service.</summary>
    public class DriveService
    {
        /// <summary>OAuth scopes of the Drive API.</summary>
        public class Scope
        {
            public static string Drive = "https://www.googleapis.com/auth/drive";
            public static string DriveReadonly = "https://www.googleapis.com/auth/drive.readonly";
            public static string DriveFile = "https://www.googleapis.com/auth/drive.file";
        }

        /// <summary>
        /// The initializer is not read at all, so its ApplicationName and HTTP client settings have
        /// no effect here.
        /// </summary>
        public DriveService(BaseClientService.Initializer initializer)
        {
            DriveStore store = new DriveStore();
            Files = new FilesResource(store);
            Revisions = new RevisionsResource(store);
            Permissions = new PermissionsResource(store);
            Channels = new ChannelsResource(store);
        }

        public virtual FilesResource Files { get; }
        public virtual RevisionsResource Revisions { get; }
        public virtual PermissionsResource Permissions { get; }
        public virtual ChannelsResource Channels { get; }
    }

    /// <summary>Base of the requests: carries the request out on the local Drive when executed.</summary>
    public class DriveRequest<TResponse>
    {
        internal Func<TResponse> Execute;

        /// <summary>
        /// The request runs on the calling thread before this returns, so the task is already
        /// completed or faulted; the real library sends an HTTP request and completes the task
        /// later.
        /// </summary>
        public Task<TResponse> ExecuteAsync()
        {
            try
            {
                return Task.FromResult(Execute());
            }
            catch (Exception ex)
            {
                return Task.FromException<TResponse>(ex);
            }
        }
    }

    /// <summary>"files" resource.</summary>
    public class FilesResource
    {
        private readonly DriveStore store;

        internal FilesResource(DriveStore store)
        {
            this.store = store;
        }

        public virtual ListRequest List()
        {
            return new ListRequest(store);
        }

        public virtual ExportRequest Export(string fileId, string mimeType)
        {
            return new ExportRequest(store, fileId, mimeType);
        }

        public virtual WatchRequest Watch(Channel body, string fileId)
        {
            // The channel is only recorded in the store; nothing is ever posted to its Address,
            // whereas Drive sends change notifications there.
            return new WatchRequest { Execute = () => store.Watch(fileId, body) };
        }

        public virtual CreateRequest Create(File body)
        {
            return new CreateRequest { Execute = () => store.Create(body, null, null) };
        }

        public virtual CreateMediaUpload Create(File body, Stream stream, string contentType)
        {
            return new CreateMediaUpload(store, body, stream, contentType);
        }

        public virtual DeleteRequest Delete(string fileId)
        {
            return new DeleteRequest { Execute = () => { store.Delete(fileId); return string.Empty; } };
        }

        public class ListRequest : DriveRequest<FileList>
        {
            internal ListRequest(DriveStore store)
            {
                // All matching files come back in one list with no NextPageToken, and PageSize and
                // PageToken are not offered; the real service returns its results in pages.
                Execute = () => new FileList { Files = store.AllFiles().Where(DriveQuery.Parse(Q)).ToList() };
            }

            /// <summary>Search query.</summary>
            public virtual string Q { get; set; }
        }

        public class WatchRequest : DriveRequest<Channel>
        {
        }

        public class CreateRequest : DriveRequest<File>
        {
        }

        public class DeleteRequest : DriveRequest<string>
        {
        }

        public class ExportRequest
        {
            private readonly DriveStore store;
            private readonly string fileId;
            private readonly string mimeType;

            internal ExportRequest(DriveStore store, string fileId, string mimeType)
            {
                this.store = store;
                this.fileId = fileId;
                this.mimeType = mimeType;
            }

            /// <summary>Writes the exported content to <paramref name="stream"/>; failures come back in the progress.</summary>
            public async Task<IDownloadProgress> DownloadAsync(Stream stream)
            {
                return await Progress.RunAsync(async () =>
                {
                    byte[] content = store.Export(fileId, mimeType);
                    await stream.WriteAsync(content, 0, content.Length);
                    return content.Length;
                });
            }
        }

        public class CreateMediaUpload
        {
            private readonly DriveStore store;
            private readonly File body;
            private readonly Stream stream;
            private readonly string contentType;

            internal CreateMediaUpload(DriveStore store, File body, Stream stream, string contentType)
            {
                this.store = store;
                this.body = body;
                this.stream = stream;
                this.contentType = contentType;
            }

            /// <summary>File created by a completed upload.</summary>
            public File ResponseBody { get; private set; }

            /// <summary>Uploads the stream from its start; failures come back in the progress.</summary>
            public async Task<IUploadProgress> UploadAsync()
            {
                return await Progress.RunAsync(async () =>
                {
                    MemoryStream content = new MemoryStream();
                    stream.Seek(0, SeekOrigin.Begin);
                    await stream.CopyToAsync(content);
                    ResponseBody = store.Create(body, content.ToArray(), contentType);
                    return content.Length;
                });
            }
        }
    }

    /// <summary>Outcome of a download or an upload.</summary>
    internal class Progress : IDownloadProgress, IUploadProgress
    {
        private readonly bool completed;

        private Progress(bool completed, long bytes, Exception exception)
        {
            this.completed = completed;
            BytesDownloaded = bytes;
            Exception = exception;
        }

        /// <summary>Runs a transfer that answers the bytes moved; its failure is kept in the progress.</summary>
        internal static async Task<Progress> RunAsync(Func<Task<long>> transfer)
        {
            try
            {
                return new Progress(true, await transfer(), null);
            }
            catch (Exception ex)
            {
                return new Progress(false, 0, ex);
            }
        }

        DownloadStatus IDownloadProgress.Status => completed ? DownloadStatus.Completed : DownloadStatus.Failed;
        UploadStatus IUploadProgress.Status => completed ? UploadStatus.Completed : UploadStatus.Failed;
        public long BytesDownloaded { get; }
        public long BytesSent => BytesDownloaded;
        public Exception Exception { get; }
    }

    /// <summary>"revisions" resource.</summary>
    public class RevisionsResource
    {
        private readonly DriveStore store;

        internal RevisionsResource(DriveStore store)
        {
            this.store = store;
        }

        public virtual ListRequest List(string fileId)
        {
            // Each Revision carries only its Id ("1", "2", ...); the real service also fills
            // fields such as MimeType and ModifiedTime.
            return new ListRequest { Execute = () => new RevisionList { Revisions = store.RevisionIds(fileId).Select(id => new Revision { Id = id }).ToList() } };
        }

        public class ListRequest : DriveRequest<RevisionList>
        {
        }
    }

    /// <summary>"permissions" resource.</summary>
    public class PermissionsResource
    {
        private readonly DriveStore store;

        internal PermissionsResource(DriveStore store)
        {
            this.store = store;
        }

        public virtual CreateRequest Create(Permission body, string fileId)
        {
            return new CreateRequest { Execute = () => store.AddPermission(fileId, body) };
        }

        public class CreateRequest : DriveRequest<Permission>
        {
            /// <summary>Whether to e-mail the grantee; nobody is e-mailed here.</summary>
            public virtual bool? SendNotificationEmail { get; set; }
        }
    }

    /// <summary>"channels" resource.</summary>
    public class ChannelsResource
    {
        private readonly DriveStore store;

        internal ChannelsResource(DriveStore store)
        {
            this.store = store;
        }

        public virtual StopRequest Stop(Channel body)
        {
            return new StopRequest { Execute = () => { store.StopChannel(body); return string.Empty; } };
        }

        public class StopRequest : DriveRequest<string>
        {
        }
    }
}
