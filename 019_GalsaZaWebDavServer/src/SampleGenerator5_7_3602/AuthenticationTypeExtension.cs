/*
 * Adds a HasFlag extension method that tells whether an AuthenticationType value contains every
 * bit of another value.
 */
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Resources;
using System.Runtime.Versioning;
using System.Security.Principal;
using System.Security.Cryptography.X509Certificates;

namespace GalsaZa.WebDav.Server.SampleGenerator5_7_3602
{
    public static class AuthenticationTypeExtension
    {
        public static bool HasFlag(this AuthenticationType authType, AuthenticationType flag)
        {
            // Every bit of flag must be set for a true result, so a zero flag always returns true.
            return (authType & flag) == flag;
        }
    }
}
