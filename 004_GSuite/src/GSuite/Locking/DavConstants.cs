using System;

namespace GSuite.Locking
{
    /// <summary>
    /// WebDAV constants.
    /// </summary>
    internal class DavConstants
    {
        /// <summary>
        /// Only holds nested constant classes; instances carry no state.
        /// </summary>
        public DavConstants()
        {
        }

        /// <summary>
        /// Provides XML namespace constants.
        /// </summary>
        internal class Namespaces
        {
            public Namespaces()
            {
            }

            /// <summary>
            /// "DAV:".
            /// </summary>
            internal const string DavNamespace = "DAV:";

            /// <summary>
            /// "urn:schemas-microsoft-com:" namespace.
            /// </summary>
            internal const string MicrosoftNamespace = "urn:schemas-microsoft-com:";

            /// <summary>
            /// "urn:ietf:params:xml:ns:caldav".
            /// </summary>
            internal const string CalDavNamespace = "urn:ietf:params:xml:ns:caldav";

            /// <summary>
            /// "urn:ietf:params:xml:ns:carddav".
            /// </summary>
            internal const string CardDavNamespace = "urn:ietf:params:xml:ns:carddav";

            /// <summary>
            /// "opaquelocktoken:"
            /// </summary>
            internal const string OpaqueLockTokenPrefix = "opaquelocktoken:";
        }

        /// <summary>
        /// Provides tag names.
        /// </summary>
        internal class XmlElements
        {
            public XmlElements()
            {
            }

            /// <summary>
            /// "activelock"
            /// </summary>
            internal const string ActiveLock = "activelock";

            /// <summary>
            /// "allprop"
            /// </summary>
            internal const string AllProp = "allprop";

            /// <summary>
            /// "collection".
            /// </summary>
            internal const string Collection = "collection";

            /// <summary>
            /// "depth".
            /// </summary>
            internal const string Depth = "depth";

            /// <summary>
            /// "exclusive".
            /// </summary>
            internal const string Exclusive = "exclusive";

            /// <summary>
            /// "error".
            /// </summary>
            internal const string Error = "error";

            /// <summary>
            /// "href".
            /// </summary>
            internal const string Href = "href";

            /// <summary>
            /// "lockentry"
            /// </summary>
            internal const string LockEntry = "lockentry";

            /// <summary>
            /// "lockscope"
            /// </summary>
            internal const string LockScope = "lockscope";

            /// <summary>
            /// "locktoken"
            /// </summary>
            internal const string LockToken = "locktoken";

            /// <summary>
            /// "locktype"
            /// </summary>
            internal const string LockType = "locktype";

            /// <summary>
            /// "multistatus".
            /// </summary>
            internal const string MultiStatus = "multistatus";

            /// <summary>
            /// "owner"
            /// </summary>
            internal const string Owner = "owner";

            /// <summary>
            /// "prop"
            /// </summary>
            internal const string Prop = "prop";

            /// <summary>
            /// "propfind".
            /// </summary>
            internal const string PropFind = "propfind";

            /// <summary>
            /// "propname"
            /// </summary>
            internal const string PropName = "propname";

            /// <summary>
            /// "propstat".
            /// </summary>
            internal const string PropStat = "propstat";

            /// <summary>
            /// "report".
            /// </summary>
            internal const string Report = "report";

            /// <summary>
            /// "response".
            /// </summary>
            internal const string Response = "response";

            /// <summary>
            /// "responsedescription".
            /// </summary>
            internal const string ResponseDescription = "responsedescription";

            /// <summary>
            /// "shared"
            /// </summary>
            internal const string Shared = "shared";

            /// <summary>
            /// "status".
            /// </summary>
            internal const string Status = "status";

            /// <summary>
            /// "timeout"
            /// </summary>
            internal const string Timeout = "timeout";

            /// <summary>
            /// "version-history"
            /// </summary>
            internal const string VersionHistory = "version-history";

            /// <summary>
            /// "principal"
            /// </summary>
            internal const string Principal = "principal";

            /// <summary>
            /// "write".
            /// </summary>
            internal const string Write = "write";

            /// <summary>
            /// "limit".
            /// </summary>
            internal const string Limit = "limit";

            /// <summary>
            /// "orderby".
            /// </summary>
            internal const string OrderBy = "orderby";

            /// <summary>
            /// "order".
            /// </summary>
            internal const string Order = "order";

            /// <summary>
            /// "ithitp".
            /// </summary>
            internal const string GalsazaPaging = "ithitp";

            /// <summary>
            /// Paging schema namespace.
            /// </summary>
            internal const string PagingSchemaNamespace = "https://www.galsaza.com/pagingschema/";

            /// <summary>
            /// "total".
            /// </summary>
            internal const string Total = "total";

            /// <summary>
            /// "sync-token"
            /// </summary>
            internal const string SyncToken = "sync-token";

            /// <summary>
            /// "sync-level"
            /// </summary>
            internal const string SyncLevel = "sync-level";

            /// <summary>
            /// "lockroot"
            /// </summary>
            internal const string LockRoot = "lockroot";
        }

        /// <summary>
        /// Constants for WebDav properties.
        /// </summary>
        internal class Properties
        {
            public Properties()
            {
            }

            /// <summary>
            /// "creationdate".
            /// </summary>
            internal const string CreationDate = "creationdate";

            /// <summary>
            /// "displayname".
            /// </summary>
            internal const string DisplayName = "displayname";

            /// <summary>
            /// "getcontentlength".
            /// </summary>
            internal const string GetContentLength = "getcontentlength";

            /// <summary>
            /// "getcontenttype".
            /// </summary>
            internal const string GetContentType = "getcontenttype";

            /// <summary>
            /// "getlastmodified"
            /// </summary>
            internal const string GetLastModified = "getlastmodified";

            /// <summary>
            /// "lockdiscovery".
            /// </summary>
            internal const string LockDiscovery = "lockdiscovery";

            /// <summary>
            /// "resourcetype".
            /// </summary>
            internal const string ResourceType = "resourcetype";

            /// <summary>
            /// "supportedlock".
            /// </summary>
            internal const string SupportedLock = "supportedlock";

            /// <summary>
            /// "getetag".
            /// </summary>
            internal const string GetETag = "getetag";

            /// <summary>
            /// "quota-used-bytes".
            /// </summary>
            internal const string QuotaUsedBytes = "quota-used-bytes";

            /// <summary>
            /// "quota-available-bytes".
            /// </summary>
            internal const string QuotaAvailableBytes = "quota-available-bytes";

            /// <summary>
            /// "iscollection".
            /// </summary>
            internal const string IsCollection = "iscollection";

            /// <summary>
            /// "isFolder"
            /// </summary>
            internal const string IsFolder = "isFolder";

            /// <summary>
            /// "ishidden".
            /// </summary>
            internal const string IsHidden = "ishidden";

            /// <summary>
            /// "Win32FileAttributes"
            /// </summary>
            internal const string Win32FileAttributes = "Win32FileAttributes";

            /// <summary>
            /// "calendar"
            /// </summary>
            internal const string Calendar = "calendar";

            /// <summary>
            /// "schedule-outbox"
            /// </summary>
            internal const string ScheduleOutbox = "schedule-outbox";

            /// <summary>
            /// "schedule-inbox"
            /// </summary>
            internal const string ScheduleInbox = "schedule-inbox";

            /// <summary>
            /// "addressbook"
            /// </summary>
            internal const string AddressBook = "addressbook";

            /// <summary>
            /// "resource-id"
            /// </summary>
            internal const string ResourceId = "resource-id";

            /// <summary>
            /// "parent-resource-id"
            /// </summary>
            internal const string ParentResourceId = "parent-resource-id";
        }

        /// <summary>
        /// Paging element names.
        /// </summary>
        internal class PagingElements
        {
            public PagingElements()
            {
            }

            /// <summary>
            /// "nresults"
            /// </summary>
            internal const string NResults = "nresults";

            /// <summary>
            /// "offset"
            /// </summary>
            internal const string Offset = "offset";
        }

        /// <summary>
        /// Constants for Header-Names.
        /// </summary>
        internal class HttpHeaders
        {
            public HttpHeaders()
            {
            }

            /// <summary>
            /// "Accept-Ranges"
            /// </summary>
            internal const string AcceptRanges = "Accept-Ranges";

            /// <summary>
            /// "Cache-Control"
            /// </summary>
            internal const string CacheControl = "Cache-Control";

            /// <summary>
            /// "If-Modified-Since"
            /// </summary>
            internal const string IfModifiedSince = "If-Modified-Since";

            /// <summary>
            /// "If-Unmodified-Since"
            /// </summary>
            internal const string IfUnmodifiedSince = "If-Unmodified-Since";

            /// <summary>
            /// "If-None-Match"
            /// </summary>
            internal const string IfNoneMatch = "If-None-Match";

            /// <summary>
            /// "If-Match"
            /// </summary>
            internal const string IfMatch = "If-Match";

            /// <summary>
            /// "If-Range"
            /// </summary>
            internal const string IfRange = "If-Range";

            /// <summary>
            /// "If"
            /// </summary>
            internal const string IfHeader = "If";

            /// <summary>
            /// "Lock-Token"
            /// </summary>
            internal const string LockTokenHeader = "Lock-Token";

            /// <summary>
            /// "Range"
            /// </summary>
            internal const string Range = "Range";

            /// <summary>
            /// "Timeout"
            /// </summary>
            internal const string TimeoutHeader = "Timeout";

            /// <summary>
            /// "Location"
            /// </summary>
            internal const string Location = "Location";
        }

        /// <summary>
        /// Depth values.
        /// </summary>
        internal class DepthValues
        {
            public DepthValues()
            {
            }

            /// <summary>
            /// "infinity".
            /// </summary>
            internal const string Infinity = "infinity";
        }
    }
}
