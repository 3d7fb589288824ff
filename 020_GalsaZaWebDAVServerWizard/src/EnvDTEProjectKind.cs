namespace GalsaZa.WebDAV.Server.Wizard
{
    /// <summary>
    /// Values of EnvDTE <c>Project.Kind</c> the generators compare with (the same GUIDs the older
    /// wizard wrote as literals).
    /// </summary>
    static class EnvDTEProjectKind
    {
        internal const string WebSite = "{E24C65DC-7377-472b-9ABA-BC803B73C61A}";

        internal const string CSharpProjectTypeGuid = "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}";

        internal const string VisualBasicProjectTypeGuid = "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}";
    }
}
