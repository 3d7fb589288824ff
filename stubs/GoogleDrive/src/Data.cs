// Stand-in for the Google Drive v3 client library (Google.Apis.Drive.v3, not served here): the data
// classes the GSuite engine (004) reads and writes, with only the members it uses.
using System.Collections.Generic;

namespace Google.Apis.Drive.v3.Data
{
    /// <summary>Drive file or folder metadata.</summary>
    public class File
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string MimeType { get; set; }
        public IList<string> Parents { get; set; }
        public string ETag { get; set; }
    }

    /// <summary>Result of a file list.</summary>
    public class FileList
    {
        public IList<File> Files { get; set; }
    }

    /// <summary>Notification channel watching a file.</summary>
    public class Channel
    {
        public string Id { get; set; }
        public string Type { get; set; }
        public long? Expiration { get; set; }
        public string Address { get; set; }
        public string Token { get; set; }
        public string ResourceId { get; set; }
    }

    /// <summary>Access granted on a file.</summary>
    public class Permission
    {
        public string Id { get; set; }
        public string Type { get; set; }
        public string Role { get; set; }
    }

    /// <summary>One stored version of a file's content.</summary>
    public class Revision
    {
        public string Id { get; set; }
    }

    /// <summary>Revisions of a file, oldest first.</summary>
    public class RevisionList
    {
        public IList<Revision> Revisions { get; set; }
    }
}
