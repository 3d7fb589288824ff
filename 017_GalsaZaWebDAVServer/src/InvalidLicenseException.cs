/*
 * Defines an exception that only code in this assembly can construct, because all three of its
 * constructors are internal.
 */
using System;

namespace GalsaZa.WebDAV.Server
{
    public class InvalidLicenseException : Exception
    {

        internal InvalidLicenseException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Leaves the message to the base Exception's default.
        /// </summary>
        internal InvalidLicenseException()
        {
        }

        internal InvalidLicenseException(string message)
            : base(message)
        {
        }

    }
}
