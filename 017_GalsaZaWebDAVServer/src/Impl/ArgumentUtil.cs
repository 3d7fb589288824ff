/*
 * Guard helpers that throw ArgumentNullException for a null object, and ArgumentException with the
 * given message when a condition is false, so callers can check inputs in one line.
 */
using System;

namespace GalsaZa.WebDAV.Server.Impl
{
    /// <exclude/>
    internal class ArgumentUtil
    {
        public static void CheckArgumentNotNull(Object obj, string paramName)
        {
            if (obj == null)
                throw new ArgumentNullException(paramName + " can not be null.");    
        }

        public static void CheckArgument(bool b, string s)
        {
            if (!b)
            {
                throw new ArgumentException(s);
            }
        }

    }
}
