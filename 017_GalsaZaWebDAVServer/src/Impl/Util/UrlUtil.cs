using System;
using System.Xml;
using System.Xml.Linq;
using System.Threading.Tasks;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server;
using GalsaZa.WebDAV.Server.Impl;
using GalsaZa.WebDAV.Server.Impl.Util;

namespace GalsaZa.WebDAV.Server.Impl.Util
{
	/// <summary>
	/// Url utility provides a number of useful methods to work with Urls.
	/// </summary>
	internal static class UrlUtil
	{
		private const string nsDav = "DAV:";

		/// <summary>
		/// Returns parent item for specified <see cref="GalsaZa.Server.ContextAsync{T}">context</see> and item <see cref="GalsaZa.WebDAV.Server.IHierarchyItem#Href">Url</see>.
		/// </summary>
		/// <param name="context">Context</param>
		/// <param name="url">Item absolute Url</param>
		/// <returns>IHierarchyItem</returns>
		public async static Task<IItemCollection> GetParentItemByUrlAsync(ContextAsync<GalsaZa.WebDAV.Server.IHierarchyItem> context, string url)
		{
			url = removeQueryAndLastSlash(url);

			int splitIndex = url.LastIndexOf('/');
			// The parent keeps its trailing slash. With no '/' at all, the index is -1 and the
			// parent path is empty.
			string parentPath = url.Substring(0, splitIndex + 1);

			// Throws InvalidCastException if the parent is not a collection; a null item stays
			// null.
			return (IItemCollection)await GetItemByUrlAsync(context, parentPath);
		}

		/// <summary>
		/// Returns item name for specified <see cref="GalsaZa.Server.ContextAsync{T}">context</see> and item <see cref="GalsaZa.WebDAV.Server.IHierarchyItem#Href">Url</see>.
		/// </summary>
		/// <param name="context">Context</param>
		/// <param name="url">Item absolute Url</param>
		/// <returns>IHierarchyItem</returns>
		public static string GetItemNameByUrl(ContextAsync<GalsaZa.WebDAV.Server.IHierarchyItem> context, string url)
		{
			url = removeQueryAndLastSlash(url);

			int splitIndex = url.LastIndexOf('/');
			string parentPath = url.Substring(0, splitIndex + 1);

			return EncodeUtil.DecodeUrlPart(url.Substring(splitIndex + 1));
		}

		/// <summary>
		/// Returns path for specified <see cref="GalsaZa.Server.ContextAsync{T}">context</see> and item <see cref="GalsaZa.WebDAV.Server.IHierarchyItem#Href">Url</see>.
		/// </summary>		
		/// <param name="context">Context</param>
		/// <param name="url">Item absolute Url</param>
		/// <returns>Item path</returns>
		public static string GetPathByUrl(ContextAsync<GalsaZa.WebDAV.Server.IHierarchyItem> context, string url)
		{
			if (url.StartsWith("http", StringComparison.OrdinalIgnoreCase))
			{
				int schemeEnd = url.IndexOf("//");
				if (schemeEnd > 0 && schemeEnd + 2 < url.Length)
				{
					int pathStart = url.IndexOf("/", schemeEnd + 2);
					if (pathStart >= 0)
					{
						url = url.Substring(pathStart);
					}
				}
			}

			// A root application path "/" trims to empty, and the url is returned unchanged.
			string applicationPath = context.Request.ApplicationPath.TrimEnd('/');

			if (applicationPath == string.Empty)
			{
				return url;
			}

			// Assumes url begins with the application path; that many characters are cut off
			// without comparing them. With app "/dav", "/dav/a.txt" gives "/a.txt" and "/dav"
			// gives "/".
			if (url.Length > applicationPath.Length)
			{
				return url.Substring(applicationPath.Length);
			}

			return "/";
		}

		/// <summary>
		/// Returns hierarchical item for specified <see cref="IHttpContext">context</see> and item absolute Url.
		/// </summary>		
		/// <param name="context">Context</param>
		/// <param name="url">Item absolute Url</param>
		/// <returns>Hierarchical item</returns>
		public async static Task<IHierarchyItem> GetItemByUrlAsync(ContextAsync<GalsaZa.WebDAV.Server.IHierarchyItem> context, string url)
		{
			return await context.GetHierarchyItemAsync(GetPathByUrl(context, url));
		}

		/// <summary>
		/// Creates absolute Url for current context and specified href.
		/// </summary>
		/// <param name="request">Request context</param>
		/// <param name="href">Item href</param>
		/// <param name="fullUri">Flag indicates if the <b>href</b> is a full URI. Pass <b>false</b> for content links to work, otherwise files will be downloaded instead of being opened.</param>
		/// <returns>Absolute URL</returns>
		public static string CreateUrl(RequestAsync request, string href, bool fullUri)
		{			
			string appPath = request.ApplicationPath.TrimEnd('/');			
			// Trimming on both sides leaves exactly one slash between them. For example, app
			// "/dav/" and href "/a.txt" give "/dav/a.txt", with UrlPrefix in front when fullUri is
			// true.
			string url = (fullUri ? GetRequestHost(request) : "") + appPath + "/" + href.TrimStart('/');
			
			// Do not escape Uri, as it should have been already escaped during initial URL generation.			
			return url;
		}

		/// <summary>
		/// Writes href element with item Url.
		/// </summary>
		/// <param name="w">XML writer.</param>
		/// <param name="request">Request context</param>
		/// <param name="itemPath">Item path.</param>
		/// <param name="fullUri">Flag indicates if the href is a full URI.</param>
		public async static Task WriteHrefAsync(XmlWriter w, RequestAsync request, string itemPath, bool fullUri)
		{
			string itemHref = CreateUrl(request, itemPath, fullUri);
			await w.WriteElementStringAsync(null, "href", nsDav, itemHref);		
		}

		/// <summary>
		/// Removes query string and last slash.
		/// </summary>
		private static string removeQueryAndLastSlash(string url)
		{
			int splitIndex = url.IndexOf('?');
			// A '?' at position 0 is left in place.
			if (splitIndex > 0)
			{
				url = url.Remove(splitIndex);
			}

			// Item can be URL like: http://host/folder/ for folders (especially, if accessed through Explorer) or like: http://host/folder (for server square brackets), thus last slash removed.
			return url.TrimEnd('/');
		}

		/// <summary>
		/// Returns host part of the URL.
		/// </summary>
		/// <param name="request">Request context</param>
		/// <returns>URL host.</returns>
		public static string GetRequestHost(RequestAsync request)
		{
			// example of uri "http://localhost/webdav/Folder1/м*"
			return request.UrlPrefix;
		}
	}
}
