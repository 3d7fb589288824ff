using System;
using System.Linq;
using GalsaZa.WebDAV.Server.Impl;

namespace GalsaZa.WebDAV.Server
{
    /// <summary>
    /// Encode URLs and XML encoded strings.
    /// </summary>
    public static class EncodeUtil
    {
        /// <summary>
        /// Escapes URL name part, e.g. <c>File%20Name.txt</c>.
        /// </summary>
        /// <param name="part">Unescaped URL name part.</param>
        /// <returns>Escaped URL name part.</returns>
        public static string EncodeUrlPart(string part)
        {
            ArgumentUtil.CheckArgumentNotNull(part, nameof(part));
            // EscapeDataString escapes spaces as %20, never as '+', so "File Name.txt" becomes
            // "File%20Name.txt".
            return Uri.EscapeDataString(part);
        }

        /// <summary>
        /// Unescapes URL name part, e.g. <c>File Name.txt</c> from <c>File%20Name.txt </c> <para>and encodes '+' sign in possibly encoded string <c>%20Name.txt </c>. <see cref="System.Uri.UnescapeDataString"/> not unescapes '+', but decodes %2B to +.</para>
        /// </summary>
        public static string DecodeUrlPart(string part)
        {
            ArgumentUtil.CheckArgumentNotNull(part, nameof(part));
            // A literal '+' is turned into %2B first so that it comes back as '+' instead of a
            // space. For example "a+b%20c" becomes "a+b c".
            return Uri.UnescapeDataString(part.Replace("+", "%2B"));
        }
    }
}
