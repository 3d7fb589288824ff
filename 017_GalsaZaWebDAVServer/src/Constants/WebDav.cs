/*
 * Holds the fixed strings of the WebDAV protocol as nested groups of internal constants: the DAV
 * namespace URI, the lock-token URI prefix, the local names of XML elements and live properties,
 * HTTP method names, header names and the Depth value. The element and property names are bare
 * local names with no namespace, so callers pair them with the DAV constant when reading or
 * writing XML. The report and unlock handlers write the same strings as literals, for example
 * "response", "propstat" and "Lock-Token", so changing a value here does not change what they
 * send.
 */
namespace GalsaZa.WebDAV.Server.Constants
{
    /// <exclude />
    internal class WebDav
    {
        /// <exclude />
        internal class Constants
        {
            #region Inner constants

            #region DAV

            /// <summary>
            /// Namespace URI that every element name in XmlElements and PropertyNames belongs to;
            /// the trailing colon is part of the value.
            /// </summary>
            internal const string DAV = "DAV:";

            #endregion

            #region Lock

            /// <summary>
            /// URI scheme prefix that comes before a lock token's identifier.
            /// </summary>
            internal const string LOCK_TOKEN = "opaquelocktoken:";

            #endregion Lock

            #endregion Inner constants

        }

        /// <exclude />
        internal class XmlElements
        {
            #region XML elements

            /// <summary>
            /// Local names only; the namespace is supplied separately.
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

            internal const string MULTISTATUS = "multistatus";

            internal const string OWNER = "owner";

            internal const string PROP = "prop";

            internal const string PROPFIND = "propfind";

            internal const string PROPNAME = "propname";

            internal const string PROPSTAT = "propstat";

            internal const string REPORT = "report";

            internal const string RESPONSE = "response";

            internal const string RESPONSEDESCRIPTION = "responsedescription";

            internal const string SHARED = "shared";

            internal const string STATUS = "status";

            internal const string TIMEOUT = "timeout";

            /// <summary>
            /// Keeps its hyphen, unlike the other names here, so a name built from the constant's
            /// identifier would not match.
            /// </summary>
            internal const string VERSIONHISTORY = "version-history";

            internal const string WRITE = "write";

            #endregion
        }


        /// <exclude />
        internal class PropertyNames
        {
            #region Properties

            #region WebDAV properties

            /// <summary>
            /// Names of server-maintained (live) properties, all lower case; the report handler
            /// lowercases requested names before matching against the same strings.
            /// </summary>
            internal const string CREATIONDATE = "creationdate";

            internal const string DISPLAYNAME = "displayname";

            internal const string GETCONTENTLENGTH = "getcontentlength";

            internal const string GETCONTENTTYPE = "getcontenttype";

            internal const string GETLASTMODIFIED = "getlastmodified";

            internal const string LOCKDISCOVERY = "lockdiscovery";

            internal const string RESOURCETYPE = "resourcetype";


            internal const string SUPPORTEDLOCK = "supportedlock";

            #endregion // Properties

            #endregion // Properties
        }

        /// <exclude />
        internal class MethodNames
        {
            #region HTTP verbs

            /// <summary>
            /// Upper-case HTTP verbs.
            /// </summary>
            internal const string COPY = "COPY";

            internal const string DELETE = "DELETE";

            internal const string GET = "GET";

            internal const string HEAD = "HEAD";

            internal const string LOCK = "LOCK";

            internal const string MKCOL = "MKCOL";

            internal const string MOVE = "MOVE";

            internal const string OPTIONS = "OPTIONS";

            internal const string POST = "POST";

            internal const string PROPFIND = "PROPFIND";

            internal const string PROPPATCH = "PROPPATCH";

            internal const string PUT = "PUT";

            internal const string UNLOCK = "UNLOCK";

            #endregion
        }

        /// <exclude />
        internal class Headers
        {
            #region HTTP headers

            /// <summary>
            /// Header names in their usual mixed case.
            /// </summary>
            internal const string ACCEPT_RANGES = "Accept-Ranges";

            internal const string CACHE_CONTROL = "Cache-Control";

            internal const string IF_MODIFIED_SINCE = "If-Modified-Since";

            /// <summary>
            /// Header carrying the token to release.
            /// </summary>
            internal const string LOCK_TOKEN = "Lock-Token";

            internal const string RANGE = "Range";

            internal const string TIMEOUT = "Timeout";

            #endregion
        }

        /// <exclude />
        internal class Depth
        {
            #region WebDAV depths

            /// <summary>
            /// Lower-case Depth value meaning the whole subtree.
            /// </summary>
            internal const string INFINITY = "infinity";

            #endregion
        }
    }
}
