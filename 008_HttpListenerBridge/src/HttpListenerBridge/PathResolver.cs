/*
 * Picks, from the listener prefixes, the longest path that the raw request URL starts with,
 * ignoring case, and returns it ending in one slash, or empty when none match.
 */
using System.Net;

namespace HttpListenerBridge
{
    internal class PathResolver
    {
        public static string FindApplicationPath(string requestPath, HttpListenerPrefixCollection prefixes)
        {
            string longestMatch = string.Empty;
            foreach (string prefix in prefixes)
            {
                int index = prefix.IndexOf("://");
                index = prefix.IndexOf('/', index + 3);
                string path = prefix.Substring(index);
                if (path.Length > 1)
                {
                    string trimmed = path.Substring(0, path.Length - 1);
                    path = trimmed;
                }
                if (requestPath.StartsWith(path, System.StringComparison.InvariantCultureIgnoreCase) && path.Length > longestMatch.Length)
                {
                    longestMatch = path;
                }
            }
            return longestMatch.Length > 1 ? longestMatch + "/" : longestMatch;
        }
    }
}
