/*
 * Declares an internal three-valued depth enum for the method handlers, with missing-XML-comment
 * warning 1591 switched off around it.
 */
using GalsaZa.WebDAV.Server.Logger;
using GalsaZa.Server;
using System.Net.Cache;
using GalsaZa.WebDAV.Server.Search;
using GalsaZa.WebDAV.Server.Class1;
using GalsaZa.WebDAV.Server.Class2;
using GalsaZa.WebDAV.Server.DeltaV;
using GalsaZa.WebDAV.Server.CardDav;
using GalsaZa.WebDAV.Server.CalDav;
using GalsaZa.WebDAV.Server.Synchronization;
using GalsaZa.WebDAV.Server.Acl;
using GalsaZa.WebDAV.Server.Extensibility;
using System.Security.Cryptography.X509Certificates;
using GalsaZa.WebDAV.Server.Quota;
using GalsaZa.WebDAV.Server.ResumableUpload;
using GalsaZa.WebDAV.Server.Paging;
#pragma warning disable 1591

namespace GalsaZa.WebDAV.Server.Impl.MethodHandlers
{
    /// <summary>
    /// No values are assigned, so Infinity is 0, One is 1 and Zero is 2; default(Depth) is
    /// Infinity, and reordering members changes these numbers.
    /// </summary>
    internal enum Depth
    {
        Infinity,
        One,
        /// <summary>
        /// Zero has the largest underlying value, so numeric comparisons rank it above One and
        /// Infinity.
        /// </summary>
        Zero
    }
}
#pragma warning restore 1591
