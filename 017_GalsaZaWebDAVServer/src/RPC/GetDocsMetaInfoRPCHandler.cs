/*
 * Takes a list of URLs from a request parameter, resolves each one to a file or a folder, and
 * answers with an HTML-formatted RPC packet of metadata. ProcessRequestAsync sorts the resolved
 * items into files and folders. It stops with a failedUrls packet at the first URL that doesn't
 * resolve. Otherwise it joins a document_list built by GetFileInfoAsync with an optional urldirs
 * list built by GetFolderInfo. Version data read through the DeltaV interfaces fills the author,
 * modifier, version and comment fields. The checked-out state picks one of two fixed metadata
 * templates.
 */
using System.Threading.Tasks;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server.Impl.Util;
using System;
using System.Collections.Generic;
using GalsaZa.WebDAV.Server;
using System.Xml.XPath;
using System.IO;
using GalsaZa.WebDAV.Server.Class1;
using System.Diagnostics;
using System.Net.NetworkInformation;

namespace GalsaZa.WebDAV.Server.Impl.RPCHandlers
{
    /// <summary>RPC Handler</summary>
    /// http://msdn.microsoft.com/en-us/library/office/ms665213(v=office.12).aspx#_1_1_4_1_4
    internal class GetDocsMetaInfoRPCHandler : BaseRPCHandler
    {
        #region BaseRPCHandler Members

        /// <summary>
        /// Creates new instance of the handler.
        /// </summary>
        /// <param name="engine">WebDAV engine.</param>
        /// <param name="content">Request body.</param>
        internal GetDocsMetaInfoRPCHandler(DavEngineAsync engine, ContextAsync<IHierarchyItem> context, string content)
            : base(engine, context, content)
        {
        }

        /// <summary>
        /// Process request. Use <see cref="Engine.Request"/>,
        /// <see cref="Folder.Response"/>, <see cref="Resource.Response"/> to get information about processing request.
        /// </summary>
        /// <example>
        /// GET with parameter "url_list" called.
        /// If folder "MyFolder" with documents "MyDoc1.doc" and "MyDoc2.doc" exists then request
        /// "GET http://localhost/_vti_bin/_vti_aut/author.dll?\r\nsite_url=http://localhost/&\r\nfuncurl=http://localhost/_layouts/cbuilder.aspx?\r\nserver_http_url%3Dhttp://localhost%26dir_path%3DMyFolder&\r\nurl_list=%5b%22http://localhost/MyFolder/MyDoc1.doc%22;%22http://localhost/MyFolder/MyDoc2.doc%22;%22http://localhost/MyFolder/MyDoc3.doc%22%5d\r\n"
        /// will lead to
        /// return
        /// <seealso cref="IFolder.GetChildren()"/>
        /// </example>
        public async override Task ProcessRequestAsync(ContextAsync<IHierarchyItem> context, IHierarchyItem hItem)
        {
            await base.ProcessRequestAsync(context, hItem);

            string body;

            // The url_list parameter comes as "[url1;url2;...]". Trimming the brackets and
            // splitting on ';' gives one entry per URL. Because the trim stops at the first
            // character that isn't a bracket, quote characters inside the list are left in each
            // entry and trimmed from it below.
            string[] urlList = Param("url%5flist").Trim('[', ']').Split(';');

            // Files and folders are kept apart so the packet lists every document before any
            // folder, each group in the order its URL appeared.
            List<IFile> docs = new List<IFile>();
            List<IFolder> folders = new List<IFolder>();

            foreach (string entry in urlList)
            {
                string u = entry.Trim('"');
                // Stays empty when the entry isn't a valid absolute URI, and that empty path is
                // then looked up like any other.
                string path = "";
                try
                {
                    Uri uri = new Uri(u);

                    path = uri.LocalPath + uri.Fragment;//server returns '#'-including items.
                }
                catch (UriFormatException)
                {
                }

                IHierarchyItem hi = await context.GetHierarchyItemAsync(path);

                IFile doc;
                IFolder folder1;

                // An item that is neither a file nor a folder, including a null lookup result,
                // falls through to the not-found branch.
                if ((doc = hi as IFile) != null)
                {
                    docs.Add(doc);
                }
                else if ((folder1 = hi as IFolder) != null)
                {
                    folders.Add(folder1);
                }
                else
                {   //href not found
                    // Processing stops at the first URL that doesn't resolve. The packet names
                    // only that URL, and files or folders already collected are not reported.
                    body = GetNotFoundInfo(u);
                    await SetResponseBody(body);
                    return;
                }
            }
            // Only the first collected file is tested. If it lacks version support, the whole
            // request gets NOT_FOUND with no body. When no files were collected, the OK branch
            // runs.
            if (docs.Count > 0 && !(docs[0] is DeltaV.IVersionableItem))
            {
                await context.SetStatusAsync(DavStatus.NOT_FOUND);
            }
            else
            {
                await context.SetStatusAsync(DavStatus.OK);
                context.Response.AddHeader("Content-Type", "application/x-vermeer-rpc");

                body = "<html><head><title>vermeer RPC packet</title></head>\r\n<body>\r\n<p>"
                    + MethodAndVersion + "\r\n";
                // document_list is always written, even when empty, while urldirs is added only
                // when at least one folder was found.
                body += "<p>document_list=\r\n<ul>\r\n";
                foreach (IFile res in docs)
                {
                    // Each fragment is a complete nested list, so the fragments can simply be
                    // appended in order.
                    body += await GetFileInfoAsync(res);
                }
                body += "</ul>\r\n";
                if (folders.Count > 0)
                {
                    body += "<p>urldirs=\r\n<ul>\r\n";
                    foreach (IFolder folder in folders)
                    {
                        body += GetFolderInfo(folder);
                    }
                    body += "</ul>\r\n";
                }
                body += "</body>\r\n</html>\r\n";

                // Written only on the OK path; the NOT_FOUND path above sets a status and sends no
                // body.
                await SetResponseBody(body);
            }
        }

        #endregion

        /// <summary>
        /// Document not found at the path. Returns not found info response.
        /// </summary>
        /// <param name="path">Request url.</param>
        private string GetNotFoundInfo(string path)
        {
            // The URL is HTML-encoded with its leading and trailing slashes removed and is the
            // only entry under failedUrls. The document_list is emitted empty.
            return "<html><head><title>vermeer RPC packet</title></head>\r\n<body>\r\n<p>" + MethodAndVersion +
                "\r\n<p>document_list=\r\n<ul>\r\n</ul>\r\n<p>failedUrls=\r\n<ul>\r\n<li>" + System.Net.WebUtility.HtmlEncode(path.Trim('/')) +
                "\r\n</ul>\r\n</body>\r\n</html>";
        }

        /// <summary>
        /// Builds one document_list entry, a nested list in which each metadata name line is
        /// followed by a value line of the form code|value. Files without version history keep the
        /// defaults below: empty author, modifier and comment, and version V1.0.
        /// </summary>
        private static async Task<string> GetFileInfoAsync(IFile res)
        {
            string resInfo;

            string author = "";
            string modifiedBy = "";
            string versionNumber = "V1.0";
            string check_comment = "";

            DeltaV.IVersionableItem version = res as DeltaV.IVersionableItem;
            // The root version's creator is reported as the author and the current version's
            // creator as the last modifier. A null display name becomes an empty string.
            if (version != null && version.VersionHistory != null)
            {   //return last version when requesting File Properties
                //info only as the file isn't connected to WORD.
                DeltaV.IVersion ver = await version.VersionHistory.GetCurrentVersionAsync();
                author = await (await version.VersionHistory.GetRootVersionAsync()).GetCreatorDisplayNameAsync() ?? "";
                modifiedBy = await ver.GetCreatorDisplayNameAsync() ?? "";
                versionNumber = ver.VersionName;
                // A null comment is concatenated below as an empty string, so the check-in comment
                // line is then empty.
                check_comment = await ver.GetCommentAsync();
            }

            // Unversioned files and versioned files that aren't checked out share the first
            // template. Only a checked-out versionable file takes the second.
            if (version == null || !version.IsCheckedOut)
            {
                // Lock expiry is reported as 100 seconds after now and the check-out time as one
                // minute before now, so both change on every request.
                // vti_sourcecontrolcheckedoutby is always left empty.
                resInfo = "<ul>\r\n<li>document_name=" + res.Path.Trim('/') +
                    "\r\n<li>meta_info=\r\n<ul>\r\n" +
                "<li>vti_sourcecontrollockexpires\r\n<li>TR|" +
                    TimeRow(DateTime.Now + TimeSpan.FromSeconds(100)) +
                    "\r\n<li>vti_parserversion\r\n<li>SR|12.0.0.6039" +
                    "\r\n<li>vti_timecreated\r\n<li>TR|" + TimeRow(res.Created) +
                    "\r\n<li>vti_sourcecontrolcheckincomment\r\n<li>SR|" + check_comment +
                    "\r\n<li>vti_canmaybeedit\r\n<li>BX|true" +
                    "\r\n<li>vti_author\r\n<li>SR|" + author +
                    "\r\n<li>vti_sourcecontrolcheckedoutby\r\n<li>SR|" +
                    "\r\n<li>vti_sourcecontroltimecheckedout\r\n<li>TR|" + TimeRow(DateTime.Now - TimeSpan.FromMinutes(1)) +
                    "\r\n<li>vti_sourcecontrolversion\r\n<li>SR|" + versionNumber +
                    "\r\n<li>vti_sourcecontrolcookie\r\n<li>SR|fp_internal" +
                    "\r\n<li>vti_level\r\n<li>IR|1" +
                    "\r\n<li>Keywords\r\n<li>SW|" +
                    "\r\n<li>vti_modifiedby\r\n<li>SR|" + modifiedBy +
                    "\r\n<li>vti_filesize\r\n<li>IR|" + res.ContentLength +
                    "\r\n<li>ContentType\r\n<li>EW|" +
                    "\r\n<li>ContentTypeId\r\n<li>SW|0x0101007CD067C0B78CCE4DA2D2D363ADDB9F6A" +
                    "\r\n<li>vti_timelastmodified\r\n<li>TR|" + TimeRow(res.Modified) +
                    "\r\n<li>vti_sourcecontrolmultiuserchkoutby\r\n<li>VR|" +
                    "\r\n<li>vti_candeleteversion\r\n<li>BR|true" +
                    "\r\n</ul>\r\n</ul>\r\n";
            }
            else
            {
                // Differs from the template above in several ways. It has no lock-expiry or
                // check-in-comment entries and adds a check-out-to-local flag set to true. It
                // reports a fixed version V2.0 instead of the stored version name and level 255
                // instead of 1. Author, modifier, sizes and times are filled the same way.
                resInfo = "<ul>\r\n<li>document_name=" + res.Path.Trim('/') +
                    "\r\n<li>meta_info=\r\n<ul>\r\n" +
                    "<li>vti_parserversion\r\n<li>SR|12.0.0.6039" +
                    "\r\n<li>vti_timecreated\r\n<li>TR|" + TimeRow(res.Created) +

                    //http://msdn.microsoft.com/en-us/library/cc298185.aspx#_Toc219686671
                    "\r\n<li>vti_sourcecontrolcheckouttolocal\r\n<li>BR|true" +

                    "\r\n<li>vti_canmaybeedit\r\n<li>BX|true" +
                    "\r\n<li>vti_author\r\n<li>SR|" + author +
                    "\r\n<li>vti_sourcecontrolcheckedoutby\r\n<li>SR|" +
                    "\r\n<li>vti_sourcecontroltimecheckedout\r\n<li>TR|" + TimeRow(DateTime.Now - TimeSpan.FromMinutes(1)) +
                    "\r\n<li>vti_sourcecontrolversion\r\n<li>SR|" + "V2.0" + // a checked out doc is always V2.0
                    "\r\n<li>vti_sourcecontrolcookie\r\n<li>SR|fp_internal" +
                    "\r\n<li>vti_level\r\n<li>IR|255" +	//a checked out doc is always draft
                    "\r\n<li>Keywords\r\n<li>SW|" +
                    "\r\n<li>vti_modifiedby\r\n<li>SR|" + modifiedBy +
                    "\r\n<li>vti_filesize\r\n<li>IR|" + res.ContentLength +
                    "\r\n<li>ContentType\r\n<li>EW|" +
                    "\r\n<li>ContentTypeId\r\n<li>SW|0x0101007CD067C0B78CCE4DA2D2D363ADDB9F6A" +
                    "\r\n<li>vti_timelastmodified\r\n<li>TR|" + TimeRow(res.Modified) +
                    "\r\n<li>vti_sourcecontrolmultiuserchkoutby\r\n<li>VR|" +
                    "\r\n<li>vti_candeleteversion\r\n<li>BR|true" +
                    "\r\n</ul>\r\n</ul>\r\n";
            }
            return resInfo;
        }

        /// <summary>
        /// Builds one urldirs entry from the folder's path with slashes trimmed, its name as the
        /// list title, and its created and modified times. Every other property is a fixed value,
        /// so vti_hassubdirs is false and vti_modifiedby is empty whatever the folder holds.
        /// </summary>
        private static string GetFolderInfo(IFolder folder)
        {
            return "<ul>\r\n<li>url=" + folder.Path.Trim('/') +
                "\r\n<li>meta_info=\r\n<ul>\r\n<li>vti_isexecutable\r\n<li>BR|false" +
                "\r\n<li>vti_listenableminorversions\r\n<li>BR|false\r\n<li>vti_listenablemoderation\r\n<li>BR|false" +
                "\r\n<li>vti_hassubdirs\r\n<li>BR|false\r\n<li>vti_timecreated\r\n<li>TR|" + TimeRow(folder.Created) +
                "\r\n<li>vti_listtitle\r\n<li>SR|" + folder.Name + 
                "\r\n<li>vti_listrequirecheckout\r\n<li>BR|false\r\n<li>vti_level\r\n<li>IR|1\r\n<li>vti_isbrowsable\r\n<li>BR|true" +
                "\r\n<li>vti_isscriptable\r\n<li>BR|false\r\n<li>vti_listbasetype\r\n<li>IR|1" +
                "\r\n<li>vti_modifiedby\r\n<li>SR|\r\n<li>vti_listservertemplate\r\n<li>IR|101" +
                "\r\n<li>vti_listenableversioning\r\n<li>BR|false\r\n<li>vti_candeleteversion\r\n<li>BR|true" +
                "\r\n<li>vti_timelastmodified\r\n<li>TR|" + TimeRow(folder.Modified) +
                "\r\n</ul>\r\n</ul>\r\n"; 
        }
    }
}
