/*
 * Helpers that write ETag, resource-id and Last-Modified response headers and evaluate HTTP/WebDAV
 * conditional request headers against an item. ProcessIfHeadersAsync is the entry point for
 * conditions. It reads the If, If-Match, If-None-Match, If-Modified-Since and If-Unmodified-Since
 * headers from the request and checks them in a fixed order with the matcher methods below. On the
 * first failed condition it sets the response status through SetStatusAsync and returns false, so
 * callers must stop processing when they get false. ETag comparison uses the IContent.Etag value
 * without its surrounding quotes.
 */
using GalsaZa.Server;
using GalsaZa.WebDAV.Server.Impl.MethodHandlers;
using GalsaZa.WebDAV.Server.Synchronization;
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace GalsaZa.WebDAV.Server.Impl.Util
{
    internal static class HeaderUtil
    {
        internal static void WriteEtag(ContextAsync<IHierarchyItem> context, IHierarchyItem item)
        {
            // Only IContent items carry an ETag. Other items, and an empty Etag, produce no
            // header.
            IContent rc = item as IContent;
            if (rc != null)
            {
                string etag = rc.Etag;
                if (!string.IsNullOrEmpty(etag))
                {
                    context.Response.AddHeader("ETag", "\"" + etag + "\"");
                }
            }
        }

        internal static void WriteResourceId(ContextAsync<IHierarchyItem> context, IHierarchyItem item)
        {
            if (item is IBind)
            {
                // The resource-id header is written only for items that implement IBind.
                context.Response.AddHeader("resource-id", (item as IBind).Id);
            }
        }

        public static void WriteLastModified(ContextAsync<IHierarchyItem> context, IHierarchyItem item)
        {
            DateTimeFormatInfo dateTimeFormat = new CultureInfo("en-US").DateTimeFormat;
            // The RFC1123 pattern writes the value as it is, with a literal "GMT" suffix and no
            // time zone conversion. Modified is therefore expected to be in UTC already. The en-US
            // culture fixes the English day and month names.
            context.Response.AddHeader("Last-Modified", item.Modified.ToString(dateTimeFormat.RFC1123Pattern, dateTimeFormat));
        }


        public static bool IfNoneMatches(IHierarchyItemBase item, string ifNotMatch)
        {
            ifNotMatch = ifNotMatch.Trim(); 
            IContent rc = item as IContent;
            // A null item or an item without content always passes If-None-Match.
            if (rc == null)
                return true;
            
            // "*" passes only when the item has no ETag. An existing ETag makes the condition
            // fail.
            if (ifNotMatch == "*")
            {   
                return string.IsNullOrEmpty(rc.Etag);
            }
            
            foreach (string s in ifNotMatch.Split(new char[] { ',' }))
            {
                // The header is split on commas, and spaces and quotes are trimmed from each
                // entry. For "\"a\", \"b\"" with Etag "b", the second entry matches and the method
                // returns false.
                string trimmed = s.Trim().Trim(new char[] { '"' });
                if (trimmed == rc.Etag)
                    return false;
            }
            return true;
        }

        public static bool IfMatches(IHierarchyItemBase item, string ifMatch)
        {
            ifMatch = ifMatch.Trim();            
            IContent rc = item as IContent;
            // A null item or an item without content always fails If-Match.
            if (rc == null)
                return false;
            
            // "*" passes only when the item has a non-empty ETag.
            if (ifMatch == "*")
            {
                return !string.IsNullOrEmpty(rc.Etag);
            }
            
            foreach (string s in ifMatch.Split(new char[] { ',' }))
            {
                string trimmed = s.Trim().Trim(new char[] { '"' });
                if (trimmed == rc.Etag)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Match any version #4 for If header.
        /// </summary>
        /// <remarks>Do not escape unicode characters "open square bracket" and "close square bracket" for
        /// If header.</remarks>
        public static bool IfHeader(IHierarchyItemBase item, string ifMatch)
        {
            ifMatch = ifMatch.Trim();

            // state-token     = coded-url
            // entity-tag      = "[" entity-tag "]"
            // No-tag-list     = 1*state-token
            // Tagged-list     = resource 1*state-token

            // Only entity-tag is implemented.

            if (ifMatch.Contains("[") && ifMatch.Contains("]"))
            {
                IContent rc = item as IContent;
                if (rc == null)
                {
                    return false;
                }

                // The text between the last "[" and the last "]" is used. For "(<token>
                // [\"abc\"])" this gives "\"abc\"", which is then compared as abc.
                string entityTag = ifMatch.Substring(ifMatch.LastIndexOf("[") + 1, ifMatch.LastIndexOf("]") - ifMatch.LastIndexOf("[") - 1);
            
                if (!(entityTag.Trim(new char[] { '"' }) == rc.Etag))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Processes If, If-Match, If-Modified-Since, If-Unmodified-Since and If-None-Match headers.
        /// </summary>
        /// <param name="item">Item on which to process headers or null if no item found.</param>
        /// <param name="ifNoneMatchStatus">Status code to return if If-None-Match header processing fails.</param>
        /// <returns>True if processing succeeds, false if it fails (in this case appropriate response code was set).</returns>
        public static async Task<bool> ProcessIfHeadersAsync(ContextAsync<IHierarchyItem> context, IHierarchyItemBase item, DavStatus ifNoneMatchStatus)
        {
            string ifHdr = null;
            string ifMatch = null;
            string ifNoneMatch = null;
            string ifModifiedSince = null;
            string ifUnmodifiedSince = null;

            context.Request.Headers.TryGetValue("If", out ifHdr);
            context.Request.Headers.TryGetValue("If-Match", out ifMatch);
            context.Request.Headers.TryGetValue("If-None-Match", out ifNoneMatch);
            context.Request.Headers.TryGetValue("If-Modified-Since", out ifModifiedSince); 
            context.Request.Headers.TryGetValue("If-Unmodified-Since", out ifUnmodifiedSince);

            // If is checked first and If-Match second. Either one failing returns 412 immediately.
            if (!string.IsNullOrEmpty(ifHdr))
            {
                if (!IfHeader(item, ifHdr))
                {
                    await context.SetStatusAsync(DavStatus.PRECONDITION_FAILED);
                    return false;
                }
            }

            if (!string.IsNullOrEmpty(ifMatch))
            {
                if (!IfMatches(item, ifMatch))
                {
                    await context.SetStatusAsync(DavStatus.PRECONDITION_FAILED);
                    return false;
                }
            }

            // Only one of If-Unmodified-Since, If-None-Match and If-Modified-Since is evaluated,
            // in that priority. When If-Unmodified-Since is present, the other two are ignored.
            if (!string.IsNullOrEmpty(ifUnmodifiedSince))
            {
                if (item == null)
                {
                    // Resource does not exist, process further.
                    return true;
                }

                try
                {
                    DateTime ifUnmodified = DateTime.Parse(ifUnmodifiedSince, new CultureInfo("en-US").DateTimeFormat);
                    // Cut the fractions of a second off the resource modification date.
                    DateTime resModified = new DateTime(item.Modified.Ticks - (item.Modified.Ticks % 10000000), item.Modified.Kind);
                    // DateTime comparison looks only at ticks and ignores Kind, so this relies on
                    // Modified being in UTC like the converted header date.
                    if (resModified > ifUnmodified.ToUniversalTime())
                    {
                        await context.SetStatusAsync(DavStatus.PRECONDITION_FAILED);
                        return false;
                    }
                }
                catch (FormatException)
                {
                    // Ignore invalid date format.
                }    
            }
            else if (!string.IsNullOrEmpty(ifNoneMatch))
            {
                if (!IfNoneMatches(item, ifNoneMatch))
                {
                    // The failure status comes from the caller, so each method handler can choose
                    // a status such as 304 or 412.
                    await context.SetStatusAsync(ifNoneMatchStatus);
                    return false;
                }
            }
            else if (!string.IsNullOrEmpty(ifModifiedSince))
            {
                if (item == null)
                {
                    // Resource does not exist, process further.
                    return true;
                }

                try
                {
                    DateTime ifModified = DateTime.Parse(ifModifiedSince, new CultureInfo("en-US").DateTimeFormat);
                    // Cut the fractions of a second off the resource modification date.
                    DateTime resModified = new DateTime(item.Modified.Ticks - (item.Modified.Ticks % 10000000), item.Modified.Kind);
                    // An item not modified since the given date, with the same second counting as
                    // not modified, yields 304 Not Modified.
                    if (resModified <= ifModified.ToUniversalTime())
                    {
                        await context.SetStatusAsync(DavStatus.NOT_MODIFIED);
                        return false;
                    }
                }
                catch (FormatException)
                {
                    // Ignore invalid date format.
                }
            }

            return true;
        }
    }
}
