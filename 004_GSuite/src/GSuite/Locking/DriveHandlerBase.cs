using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Drive.v3;
using Google.Apis.Drive.v3.Data;
using Google.Apis.Download;
using Google.Apis.Http;
using Google.Apis.Services;
using Google.Apis.Upload;
using GalsaZa.GSuite.Server;
using GalsaZa.Server;
using GalsaZa.Server.Extensibility;
using GalsaZa.WebDAV.Server;
using GalsaZa.WebDAV.Server.Class2;
using GalsaZa.WebDAV.Server.Impl.Util;
using Newtonsoft.Json;
using File = Google.Apis.Drive.v3.Data.File;

namespace GSuite.Locking
{
    /// <summary>
    /// A method handler that provides access to files in Google Drive.
    /// </summary>
    /// <remarks>
    /// Provide your settings in <see cref="T:ObviRia.UserEngine"/>.
    /// </remarks>
    internal abstract class DriveHandlerBase : IMethodHandler<IHierarchyItemBase>
    {
        #region Fields

        /// <summary>
        /// DeltaV protocol namespace.
        /// </summary>
        protected const string DavNamespace = "DAV:";
        /// <summary>
        /// Google Drive file change notification destination url.
        /// </summary>
        internal readonly string NotificationBaseUrl;

        /// <summary>
        /// Google service account user that has access to user's Google Drive.
        /// </summary>
        protected readonly DriveService DriveService;
        #endregion

        #region Abstract Methods

        /// <summary>
        /// Processes WebDAV, WebDAV Ext, BDOpenWith methods, see <see cref="T:GalsaZa.Server.IMethodHandler"/> for details.
        /// </summary>
        /// <param name="context">Method context.</param>
        /// <param name="hierarchyItem">Hierarchy item.</param>
        /// <returns>Returns task.</returns>
        public abstract Task ProcessRequestAsync(ContextAsync<IHierarchyItemBase> context, IHierarchyItemBase hierarchyItem);

        /// <summary>
        /// Method is called to check if GalsaZa WebDAV Server Engine should call <see cref="M:GalsaZa.Server.IMethodHandler.ProcessRequestAsync(ContextAsync,GalsaZa.Server.IHierarchyItemBase)"/> for the method that was set as a generic method handler.
        /// If you set methiod handler for particular folder or file and <see cref="M:GalsaZa.Server.IMethodHandler.ProcessRequestAsync(ContextAsync,GalsaZa.Server.IHierarchyItemBase)"/> is called, this method returns <c>true</c>.
        /// </summary>
        /// <param name="item">Remote hierarchy item.</param>
        /// <returns>Returns <c>true</c> if this method handler should process particular method for a specified hierarchy item.</returns>
        public abstract bool AppliesTo(IHierarchyItemBase item);
        #endregion

        #region Construction

        /// <summary>
        /// Creates instance of <see cref="T:GSuite.Locking.DriveHandlerBase"/> class.
        /// </summary>
        /// <param name="serviceAccountEmail">Service account email.</param>
        /// <param name="certificatePath">Path to certificate.</param>
        /// <param name="notificationUrlPath">Drive changes notification destination path. For example, if your destination is https://myserver.example/mydestinationpath, set '/mydestinationpath'</param>
        /// <remarks>
        /// Service account name and certificate are available in Google Developer Console at https://console.developers.google.com/.
        /// </remarks>
        public DriveHandlerBase(string serviceAccountEmail, string certificatePath, string notificationUrlPath)
        {
            ServiceAccountCredential credential = new ServiceAccountCredential(new ServiceAccountCredential.Initializer(serviceAccountEmail)
            {
                Scopes = new[] {DriveService.Scope.Drive, DriveService.Scope.DriveReadonly, DriveService.Scope.DriveFile}
            }.FromPrivateKey(certificatePath));

            BaseClientService.Initializer initializer = new BaseClientService.Initializer() { HttpClientInitializer = credential, ApplicationName = "GalsaZa Server for GSuite" };
            DriveService = new DriveService(initializer);
            // This is a path only; SubscribeToChangesAsync prefixes it with the host of the
            // current request.
            this.NotificationBaseUrl = notificationUrlPath;
        }
        #endregion

        #region Virtual Methods

        /// <summary>
        /// Get a value indicating whether this GalsaZa DeltaV Server Engine should enable output buffering is your custom method handler implementation.
        /// </summary>
        /// <remarks>Output buffering is enabled by default. If output buffering is enabled, GalsaZa WebDAV Engine will call <see cref="T:GalsaZa.Server.IHierarchyItemAsync"/> methods to write the content to a memory stream and then asynchronously flush it to the client. Enabling output buffering improves performance, and avoids the "The response is too big to be buffered." error message.</remarks>
        public virtual bool EnableOutputBuffering
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Get a value indicating whether this GalsaZa DeltaV Server Engine should generate log for all WebDAV events.
        /// </summary>
        /// <remarks>Logging is enabled by default. This dramatically impacts server performance. We recommend disabling logging if you do not need it.</remarks>
        public virtual bool EnableOutputDebugLogging
        {
            get
            {
                return true;
            }
        }


        /// <summary>
        /// Get a value indicating whether this GalsaZa DeltaV Server Engine should generate log for all DeltaV and WebDAV events that are sent by the client to the server.
        /// </summary>
        /// <remarks>Logging is enabled by default. This dramatically impacts server performance. We recommend disabling logging if you do not need it.</remarks>
        public virtual bool EnableInputDebugLogging
        {
            get
            {
                return true;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Throws <see cref="T:GalsaZa.WebDAV.Server.DavException"/> is item is null with <see cref="F:GalsaZa.WebDAV.Server.DavStatus.NOT_FOUND"/> error. 
        /// </summary>
        /// <param name="item"></param>
        protected void EnsureExists(IHierarchyItemBase item)
        {
            // A null item means the requested path does not exist, so the request ends with a
            // NOT_FOUND status.
            if (item == null)
                throw new DavException("Item doesn't exist", DavStatus.NOT_FOUND);
        }

        /// <summary>
        /// Get ID of folder by name in root.
        /// </summary>
        /// <param name="folderName"></param>
        /// <returns></returns>
        protected async Task<string> FindFolderIdAsync(string folderName)
        {
            FilesResource.ListRequest lr = DriveService.Files.List();
            // The query has no parent condition, so a folder with this name anywhere the service
            // account can see matches. With several matches the first one returned wins; with none
            // the result is null.
            lr.Q = "mimeType='application/vnd.google-apps.folder' and name='" + EscapeQueryValue(folderName) + "'";
            var result = await lr.ExecuteAsync();
            return result.Files.FirstOrDefault()?.Id;
        }

        /// <summary>
        /// Get the ID of the Google Drive item that corresponds to the WebDAV item.
        /// </summary>
        /// <param name="context">Context.</param>
        /// <param name="item">Item.</param>
        /// <returns>Returns the ID of corresponding item in Google Drive or <c>null</c> if it is not found.</returns>
        protected async Task<string> FindItemIdAsync(ContextAsync<IHierarchyItemBase> context, IHierarchyItemBase item)
        {
            string path = null;
            // The parent folder is looked up by the absolute URL of the item's parent, the same
            // name CreateFolderAsync gives new folders. Both must build this URL the same way or
            // uploaded items are never found. Backslashes from Path.GetDirectoryName are turned
            // back into URL slashes.
            string parentPath = UrlUtil.CreateUrl(context.Request, Path.GetDirectoryName(item.Path).Replace("\\", "/"), true);
            string parentId = await FindFolderIdAsync(parentPath);

            if (!string.IsNullOrEmpty(parentId))
            {
                FilesResource.ListRequest listRequest = DriveService.Files.List();
                // Matches either the full name or the name without extension. For example,
                // report.docx matches a Drive item called report.docx or report.
                listRequest.Q = "'" + parentId + "' in parents and (name='" + EscapeQueryValue(item.Name) + "' or name='" + EscapeQueryValue(System.IO.Path.GetFileNameWithoutExtension(item.Name)) + "')";
                FileList result = await listRequest.ExecuteAsync();
                path = result.Files.FirstOrDefault()?.Id;
            }
            return path;

        }

        /// <summary>
        /// Reads file content from Google Drive.
        /// </summary>
        /// <param name="hierarchyItem">GSuite file to write to.</param>
        /// <param name="driveFileId">Id of an existing Drive file to read from.</param>
        /// <returns>Returns <c>true</c> if content was updated, <c>false</c> if content in WebDAV server is already up to date.</returns>
        protected async Task<bool> DownloadExportAsync(IContent hierarchyItem, string driveFileId)
        {
            // The file is exported in the item's own content type, so the item's ContentType must
            // be an export format Drive supports for this document.
            FilesResource.ExportRequest listRequest = DriveService.Files.Export(driveFileId, hierarchyItem.ContentType);
            using (MemoryStream memoryStream = new MemoryStream())
            {
                IDownloadProgress progress = await listRequest.DownloadAsync(memoryStream);
                switch (progress.Status)
                {
                    case DownloadStatus.Completed:
                        // DownloadAsync leaves the stream positioned at its end, so it is rewound
                        // before its content is handed on.
                        memoryStream.Seek(0, System.IO.SeekOrigin.Begin);
                        // Writes exactly the downloaded byte count, starting at offset 0. The
                        // return value passes through WriteAsync's result.
                        return await hierarchyItem.WriteAsync(memoryStream, hierarchyItem.ContentType, 0, progress.BytesDownloaded);

                    default:
                        // Any status other than Completed rethrows the exception stored in the
                        // download progress.
                        throw progress.Exception;
                }
            }
        }

        /// <summary>
        /// Watch file for changes.
        /// </summary>
        /// <param name="context">Context.</param>
        /// <param name="hierarchyItem">File to watch.</param>
        /// <param name="driveFileId">Google Drive file id.</param>
        /// <param name="driveRevisionId">Google Drive file revision id.</param>
        /// <returns>Returns <c>true</c> if watch was successfully created, <c>false</c> otherwise.</returns>
        protected async Task<bool> SubscribeToChangesAsync(ContextAsync<IHierarchyItemBase> context, IHierarchyItemBase hierarchyItem, string driveFileId, string driveRevisionId)
        {
            try
            {
                FilesResource.WatchRequest watchRequest = DriveService.Files.Watch(new Channel()
                {
                    Id = ((IContent)hierarchyItem).Etag, // Change Id on the file content update to create new watch channel.
                    Type = "web_hook",
                    Expiration = (long)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).Add(TimeSpan.FromDays(1)).TotalMilliseconds),
                    Address = UrlUtil.GetRequestHost(context.Request) + this.NotificationBaseUrl,
                    Token = JsonConvert.SerializeObject(new GNotificationToken(hierarchyItem.Path, driveRevisionId)) // Token associates notification with specific file. We send path to the file and revision id to process notification.
                }, driveFileId);
                Channel channel = await watchRequest.ExecuteAsync();
                return !string.IsNullOrEmpty(channel.Id);
            }
            catch (Exception ex)
            {
                // This failure is not logged; other failures are logged. Every failure returns
                // false rather than throwing, so callers carry on without a watch.
                if (!ex.Message.Contains("channelIdNotUnique")) // Ignore error, we create a new wathc on file content update with same id that fails since watch channel with specified id already exists.
                { 
                    context.Engine.Logger.LogError("Creating GSuite watch channel on file " + hierarchyItem.Path + " failed. To receive file content updates from G Suite your server must process POST requests sent by Google to https://yourserver/.", ex);
                }
            }
            return false;
        }


        /// <summary>
        /// Assings read/write permissions to the item for everyone to allow concurrent access.
        /// </summary>
        /// <param name="driveItemId">Id of the Drive item to assing permissions for. Folder or file.</param>
        private async Task ShareWithEveryoneAsync(string driveItemId)
        {
            PermissionsResource.CreateRequest createRequest = DriveService.Permissions.Create(
                new Permission()
                {
                    Type = "anyone",
                    Role = "writer"
                }, driveItemId);
            createRequest.SendNotificationEmail = false;
            await createRequest.ExecuteAsync();
        }

        /// <summary>
        /// Stops watching file for changes.
        /// </summary>
        /// <param name="driveChannelId">Drive channel Id to stop.</param>
        /// <param name="driveResourceId">Drive resource Id of the channel.</param>
        protected async Task StopChannelAsync(string driveChannelId, string driveResourceId)
        {
            await DriveService.Channels.Stop(new Channel() { Id = driveChannelId, ResourceId = driveResourceId }).ExecuteAsync(); // If there is no channel exception is thrown.
        }


        private string GetGoogleMimeType(string path)
        {
            string mimeType = string.Empty;
            // Only the last extension counts, without its dot, and matching is case-sensitive. For
            // example, /docs/report.docx gives a Google document type, but REPORT.DOCX, a file
            // with no extension or any other extension gives the empty string, and the upload
            // keeps its own content type.
            switch (System.IO.Path.GetExtension(path).Trim(new char[] { '.' }))
            {
                case "rtf":
                case "doc":
                case "docx":
                    mimeType = "application/vnd.google-apps.document";
                    break;
                case "xls":
                case "xlsx":
                    mimeType = "application/vnd.google-apps.spreadsheet";
                    break;
                case "ppt":
                case "pptx":
                    mimeType = "application/vnd.google-apps.presentation";
                    break;
            }
            return mimeType;
        }

        /// <summary>
        /// Escapes a value for use inside a quoted Google Drive query string.
        /// </summary>
        /// <param name="value">Value to escape.</param>
        /// <returns>Escaped value.</returns>
        private static string EscapeQueryValue(string value)
        {
            // Backslashes must be doubled before quotes are escaped; reversed, the backslash added
            // in front of each quote would itself be doubled. For example, O'Brien becomes
            // O\'Brien and a\b becomes a\\b. A null value stays null.
            return value?.Replace("\\", "\\\\").Replace("'", "\\'");
        }

        #endregion

        #region Shared DeltaV Methods

        /// <summary>
        /// Gets ID of Drive folder that will be used as parent for the item. Creates the folder if it doesn't exist.
        /// </summary>
        /// <param name="context">Context.</param>
        /// <param name="hierarchyItem">File or folder.</param>
        /// <returns>ID of the corresponding folder in Google Drive.</returns>
        protected async Task<string> CreateFolderAsync(ContextAsync<IHierarchyItemBase> context, IHierarchyItemBase hierarchyItem)
        {
            // Same URL-based folder name as in FindItemIdAsync. A missing folder is created at the
            // Drive root with no parents, named with the full URL.
            string folderPath = UrlUtil.CreateUrl(context.Request, Path.GetDirectoryName(hierarchyItem.Path).Replace("\\", "/"), true);
            string folderId = await FindFolderIdAsync(folderPath);

            // Creates Google Drive folder.
            if (string.IsNullOrEmpty(folderId))
            {
                File fileMetadata = new File();
                fileMetadata.Name = folderPath;
                fileMetadata.MimeType = "application/vnd.google-apps.folder";
                FilesResource.CreateRequest createRequest = DriveService.Files.Create(fileMetadata);
                // Returns null if the create response is null.
                folderId = (await createRequest.ExecuteAsync())?.Id;
            }
            return folderId;
        }

        /// <summary>
        /// Writes active lock information as specified in http://tools.ietf.org/html/rfc3253#section-3.9.
        /// </summary>
        /// <param name="writer">Result response will be written.</param>
        /// <param name="lockResult">Information about lock to write in response.</param>
        /// <param name="request">Default WebDAV request <see cref="T:GalsaZa.Server.RequestAsync"/>.</param>
        /// <param name="hierarchyItem">Requested file or folder.</param>
        /// <returns>Task.</returns>
        private static async Task WriteActiveLockAsync(XmlWriter writer, LockResult lockResult, RequestAsync request, IHierarchyItemBase hierarchyItem)
        {
            await writer.WriteStartElementAsync(null, "activelock", DavNamespace);
            await writer.WriteStartElementAsync(null, "lockscope", DavNamespace);
            // The lock scope is always written as shared, the depth as 0 and the owner as empty,
            // whatever the lock result holds.
            await writer.WriteElementStringAsync(null, "shared", DavNamespace, string.Empty);
            await writer.WriteEndElementAsync();

            await writer.WriteStartElementAsync(null, "locktype", DavNamespace);
            await writer.WriteElementStringAsync(null, "write", DavNamespace, string.Empty);
            await writer.WriteEndElementAsync();

            await writer.WriteElementStringAsync(null, "depth", DavNamespace, "0");

            await writer.WriteElementStringAsync(null, "owner", DavNamespace, string.Empty);

            await writer.WriteStartElementAsync(null, "timeout", DavNamespace);
            // Fractions of a second are dropped. For example, a timeout of 90.7 seconds is written
            // as Second-90.
            await writer.WriteStringAsync("Second-" + (long)lockResult.TimeOut.TotalSeconds);
            await writer.WriteEndElementAsync();

            await writer.WriteStartElementAsync(null, "locktoken", DavNamespace);
            // The token is prefixed with the opaquelocktoken: URI scheme.
            await writer.WriteElementStringAsync(null, "href", DavNamespace, "opaquelocktoken:" + lockResult.Token);
            await writer.WriteEndElementAsync();

            await writer.WriteEndElementAsync();
        }
        #endregion

        #region Shared Methods 

        /// <summary>
        /// Uploads file content to Google Drive and writes Google Drive properties of the file to the response.
        /// </summary>
        /// <param name="context">Context.</param>
        /// <param name="lockResult">Information about lock to write in response.</param>
        /// <param name="hierarchyItem">WebDAV file to upload to Google Drive.</param>
        /// <param name="keepRevisions">If <c>true</c> the latest revision ID is written to response and the file is watched for changes.</param>
        /// <param name="ownerCanEdit">Specifies if user can edit the Google Drive document.</param>
        /// <returns>Task.</returns>
        protected async Task UploadContentAsync(ContextAsync<IHierarchyItemBase> context, LockResult lockResult, IHierarchyItemBase hierarchyItem, bool keepRevisions, bool ownerCanEdit)
        {
            string id = string.Empty;
            string driveFileVersionId = string.Empty;
            // The item must implement IContent; otherwise content is null and the read below
            // throws.
            IContent content = hierarchyItem as IContent;

            using (MemoryStream memoryStream = new MemoryStream())
            {
                // Read the file content.
                await content.ReadAsync(memoryStream, 0, content.ContentLength);

                // Convert Word, Excel, PowerPoint documents to Google Drive format.
                string mimeType = this.GetGoogleMimeType(hierarchyItem.Path);

                File body = new File();
                body.Name = hierarchyItem.Name;

                // The parent folder must exist before Parents can be set, so it is found or
                // created first.
                string destFolderId = await CreateFolderAsync(context, hierarchyItem);
                body.Parents = new[] { destFolderId };
                body.ETag = content.Etag;

                // Setting a Google Apps type here makes Drive convert the uploaded file into that
                // format.
                if (!string.IsNullOrEmpty(mimeType))
                {
                    body.MimeType = mimeType;
                }
                // A zero-length file is created from metadata alone, with no media upload.
                if(content.ContentLength != 0)
                {
                    var createRequest = DriveService.Files.Create(body, memoryStream, content.ContentType);
                    var uploadProgress = await createRequest.UploadAsync();
                    // If the upload does not complete, id stays empty and the steps below run with
                    // it.
                    if(uploadProgress.Status == UploadStatus.Completed)
                    {
                        id = createRequest.ResponseBody.Id;
                    }
                }
                else
                {
                    var createRequest = DriveService.Files.Create(body);
                    id = (await createRequest.ExecuteAsync()).Id;
                }

                if (keepRevisions)
                {
                    var revisionList = await DriveService.Revisions.List(id).ExecuteAsync();
                    // The last listed revision is taken as the current one. It is null when the
                    // list is empty, and then no grevisionid element is written.
                    driveFileVersionId = revisionList.Revisions.LastOrDefault()?.Id;
                }
                // Runs only after id is known: it grants the "anyone" type the writer role on the
                // new file.
                await ShareWithEveryoneAsync(id); // Add read / write permissions for everyone on file creation to collaborate with others.
                // Properties are written to the response before the watch is created, so a failed
                // watch does not change the response body.
                await WritePropertiesAsync(context, id, driveFileVersionId, hierarchyItem, lockResult, ownerCanEdit);
                if (keepRevisions)
                {
                    await SubscribeToChangesAsync(context, hierarchyItem, id, driveFileVersionId);  // Add watch.
                }

                // Status is set after the properties have been written.
                await ResponseStatusExtensions.SetStatusAsync(ContextConverter.ConvertToDavContext(context), DavStatus.OK);
            }
        }

        #endregion

        #region Responses

        /// <summary>
        /// Writes Google Drive properties of the item to the response.
        /// </summary>
        /// <param name="context">Context.</param>
        /// <param name="gEditFile">Google Drive file ID.</param>
        /// <param name="driveFileVersionId">Google Drive file version ID.</param>
        /// <param name="hierarchyItem">Item to write to response.</param> 
        /// <param name="lockResult">Information about lock to write in response.</param>
        /// <param name="ownerCanEdit">Specifies if user can edit the Google Drive document.</param>
        /// <returns>Task.</returns>
        protected async Task WritePropertiesAsync(ContextAsync<IHierarchyItemBase> context, string gEditFile, string driveFileVersionId, IHierarchyItemBase hierarchyItem, LockResult lockResult, bool ownerCanEdit)
        {
            // Headers are set before anything is written to the output stream, and the XML writer
            // uses the same encoding as the Content-Type charset.
            context.Response.ContentType = "application/xml; charset=" + context.Engine.ContentEncoding.WebName;
            context.Response.ContentEncoding = context.Engine.ContentEncoding;
            XmlWriter writer = XmlWriter.Create(context.Response.OutputStream,
                new XmlWriterSettings()
                {
                    Async = true,
                    Encoding = context.Engine.ContentEncoding,
                    Indent = context.Engine.OutputXmlFormatting
                });

            await writer.WriteStartDocumentAsync();

            // Write for the standard properties.
            await writer.WriteStartElementAsync("d", "prop", DavNamespace);

            if (ownerCanEdit) // Write edit element if user can edit the document, preview element otherwise.
            {
                // The galsaza prefix is declared on the prop element before any child uses it. The
                // namespace URI differs between edit and preview, so clients tell the two apart by
                // namespace as well as by element name.
                await writer.WriteAttributeStringAsync("xmlns", "galsaza", null, "https://www.galsaza.com/geditschema/");
                await writer.WriteElementStringAsync("galsaza", "gedit", null, gEditFile);
            }
            else
            {
                await writer.WriteAttributeStringAsync("xmlns", "galsaza", null, "https://www.galsaza.com/gpreviewschema/");
                await writer.WriteElementStringAsync("galsaza", "gpreview", null, gEditFile);
            }

            if (!string.IsNullOrEmpty(driveFileVersionId))
            {
                // Reuses the galsaza prefix declared above, in whichever schema was chosen.
                await writer.WriteElementStringAsync("galsaza", "grevisionid", null, driveFileVersionId);
            }
            if (lockResult != null)// Write lock information.
            {
                await writer.WriteStartElementAsync(null, "lockdiscovery", DavNamespace);
                await WriteActiveLockAsync(writer, lockResult, context.Request, hierarchyItem);
                await writer.WriteEndElementAsync();
            }

            // Write end of the standard properties.
            await writer.WriteEndElementAsync();

            await writer.WriteEndDocumentAsync();
            // The writer buffers its output; without this flush, part of the XML may never reach
            // the response stream.
            await writer.FlushAsync();
        }

        #endregion
    }
}
