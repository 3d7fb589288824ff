// Stand-in for Google Drive itself (the server cannot be had here): keeps Drive files, their content
// revisions, permissions and watch channels in a folder on this machine. The folder is
// $GALSAZA_GOOGLE_DRIVE_DIR, or "GalsaZa.GoogleDrive" in the temp folder. Layout:
//   files/<id>/file.json          metadata, content type of the upload (of a Docs Editors file made without
//                                 one: its own Office type), permissions
//   files/<id>/revisions/<n>      content of revision n (1, 2, ...); the highest is the current content;
//                                 an edit made in Google Docs is a new revision file
//   channels/<channel id>.json    watch channel and the file it watches
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Google.Apis.Drive.v3.Data;
using Newtonsoft.Json;
using File = Google.Apis.Drive.v3.Data.File;

namespace Google.Apis.Drive.v3
{
    internal class DriveStore
    {
        internal const string FolderMimeType = "application/vnd.google-apps.folder";

        /// <summary>Office type of each Docs Editors type, which a file made without an upload is exported to.</summary>
        private static readonly Dictionary<string, string> OfficeTypes = new Dictionary<string, string>
        {
            ["application/vnd.google-apps.document"] = "application/vnd.openxmlformats-officedocument.wordprocessingml.document",
            ["application/vnd.google-apps.spreadsheet"] = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
            ["application/vnd.google-apps.presentation"] = "application/vnd.openxmlformats-officedocument.presentationml.presentation"
        };

        internal class StoredFile
        {
            public File File { get; set; }
            public string ContentType { get; set; }
            public List<Permission> Permissions { get; set; } = new List<Permission>();
        }

        internal class StoredChannel
        {
            public Channel Channel { get; set; }
            public string FileId { get; set; }
        }

        private static readonly object sync = new object();
        private readonly string root;

        internal DriveStore()
        {
            string dir = Environment.GetEnvironmentVariable("GALSAZA_GOOGLE_DRIVE_DIR");
            root = string.IsNullOrEmpty(dir) ? Path.Combine(Path.GetTempPath(), "GalsaZa.GoogleDrive") : dir;
            Directory.CreateDirectory(Path.Combine(root, "files"));
            Directory.CreateDirectory(Path.Combine(root, "channels"));
        }

        internal static GoogleApiException Error(HttpStatusCode status, string reason, string message)
        {
            return new GoogleApiException("drive", message + " [" + (int)status + "] Reason[" + reason + "]") { HttpStatusCode = status };
        }

        private string FileDir(string id)
        {
            return Path.Combine(root, "files", id);
        }

        private string RevisionDir(string id)
        {
            return Path.Combine(FileDir(id), "revisions");
        }

        private string ChannelPath(string channelId)
        {
            return Path.Combine(root, "channels", Uri.EscapeDataString(channelId) + ".json");
        }

        internal StoredFile Load(string id)
        {
            string path = Path.Combine(FileDir(id ?? ""), "file.json");
            if (string.IsNullOrEmpty(id) || !System.IO.File.Exists(path))
                throw Error(HttpStatusCode.NotFound, "notFound", "File not found: " + id + ".");
            return JsonConvert.DeserializeObject<StoredFile>(System.IO.File.ReadAllText(path));
        }

        private void Save(StoredFile stored)
        {
            System.IO.File.WriteAllText(Path.Combine(FileDir(stored.File.Id), "file.json"), JsonConvert.SerializeObject(stored));
        }

        internal IEnumerable<File> AllFiles()
        {
            lock (sync)
            {
                return Directory.GetDirectories(Path.Combine(root, "files"))
                    .Where(d => System.IO.File.Exists(Path.Combine(d, "file.json")))
                    .Select(d => Load(Path.GetFileName(d)).File)
                    .ToList();
            }
        }

        /// <summary>Creates a file; a non-folder gets its content (empty when none) as revision 1.</summary>
        internal File Create(File metadata, byte[] content, string contentType)
        {
            lock (sync)
            {
                File file = new File
                {
                    Id = Guid.NewGuid().ToString("N"),
                    Name = metadata.Name,
                    MimeType = string.IsNullOrEmpty(metadata.MimeType) ? contentType ?? "application/octet-stream" : metadata.MimeType,
                    Parents = metadata.Parents?.ToList() ?? new List<string>(),
                    ETag = metadata.ETag
                };
                // A file made without parents keeps an empty Parents list, whereas Drive would
                // place it in the user's My Drive root.
                foreach (string parent in file.Parents)
                {
                    if (Load(parent).File.MimeType != FolderMimeType)
                        throw Error(HttpStatusCode.BadRequest, "invalidParent", "Parent " + parent + " is not a folder.");
                }
                Directory.CreateDirectory(FileDir(file.Id));
                OfficeTypes.TryGetValue(file.MimeType, out string officeType);
                Save(new StoredFile { File = file, ContentType = contentType ?? officeType });
                if (file.MimeType != FolderMimeType)
                {
                    Directory.CreateDirectory(RevisionDir(file.Id));
                    System.IO.File.WriteAllBytes(Path.Combine(RevisionDir(file.Id), "1"), content ?? new byte[0]);
                }
                return file;
            }
        }

        internal void Delete(string id)
        {
            lock (sync)
            {
                Load(id);
                // Only this file's own folder is removed, so files under a deleted folder stay and
                // keep a parent id that no longer loads; Drive deleting a folder also deletes the
                // descendants the user owns.
                Directory.Delete(FileDir(id), true);
            }
        }

        /// <summary>Revision ids of the file, oldest first.</summary>
        internal List<string> RevisionIds(string id)
        {
            lock (sync)
            {
                if (Load(id).File.MimeType == FolderMimeType)
                    throw Error(HttpStatusCode.Forbidden, "revisionsNotSupported", "The file does not support revisions.");
                return Directory.GetFiles(RevisionDir(id))
                    .Select(Path.GetFileName)
                    .Where(n => n.All(char.IsDigit))
                    .OrderBy(long.Parse)
                    .ToList();
            }
        }

        /// <summary>Current content of a Docs Editors file in the requested format.</summary>
        internal byte[] Export(string id, string mimeType)
        {
            lock (sync)
            {
                StoredFile stored = Load(id);
                if (!stored.File.MimeType.StartsWith("application/vnd.google-apps.") || stored.File.MimeType == FolderMimeType)
                    throw Error(HttpStatusCode.Forbidden, "fileNotExportable", "Export only supports Docs Editors files.");
                // Content is kept in the format it was uploaded in; no other format can be produced here.
                if (!string.Equals(stored.ContentType, mimeType, StringComparison.OrdinalIgnoreCase))
                    throw Error(HttpStatusCode.BadRequest, "badRequest", "Cannot export " + id + " as " + mimeType + ".");
                return System.IO.File.ReadAllBytes(Path.Combine(RevisionDir(id), RevisionIds(id).Last()));
            }
        }

        internal Permission AddPermission(string id, Permission permission)
        {
            lock (sync)
            {
                StoredFile stored = Load(id);
                // Only Type and Role are kept: the grantee's EmailAddress and Domain are dropped,
                // though Drive keeps and returns them.
                Permission added = new Permission { Id = Guid.NewGuid().ToString("N"), Type = permission.Type, Role = permission.Role };
                stored.Permissions.Add(added);
                Save(stored);
                return added;
            }
        }

        internal Channel Watch(string fileId, Channel channel)
        {
            lock (sync)
            {
                Load(fileId);
                if (string.IsNullOrEmpty(channel.Id) || string.IsNullOrEmpty(channel.Address))
                    throw Error(HttpStatusCode.BadRequest, "required", "Channel id and address are required.");
                StoredChannel existing = System.IO.File.Exists(ChannelPath(channel.Id))
                    ? JsonConvert.DeserializeObject<StoredChannel>(System.IO.File.ReadAllText(ChannelPath(channel.Id))) : null;
                // A channel whose file was deleted or whose expiration has passed no longer holds its id.
                if (existing != null && System.IO.File.Exists(Path.Combine(FileDir(existing.FileId), "file.json"))
                    && (existing.Channel.Expiration ?? long.MaxValue) > DateTimeOffset.UtcNow.ToUnixTimeMilliseconds())
                    throw Error(HttpStatusCode.BadRequest, "channelIdNotUnique", "Channel id " + channel.Id + " not unique.");
                // ResourceId is set to the file id itself, whereas Drive returns an opaque id that
                // is needed to stop the channel but does not name the file.
                Channel created = new Channel
                {
                    Id = channel.Id,
                    Type = channel.Type,
                    Expiration = channel.Expiration,
                    Address = channel.Address,
                    Token = channel.Token,
                    ResourceId = fileId
                };
                System.IO.File.WriteAllText(ChannelPath(channel.Id), JsonConvert.SerializeObject(new StoredChannel { Channel = created, FileId = fileId }));
                return created;
            }
        }

        internal void StopChannel(Channel channel)
        {
            lock (sync)
            {
                string path = ChannelPath(channel.Id ?? "");
                if (string.IsNullOrEmpty(channel.Id) || !System.IO.File.Exists(path)
                    || JsonConvert.DeserializeObject<StoredChannel>(System.IO.File.ReadAllText(path)).Channel.ResourceId != channel.ResourceId)
                    throw Error(HttpStatusCode.NotFound, "notFound", "Channel " + channel.Id + " not found for resource " + channel.ResourceId + ".");
                System.IO.File.Delete(path);
            }
        }
    }
}
