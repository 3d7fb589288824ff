/*
 * Answers an open-service RPC call with a fixed HTML packet of site metadata: languages, accepted
 * character sets, master page paths, group numbers, approval levels, welcome page names, time
 * zone, feature names and similar settings. ProcessRequestAsync awaits the base handler, then sets
 * an OK status and the content type, and writes the body last. Most vector values are
 * space-separated lists, but vti_htmlextensions is one dot-separated string. vti_username has
 * nothing after its bar, and &#60; and &#62; stand for angle brackets so the source-control
 * project value is not read as a tag.
 */
using System.Threading.Tasks;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server.Impl.Util;

namespace GalsaZa.WebDAV.Server.Impl.RPCHandlers
{
    internal class OpenServiceRPCHandler : BaseRPCHandler
    {
        /// <summary>
        /// Hands the engine, context and raw request content straight to the base handler, and
        /// keeps no state of its own.
        /// </summary>
        internal OpenServiceRPCHandler(DavEngineAsync engine, ContextAsync<IHierarchyItem> context, string content)
            : base(engine, context, content) { }

        /// <summary>
        /// Awaits the base processing before writing anything, so the base handler's work is
        /// finished before this handler sets the status, header and body.
        /// </summary>
        public async override Task ProcessRequestAsync(ContextAsync<IHierarchyItem> context, IHierarchyItem hItem)
        {
            await base.ProcessRequestAsync(context, hItem);

            await context.SetStatusAsync(DavStatus.OK);
            // The media type marks the body as an RPC packet even though it is written as HTML
            // markup.
            context.Response.AddHeader("Content-type", "application/x-vermeer-rpc");
            // The body is a fixed packet and only MethodAndVersion changes per request. Every
            // meta_info key sits in one <li> and its value in the next, as "TYPE|value". Inside
            // values, &#59; stands for ';' and &#92; for '\', which keeps words such as "Pending\
            // Review" together as one vector element. The time zone, user name and URLs are the
            // same for every site and every caller.
            await SetResponseBody("<html><head><title>vermeer RPC packet</title></head>\r\n" +
                "<body>\r\n" +
                "<p>" + MethodAndVersion + "\r\n" +
                "<p>service=\r\n" +
                "<ul>\r\n" +
                "<li>service_name=\r\n" +
                "<li>meta_info=\r\n" +
                "<ul>\r\n" +
                "<li>vti_defaultlanguage\r\n" +
                "<li>SW|en-us\r\n" +
                "<li>vti_servercharsets\r\n" +
                "<li>VX|windows-1257 iso-8859-5 big5 windows-1252 iso-8859-9 windows-874 utf-8 windows-1251 windows-1256 iso-8859-4 gb2312 " +
                    "windows-1253 windows-1258 koi8-r iso-8859-1 iso-8859-6 iso-8859-8 ks_c_5601-1987 gb18030 iso-2022-jp windows-1250 " +
                    "windows-1255 us-ascii euc-jp unicode unicodeFFFE windows-1254 iso-8859-2 iso-8859-7 iso-8859-15 shift_jis euc-kr\r\n" +
                "<li>vti_scnoprompt\r\n" +
                "<li>IX|1\r\n" +
                "<li>vti_webtemplate\r\n" +
                "<li>IR|1\r\n" +
                "<li>vti_custommasterurl\r\n" +
                "<li>SX|/_catalogs/masterpage/default.master\r\n" +
                "<li>vti_associatevisitorgroup\r\n" +
                "<li>SW|4\r\n" +
                "<li>vti_hasonetlayoutfiles\r\n" +
                "<li>BR|true\r\n" +
                "<li>vti_associategroups\r\n" +
                "<li>SW|5&#59;4&#59;3\r\n" +
                "<li>vti_casesensitiveurls\r\n" +
                "<li>IX|0\r\n" +
                "<li>vti_htmlextensions\r\n" +
                "<li>SX|.html.htm.shtml.shtm.stm.htt.htx.asp.aspx.alx.asa.hta.htc.jsp.cfm.odc.dwt.php.phtml.php2.php3.php4.master.\r\n" +
                "<li>vti_masterurl\r\n" +
                "<li>SX|/_catalogs/masterpage/default.master\r\n" +
                "<li>vti_approvallevels\r\n" +
                "<li>VR|Approved Rejected Pending&#92; Review\r\n" +
                "<li>vti_welcomenames\r\n" +
                "<li>VX|default.htm default.aspx\r\n" +
                "<li>vti_servertz\r\n" +
                "<li>SX|+0200\r\n" +
                "<li>vti_showhiddenpages\r\n" +
                "<li>IW|1\r\n" +
                "<li>vti_categories\r\n" +
                "<li>VR|Business Competition Expense&#92; Report Goals/Objectives Ideas In&#92; Process Miscellaneous Planning Schedule Travel VIP Waiting\r\n" +
                "<li>vti_createdassociategroups\r\n" +
                "<li>SW|3&#59;4&#59;5\r\n" +
                "<li>vti_featurelist\r\n" +
                "<li>VX|vti_RulesScript vti_ServerIndexServer vti_TimedDocEvents vti_ServiceMarkUrlDirExec vti_DocSaveToDB vti_ServiceMarkUrlDirBrowse " +
                    "vti_ACAll vti_ServerODBC vti_ServerASP vti_ServiceMarkUrlDirScript\r\n" +
                "<li>vti_hasfulltextsearch\r\n" +
                "<li>IX|0\r\n" +
                "<li>vti_serverlanguages\r\n" +
                "<li>VX|en-us\r\n" +
                "<li>vti_sourcecontrolproject\r\n" +
                "<li>SX|&#60;STS-based Locking&#62;\r\n" +
                "<li>vti_doclibwebviewenabled\r\n" +
                "<li>IX|1\r\n" +
                "<li>vti_disablewebdesignfeatures\r\n" +
                "<li>SX|wdfopensite\r\n" +
                "<li>vti_extenderversion\r\n" +
                "<li>SR|12.0.0.6039\r\n" +
                "<li>vti_associateownergroup\r\n" +
                "<li>SW|3\r\n" +
                "<li>vti_longfilenames\r\n" +
                "<li>IX|1\r\n" +
                "<li>vti_sourcecontrolsystem\r\n" +
                "<li>SX|lw\r\n" +
                "<li>vti_username\r\n" +
                "<li>SX|\r\n" +
                "<li>vti_associatemembergroup\r\n" +
                "<li>SW|5\r\n" +
                "<li>vti_sourcecontrolcookie\r\n" +
                "<li>SX|fp_internal\r\n" +
                "<li>vti_sitecollectionurl\r\n" +
                "<li>SX|/\r\n" +
                "<li>vti_language\r\n" +
                "<li>IR|1033\r\n" +
                "</ul>\r\n" +
                "</ul>\r\n" +
                "</body>\r\n" +
                "</html>\r\n");
        }
    }
}
