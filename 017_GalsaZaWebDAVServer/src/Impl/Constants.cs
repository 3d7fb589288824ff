using System;
using System.Globalization;

#pragma warning disable 1591

namespace GalsaZa.WebDAV.Server.Impl
{
    /// <summary>
    /// WebDAV Constants
    /// </summary>
    internal class WebDav
    {
        /// <summary>
        /// WebDAV Constants
        /// </summary>
        internal class Constants
        {
            /// <summary>
            /// Namespace for DAV properties names definitions: RFC4918.
            /// </summary>
            internal const string DAV = "DAV:";

            /// <summary>
            /// Obsolete.
            /// Namespace for possible types, mostly for numeric types: not defined by standard.
            /// </summary>
            internal const string Z = "urn:schemas-microsoft-com:";

            /// <summary>
            /// Namespace for CalDAV properties and methods: RFC6638.
            /// </summary>
            internal const string CalDAV = "urn:ietf:params:xml:ns:caldav";

            /// <summary>
            /// Namespace for CardDAV properties and methods: RFC6352.
            /// </summary>
            internal const string CardDAV = "urn:ietf:params:xml:ns:carddav";

            /// <summary>
            /// Opaque scheme. RFC3986, paragraph 3.2.2.2.
            /// </summary>
            internal const string OPAQUE_SCHEME = "opaquelocktoken:";
        }


        /// <summary>
        /// WebDAV XML Elements
        /// </summary>
        internal class XmlElements
        {
            // Define a constant for each of the XML elements that we use in our class

            internal const string LOCKROOT = "lockroot";
            /// <summary>
            /// These are XML local names. XML matching is case-sensitive, so the values must stay
            /// exactly as spelled.
            /// </summary>
            internal const string ACTIVELOCK = "activelock";
            internal const string ALLPROP = "allprop";
            internal const string COLLECTION = "collection";
            internal const string DEPTH = "depth";
            internal const string EXCLUSIVE = "exclusive";
            internal const string ERROR = "error";
            internal const string HREF = "href";
            internal const string LOCKENTRY = "lockentry";
            internal const string LOCKSCOPE = "lockscope";
            internal const string LOCKTOKEN = "locktoken";
            internal const string LOCKTYPE = "locktype";
            /// <summary>
            /// MultistatusResponseWriter writes multistatus, response, propstat, prop, status and
            /// responsedescription as literal strings rather than through these constants, so
            /// editing a value here does not change that output.
            /// </summary>
            internal const string MULTISTATUS = "multistatus";
            internal const string OWNER = "owner";
            internal const string PROP = "prop";
            internal const string PROPFIND = "propfind";
            internal const string PROPNAME = "propname";
            internal const string PROPSTAT = "propstat";
            internal const string REPORT = "report";
            internal const string RESPONSE = "response";
            internal const string RESPONSEDESCRIPTION = "responsedescription";
            /// <summary>
            /// Same value as Sharing.XmlElements.SHARED. The two are separate constants, so
            /// changing one does not change the other.
            /// </summary>
            internal const string SHARED = "shared";
            internal const string STATUS = "status";
            internal const string TIMEOUT = "timeout";
            internal const string VERSIONHISTORY = "version-history";

            /// <summary>
            /// Principal element of the MKCOL request body.
            /// </summary>
            internal const string PRINCIPAL = "principal";

            /// <summary>
            /// In a lock entry, write is the lock type, while exclusive and shared are the two lock
            /// scopes defined for DAV:.
            /// </summary>
            internal const string WRITE = "write";

            /// <summary>
            /// Specifies paging limit.
            /// </summary>
            internal const string LIMIT = "limit";

            /// <summary>
            /// Defines list of properties to order by.
            /// </summary>
            internal const string ORDERBY = "orderby";

            /// <summary>
            /// Used inside the 'orderby' element.
            /// </summary>
            internal const string ORDER = "order";

            /// <summary>
            /// Defines prefix for custom paging XML elements and attributes namespace.
            /// </summary>
            internal const string PAGING_NAMESPACE = "ithitp";
            /// <summary>
            /// Defines URL for custom paging XML elements and attributes.
            /// </summary>
            internal const string PAGING_NAMESPACE_URL = "https://www.pagingvendor.example/pagingschema/";
            /// <summary>
            /// Total number of items in the PROPFIND XML.
            /// </summary>
            internal const string PAGING_TOTAL = "total";

            /// <summary>
            /// If used inside the REPORT request this element specifies synchronization token.
            /// If used inside the lock response this element contains the synchronization token
            /// associated with the storage.
            /// </summary>
            internal const string SYNCTOKEN = "sync-token";

            /// <summary>
            /// This element is used in the REPORT request to setup synchronization lavel.
            /// </summary>
            internal const string SYNCLEVEL = "sync-level";
        }


        // Define a constant for each of the Property Names that we use in our class
        internal class PropertyNames
        {
            /// <summary>
            /// Local names only; the namespace is supplied where the property is written. XML
            /// compares them case-sensitively.
            /// </summary>
            internal const string CREATIONDATE = "creationdate";
            internal const string DISPLAYNAME = "displayname";
            internal const string GETCONTENTLENGTH = "getcontentlength";
            internal const string GETCONTENTTYPE = "getcontenttype";
            internal const string GETLASTMODIFIED = "getlastmodified";
            internal const string LOCKDISCOVERY = "lockdiscovery";
            internal const string RESOURCETYPE = "resourcetype";
            internal const string SUPPORTEDLOCK = "supportedlock";            
            internal const string GETETAG = "getetag";
            /// <summary>
            /// Both quota names are hyphenated, unlike the get-prefixed names above, and must be
            /// written exactly so.
            /// </summary>
            internal const string QUOTA_USED_BYTES = "quota-used-bytes";
            internal const string QUOTA_AVAILABLE_BYTES = "quota-available-bytes";
            
            /// <summary>
            /// Indicates whether the item is a collection item.
            /// One can use "quota-used-bytes" and "quota-available-bytes" to retrieve free space in the local storage folders.
            /// <see cref="GalsaZa.WebDAV.Server.Class1.IFolder"/> interface is must be implemented on the collection item.
            /// </summary>
            internal const string ISCOLLECTION = "iscollection";

            /// <summary>
            /// Indicates whether the item is a collection item.
            /// </summary>
            internal const string ISFOLDER = "isFolder";

            /// <summary>
            /// Indicates whether the item is hidden.
            /// </summary>
            internal const string ISHIDDEN = "ishidden";

            /// <summary>
            /// This property can be used by MS Web Folder client to detect collection items:
            /// if Win32FileAttributes & 0x00000010 then the item is a folder
            /// </summary>
            internal const string WIN32FILEATTRIBUTES = "Win32FileAttributes";

            /// <summary>
            /// Apple CalDAV's extension. Specifies whether the folder is Calendar folder.
            /// </summary>
            internal const string CALENDAR = "calendar";

            /// <summary>
            /// Apple CalDAV's extension. Specifies whether the folder is outbox folder for scheduling.
            /// </summary>
            internal const string SCHEDULE_OUTBOX = "schedule-outbox";
            
            /// <summary>
            /// Apple CalDAV's extension. Specifies whether the folder is inbox folder for scheduling.
            /// </summary>
            internal const string SCHEDULE_INBOX = "schedule-inbox";
            
            /// <summary>
            /// Apple CardDAV's extension. Specifies whether the folder contains contacts.
            /// </summary>
            internal const string ADDRESSBOOK = "addressbook";

            /// <summary>
            /// Returns resource ID of the item.
            /// </summary>
            internal const string RESOURCEID = "resource-id";

            /// <summary>
            /// Returns resource ID of parent item.
            /// </summary>
            internal const string PARENTRESOURCEID = "parent-resource-id";
        }

        /// <summary>
        /// Pagination offest and limit.
        /// </summary>
        internal class PropertyLimit
        {
            /// <summary>
            /// Offset parameter.
            /// </summary>
            internal const string OFFSET = "offset";

            /// <summary>
            /// Limit parameter.
            /// </summary>
            internal const string NRESULTS = "nresults";
        }


        // Define a constant for each of the Headers that we use in our class
        /// <summary>
        /// Headers constants.
        /// </summary>
        internal class Headers
        {
            /// <summary>
            /// HTTP header names. HTTP matches them case-insensitively, so the capitalisation here
            /// affects only what is sent and logged.
            /// </summary>
            internal const string ACCEPT_RANGES = "Accept-Ranges";
            internal const string CACHE_CONTROL = "Cache-Control";
            internal const string IF_MODIFIED_SINCE = "If-Modified-Since";
            internal const string IF_UNMODIFIED_SINCE = "If-Unmodified-Since";
            internal const string IF_NONE_MATCH = "If-None-Match";
            internal const string IF_MATCH = "If-Match";
            internal const string IF_RANGE = "If-Range";
            /// <summary>
            /// The WebDAV If header, which carries lock tokens and entity tags for conditional
            /// requests. It is separate from If-Match.
            /// </summary>
            internal const string IF = "If";            
            internal const string LOCK_TOKEN = "Lock-Token";
            internal const string RANGE = "Range";
            /// <summary>
            /// Same text as XmlElements.TIMEOUT apart from case: this one is the request header,
            /// the other is the element inside a lock body.
            /// </summary>
            internal const string TIMEOUT = "Timeout";
            internal const string LOCATION = "Location";

        }

        // Define a constant for each of the Constants that we use in our class
        internal class Depth
        {
            /// <summary>
            /// Depth header value meaning the item and all its descendants. The other allowed
            /// values, 0 and 1, are plain numbers and need no constant.
            /// </summary>
            internal const string INFINITY = "infinity";

        }
    }
}
