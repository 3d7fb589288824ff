/*
 * Answers the dispatcher's GetDws call with status 200, a UTF-8 XML content type and a prewritten
 * SOAP response whose GetDwsMetaDataResult carries workspace metadata: setting URLs, roles,
 * permissions, the current user and the member list. Nothing in the request body or the requested
 * item is read here; hItem is passed only to the base call. Because the reply is a constant, every
 * client sees the same user, members and URLs, and changing them means editing the literal itself.
 */
using System.Threading.Tasks;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server.Impl.Util;
using System;

namespace GalsaZa.WebDAV.Server.Impl.RPCHandlers
{
    /// <summary>
    /// Handles dispatcher RPC GetDws request.
    /// </summary>
    internal class GetDwsRPCHandler : BaseRPCHandler
    {
        /// <summary>
        /// Initializes a new instance of the GetDwsRPCHandler class.
        /// </summary>
        internal GetDwsRPCHandler(DavEngineAsync engine, ContextAsync<IHierarchyItem> context, string content) : base(engine, context, content)
        {
        }

        /// <summary>
        /// Handles dispatcher RPC GetDws request.
        /// </summary>
        public async override Task ProcessRequestAsync(ContextAsync<IHierarchyItem> context, IHierarchyItem hItem)
        {
            // Runs first, as in the other RPC handlers, before any status, header or body is set.
            await base.ProcessRequestAsync(context, hItem);

            // Status is set ahead of the header and body, the same order every RPC handler here
            // follows.
            await context.SetStatusAsync(DavStatus.OK);

            // The utf-8 charset matches the encoding named in the body's XML declaration; if one
            // changes, the other has to change with it, or clients will decode the body
            // inconsistently.
            context.Response.AddHeader("Content-Type", "text/xml; charset=utf-8");

            // The body is one fixed SOAP envelope, the same for every caller and item. The inner
            // Results document is entity-escaped (&lt;, &gt;) so it travels as text inside
            // GetDwsMetaDataResult, and any edit must keep that escaping. The doubled backslashes
            // in the C# literal come out as single backslashes.
            await SetResponseBody("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><soap:Body><GetDwsMetaDataResponse xmlns=\"http://schemas.microsoft.com/sharepoint/soap/dws/\"><GetDwsMetaDataResult>&lt;Results&gt;&lt;MtgInstance /&gt;&lt;SettingUrl&gt;http://intranet.example/_layouts/1033/settings.aspx&lt;/SettingUrl&gt;&lt;PermsUrl&gt;http://intranet.example/_layouts/1033/EditPrms.aspx&lt;/PermsUrl&gt;&lt;UserInfoUrl&gt;http://intranet.example/_layouts/1033/UserEdit.aspx&lt;/UserInfoUrl&gt;&lt;Roles&gt;&lt;Role Name=\"Reader\" Type=\"Reader\" Description=\"Has read-only access to the Web site.\" /&gt;&lt;Role Name=\"Contributor\" Type=\"Contributor\" Description=\"Can add content to existing document libraries and lists.\" /&gt;&lt;Role Name=\"Web Designer\" Type=\"WebDesigner\" Description=\"Can create lists and document libraries and customize pages in the Web site.\" /&gt;&lt;Role Name=\"Administrator\" Type=\"Administrator\" Description=\"Has full control of the Web site.\" /&gt;&lt;Role Name=\"Content Manager\" Type=\"None\" Description=\"Can create and manage areas, lists, libraries, and sites.\" /&gt;&lt;Role Name=\"Member\" Type=\"None\" Description=\"Can view and personalize portal site content and create sites.\" /&gt;&lt;/Roles&gt;&lt;Permissions&gt;&lt;ManageSubwebs /&gt;&lt;ManageWeb /&gt;&lt;ManageRoles /&gt;&lt;ManageLists /&gt;&lt;InsertListItems /&gt;&lt;EditListItems /&gt;&lt;DeleteListItems /&gt;&lt;/Permissions&gt;&lt;HasUniquePerm&gt;True&lt;/HasUniquePerm&gt;&lt;WorkspaceType /&gt;&lt;IsADMode&gt;False&lt;/IsADMode&gt;&lt;DocUrl&gt;http://intranet.example/Temp%20Folder/1.doc&lt;/DocUrl&gt;&lt;Minimal&gt;True&lt;/Minimal&gt;&lt;Results&gt;&lt;Title&gt;site&lt;/Title&gt;&lt;LastUpdate&gt;633363130101718750&lt;/LastUpdate&gt;&lt;User&gt;&lt;ID&gt;4&lt;/ID&gt;&lt;Name&gt;jdoe&lt;/Name&gt;&lt;LoginName&gt;INTRANET\\jdoe&lt;/LoginName&gt;&lt;Email /&gt;&lt;IsDomainGroup&gt;False&lt;/IsDomainGroup&gt;&lt;IsSiteAdmin&gt;False&lt;/IsSiteAdmin&gt;&lt;/User&gt;&lt;Members&gt;&lt;Member&gt;&lt;ID&gt;1&lt;/ID&gt;&lt;Name&gt;INTRANET\\Administrator&lt;/Name&gt;&lt;LoginName&gt;INTRANET\\administrator&lt;/LoginName&gt;&lt;Email&gt;administrator@intranet.example&lt;/Email&gt;&lt;IsDomainGroup&gt;False&lt;/IsDomainGroup&gt;&lt;/Member&gt;&lt;Member&gt;&lt;ID&gt;4&lt;/ID&gt;&lt;Name&gt;jdoe&lt;/Name&gt;&lt;LoginName&gt;INTRANET\\jdoe&lt;/LoginName&gt;&lt;Email /&gt;&lt;IsDomainGroup&gt;False&lt;/IsDomainGroup&gt;&lt;/Member&gt;&lt;/Members&gt;&lt;/Results&gt;&lt;/Results&gt;</GetDwsMetaDataResult></GetDwsMetaDataResponse></soap:Body></soap:Envelope>");
        }
    }
}
