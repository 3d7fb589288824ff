using System.Text.RegularExpressions;

namespace GalsaZa.WebDAV.Server.Impl
{
    internal class Url
    {

        /// <summary>
        /// scheme + ':' + ('//' + host + port)? + path + ('?' + query)? (the '?' + query part is optional)
        /// Some Chars are percent encoded.
        /// </summary>
        private string url{ get; set; }

        public string Scheme { get; private set; }
        /// <summary>
        /// Gets entire absolute path including all '/', not percent encoded
        /// </summary>
        public string AbsolutePath { get; private set; }
        /// <summary>
        /// Gets host and port, including 'https://' or 'http://'.  
        /// </summary>
        public string HostAndPort { get; private set; }
        public string Query { get; private set; }


        /// <summary>
        /// Compiled regex to parse absolute path. Since the regex is often re-used,
        /// we use static variable to pre-compile it once.
        /// </summary>
        private static readonly Regex regex = new Regex("^(?<scheme>(http)|(https))://(?<hostandport>[^\\/?#]+)(?<absolutepath>/[^?#]*)?(?<query>\\?.*)?", RegexOptions.Compiled);

        /// <summary>
        /// Creates an instance of this class.
        /// </summary>
        /// <param name="url">Url</param>
        public Url(string url)
        {
            this.url = url;

            Match match = regex.Match(url);

            Scheme = match.Groups["scheme"].Value;
            HostAndPort = match.Groups["hostandport"].Value;
            AbsolutePath = match.Groups["absolutepath"].Value;
            // A URL with only scheme, host and port has no path group, so "/" is used.
            if (AbsolutePath == string.Empty)
            {
                AbsolutePath = "/";
            }
            // Query keeps its leading '?' and everything after it, including any '#' fragment. A
            // fragment with no '?' before it is captured by no group.
            Query = match.Groups["query"].Value;
        }

        public string PathAndQuery
        {
            get
            {
                // For example, path /a/b and query ?x=1 give /a/b?x=1.
                return AbsolutePath + Query;
            }
        }    
    }
}
