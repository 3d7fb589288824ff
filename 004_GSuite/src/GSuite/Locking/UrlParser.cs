using System.Text.RegularExpressions;

namespace GSuite.Locking
{
    /// <summary>
    /// This class is used to split an absolute URL into an absolute path and a query statement.
    /// </summary>
    internal class UrlParser
    {
        /// <summary>
        /// The scheme must be lower-case http or https, and the host stops at the first "/", "?" or
        /// "#". A fragment after "#" is matched by neither path nor query, so it is dropped.
        /// </summary>
        private static readonly Regex urlRegex = new Regex(@"^(?<scheme>(http)|(https))://(?<hostandport>[^/?#]+)(?<absolutepath>/[^?#]*)?(?<query>\?.*)?", RegexOptions.Compiled);

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string originalUrl;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string scheme;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string absolutePath;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string hostAndPort;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string query;

        /// <summary>
        /// Create a new instance of the class by the given URL.
        /// </summary>
        /// <param name="url">URL to split.</param>
        public UrlParser(string url)
        {
            OriginalUrl(url); // keep the original URL
            // A URL that is not http or https, or has no host, gives no match, so every part below
            // becomes an empty string rather than null.
            Match m = urlRegex.Match(url);
            Scheme(m.Groups["scheme"].Value);
            HostAndPort(m.Groups["hostandport"].Value);
            AbsolutePath(m.Groups["absolutepath"].Value);

            if (AbsolutePath() == string.Empty)
            {
                AbsolutePath("/"); // No path. Set to root.
            }

            Query(m.Groups["query"].Value);
        }

        /// <summary>
        /// Combines <see cref="AbsolutePath()" /> with the <see cref="Query()" />, if exists.
        /// </summary>
        public string BodyLoggingStream()
        {
            return AbsolutePath() + Query();
        }

        private string OriginalUrl()
        {
            return originalUrl;
        }

        private void OriginalUrl(string value)
        {
            originalUrl = value;
        }

        public string Scheme()
        {
            return scheme;
        }

        private void Scheme(string value)
        {
            scheme = value;
        }

        public string AbsolutePath()
        {
            return absolutePath;
        }

        private void AbsolutePath(string value)
        {
            absolutePath = value;
        }

        public string HostAndPort()
        {
            return hostAndPort;
        }

        private void HostAndPort(string value)
        {
            hostAndPort = value;
        }

        public string Query()
        {
            return query;
        }

        private void Query(string value)
        {
            query = value;
        }
    }
}
