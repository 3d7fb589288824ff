/*
 * Results of checking whether the server implementation can be added to the active project. Only
 * WebDavCanBeAdded enables the commands.
 */
using EnvDTE;
using VSLangProj;

namespace GalsaZa.WebDav.Server.Vsix7_1_4792
{
    public enum ProjectStatus
    {
        WebDavAlreadyAdded, WebDavCanBeAdded, WrongProjectType, WrongLanguage
    }   
};
