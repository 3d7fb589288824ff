/*
 * Project type GUIDs that GetProjectStatus looks for in a project's aggregated type GUIDs to
 * accept web sites and web applications.
 */
namespace GalsaZa.WebDav.Server.Vsix7_1_4792
{
    using System;

    static class EnvDTEProjectType
    {
        internal static Guid WebSite = new Guid("{E24C65DC-7377-472b-9ABA-BC803B73C61A}");
        internal static Guid WebApplication = new Guid("{349C5851-65DF-11DA-9384-00065B846F21}");
    }
}
