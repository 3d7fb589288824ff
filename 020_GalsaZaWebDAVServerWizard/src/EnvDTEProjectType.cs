/*
 * Holds project-type GUIDs as internal static fields. GetProjectTypeGuids returns WebApplication
 * for a project whose hierarchy is not aggregatable.
 */
using System;


namespace GalsaZa.WebDAV.Server.Wizard
{
    static class EnvDTEProjectType
    {
        // see: https://github.com/Microsoft/VSDeveloperToolsExtensibility/blob/master/ProjectTypeGUID_Review/list.txt

        internal static Guid CSharp = new Guid("{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}");

        internal static Guid WebSite = new Guid("{E24C65DC-7377-472b-9ABA-BC803B73C61A}");

        internal static Guid WebApplication = new Guid("{349C5851-65DF-11DA-9384-00065B846F21}");

        internal static Guid Mvc2 = new Guid("{F85E285D-A4E0-4152-9332-AB1D724D3325}");

        /// <summary>
        /// Both start as Guid.Empty and, being writable statics, can be reassigned at run time.
        /// </summary>
        internal static Guid WebDAVStandAloneWebApplication = System.Guid.Empty;
        internal static Guid WebDAVStandAloneListener = System.Guid.Empty;
    }
}
