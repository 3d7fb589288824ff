using System.CodeDom.Compiler;
using Microsoft.VisualStudio.TextTemplating;
using Microsoft.VisualStudio.TextTemplating.VSHost;
using Microsoft.CSharp;
using Microsoft.VisualBasic;
using System.ComponentModel.Design;

namespace GalsaZa.WebDav.Server.SampleGenerator7_1_4792 {
    /// <summary>
    /// Used to check if authentication type enumeration value is set.
    /// </summary>
    public static class AuthenticationTypeExtension {
        /// <summary>
        /// Determines if the specified flag is set in the enum.
        /// </summary>
        /// <param name="authType">Authentication type to check if value is set in this enum.</param>
        /// <param name="flag">Flag to check.</param>
        public static bool HasFlag(this AuthenticationType authType, AuthenticationType flag) {
            // Every bit of flag must be present in authType, so a combined flag matches only when
            // all its methods are set, and a zero flag always matches.
            return (authType & flag) == flag;
        }
    }
}
