using System;

namespace GalsaZa.WebDAV.Server.Wizard4_5_2599
{
    /// <summary>
    /// Project Type GUIDs.
    /// </summary>
    static class EnvDTEProjectType
    {
        /// <summary>
        /// Default C# project type.
        /// </summary>
        internal static Guid CSharp = new Guid("{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}");
        /// <summary>
        /// Web Site project type.
        /// </summary>
        internal static Guid WebSite = new Guid("{E24C65DC-7377-472b-9ABA-BC803B73C61A}");
        /// <summary>
        /// Web Application project type.
        /// </summary>
        internal static Guid WebApplication = new Guid("{349C5851-65DF-11DA-9384-00065B846F21}");
        /// <summary>
        /// ASP.NET MVC 2 project type.
        /// </summary>
        internal static Guid Mvc2 = new Guid("{F85E285D-A4E0-4152-9332-AB1D724D3325}");
        /// <summary>
        /// WebDAV Stand-Alone Web Application project type. It is identical to Web Application (WebApplication) project.
        /// </summary>
        internal static Guid WebDAVStandAloneWebApplication = System.Guid.Empty;
        /// <summary>
        /// WebDAV Stand-Alone Listener\Service project type.
        /// </summary>
        internal static Guid WebDAVStandAloneListener = System.Guid.Empty;
    }
}
