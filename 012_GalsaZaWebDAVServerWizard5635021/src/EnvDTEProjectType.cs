/*
 * Holds the project type GUIDs that Connect.QueryStatus compares against a project's aggregate
 * type list.
 */
using System;

namespace GalsaZa.WebDAV.Server.Wizard5_6_3502_12
{
    // Project types as Guid
    internal static class EnvDTEProjectType
    {
        /// <summary>
        /// A project counts as web when it lists WebSite, or CSharp together with WebApplication or
        /// Mvc2.
        /// </summary>
        internal static Guid CSharp = new Guid("{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}");
        internal static Guid WebSite = new Guid("{E24C65DC-7377-472b-9ABA-BC803B73C61A}");
        internal static Guid WebApplication = new Guid("{349C5851-65DF-11DA-9384-00065B846F21}");
        
        internal static Guid Mvc2 = new Guid("{F85E285D-A4E0-4152-9332-AB1D724D3325}");
        
        internal static Guid WebDAVStandAloneWebApplication = Guid.Empty;
        internal static Guid WebDAVStandAloneListener = Guid.Empty;
    }
}
