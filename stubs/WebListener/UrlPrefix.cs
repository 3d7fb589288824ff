// Stand-in for Microsoft.Net.Http.Server's UrlPrefix and UrlPrefixCollection: the prefixes a
// WebListener listens on, in HttpListener's "scheme://host:port/path/" form.
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Net.Http.Server
{
    /// <summary>
    /// Keeps each prefix as text ending in a slash, unchecked; the library's Create parses and
    /// validates it.
    /// </summary>
    public sealed class UrlPrefix
    {
        private UrlPrefix(string fullPrefix)
        {
            FullPrefix = fullPrefix;
        }

        public string FullPrefix { get; }

        public static UrlPrefix Create(string prefix)
        {
            return new UrlPrefix(prefix.EndsWith("/") ? prefix : prefix + "/");
        }
    }

    public sealed class UrlPrefixCollection : IEnumerable<UrlPrefix>
    {
        private readonly List<UrlPrefix> prefixes = new List<UrlPrefix>();

        public void Add(string prefix)
        {
            prefixes.Add(UrlPrefix.Create(prefix));
        }

        public IEnumerator<UrlPrefix> GetEnumerator()
        {
            return prefixes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
