using System;
using System.Collections.Generic;
using System.Linq;

namespace GalsaZa.WebDAV.Server.Class2
{
    /// <summary>
    /// Contains DavRequest extension methods related to locking.
    /// </summary>
    public static class DavRequestExtensions
    {
        /// <summary>
        /// Retruns a list of lock tokens from the given request.
        /// </summary>
        /// <returns>A list of lock tokens from the given request.
        /// The list is empty if no tokens were provided by the client with the given request.</returns>
        public static IList<string> GetClientLockTokens(this GalsaZa.Server.RequestAsync request)
        {
            // Tokens from the If header come first, then the Lock-Token header; duplicates are
            // kept.
            var tokens = new List<string>();
            string ifHeader, lockTokenHeader; 

            request.Headers.TryGetValue("If", out ifHeader);

            if (ifHeader != null)
            {
                int index = 0;

                while (true)
                {
                    // Scans each "(" list for its first "<...>" entry, so only one token per list
                    // is taken.
                    index = ifHeader.IndexOf('(', index);
                    
                    if (index == -1)
                    {
                        break;
                    }
                    
                    index = ifHeader.IndexOf('<', index + 1);

                    if (index == -1)
                    {
                        break;
                    }

                    string token;
                    // If there is no closing ">", end is -1, Substring throws, and the catch skips
                    // this entry.
                    var end = ifHeader.IndexOf('>', index + 1);

                    try
                    {
                        token = TrimToken(ifHeader.Substring(index, end - index + 1));
                    }
                    catch
                    {
                        // The index has already moved past "<", so continue resumes the search
                        // from there and the loop still ends.
                        continue;
                    }

                    tokens.Add(token);
                    // Jumps past the matching ")"; if there is none, IndexOf gives -1, index
                    // becomes 0 and the scan stops.
                    index = ifHeader.IndexOf(')', end + 1) + 1;

                    if (index == 0)
                    {
                        break;
                    }
                }
            }

            request.Headers.TryGetValue("Lock-Token", out lockTokenHeader);

            if (lockTokenHeader != null)
            {
                tokens.Add(TrimToken(lockTokenHeader));
            }

            return tokens;
        }
        
        /// <summary>
        /// Trims the token and removes angle brackets and scheme
        /// </summary>
        /// <param name="tokenValue">Token Value e.g. &lt;opaquelocktoken:key-value&gt;</param>
        /// <returns>The token without angle brackets and without scheme, e.g. key-value</returns>
        public static string TrimToken(string tokenValue)
        {
            // Trim removes every leading and trailing "<" or ">", not just one pair; the scheme
            // prefix is compared case-insensitively.
            var token = tokenValue.Trim('<', '>');
            if (token.StartsWith("opaquelocktoken:", StringComparison.OrdinalIgnoreCase))
            {
                token = token.Substring("opaquelocktoken:".Length);
            }
            return token;
        }
    }
}
