using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server.DeltaV;
using GalsaZa.WebDAV.Server.Class1;
using GalsaZa.WebDAV.Server.Impl;
using GalsaZa.WebDAV.Server.Impl.Util;

namespace GalsaZa.WebDAV.Server.Impl.RPCHandlers
{
	/// <summary>
	/// Handles request for Sharepoint RPC server methods.
	/// </summary>
	internal abstract class BaseRPCHandler
	{
		/// <summary>
		/// Does nothing for this handler.
		/// </summary>
		public bool AppliesTo(IHierarchyItem item)
		{
			// This handler never claims an item by itself.
			return false;
		}
		
		/// <summary>
		/// POST content.
		/// </summary>
		protected string content;
		
		/// <summary>
		/// Engine.
		/// </summary>
		protected DavEngineAsync engine;
		
		/// <summary>
		/// Context.
		/// </summary>
		protected ContextAsync<IHierarchyItem> context;

		protected XmlWriter xmlWriter = null;

		protected XDocument soapXml = null;


		/// <summary>
		/// Initialises a new instance of the class.
		/// </summary>
		/// <param name="engine">Engine.</param>
		/// <param name="context">Context.</param>
		/// <param name="content">POST content.</param>
		protected BaseRPCHandler(DavEngineAsync engine, ContextAsync<IHierarchyItem> context, string content)
		{
			this.engine = engine;
			this.context = context;
			// Trimmed so XDocument.Parse accepts a body whose XML declaration follows leading
			// whitespace. It also lets the first form pair start at index 0. Null content stays
			// null.
			if (content != null)
				this.content = content.Trim();
		}

		/// <summary>
		/// Unescaped request path.
		/// </summary>	
		protected string RequestPath
		{
			get
			{
				return context.Request.GetRequestPath();
			}
		}

		/// <summary>
		/// Unescapes path.
		/// </summary>
		/// <remarks>
		/// 
		/// Overrides <see cref="Uri.UnescapeDataString(string)"/> to support '+' char decoding as '+'.
		/// 
		/// <see cref="Uri.UnescapeDataString(string)"/> is overriden because 
		/// it does not support decoding of '+' char as '+' event if call http://msdn.microsoft.com/en-US/library/system.uri.unescapedatastring(v=vs.85).aspx
		/// </remarks>
		/// <param name="path">Path to be unescaped.</param>
		protected static string Decode(string path)
		{
			// For example, "a+b%20c" gives "a+b c".
			return Uri.UnescapeDataString(path.Replace("+", "%2B"));
		}

		/// <summary>
		/// Gets Method name and version passed by Word clients.
		/// </summary>
		/// <example>
		/// Method=Svr.UrlToWebUrl&amp;Version=1112
		/// </example>
		protected string MethodAndVersion
		{
			get
			{
				string r = content;
				// Keeps the text before the first '&': "Method=Svr.UrlToWebUrl&Version=1112" gives
				// "Method=Svr.UrlToWebUrl". Content starting with '&' is kept whole.
				int amp = r.IndexOf('&');
				if (amp > 0)
					r = r.Remove(amp);
				return Uri.UnescapeDataString(r);
			}
		}

		/// <summary>
		/// Gets specified parameter value.
		/// </summary>
		protected string Param(string s)
		{
			// The match is case-sensitive and anchored at the pair start, so "name" does not match
			// "filename=x". The first match wins, the value keeps any further '=', and a missing
			// name gives null.
			string[] pairs = content.Split('&');
			foreach (string pair in pairs)
				if (pair.StartsWith(s + "="))
					return Uri.UnescapeDataString(pair.Substring(pair.IndexOf('=') + 1));

			return null;
		}

		/// <summary>
		/// Gets Host name.
		/// </summary>
		protected string RequestHost
		{
			get
			{
				return UrlUtil.GetRequestHost(context.Request);
			}
		}

		/// <summary>
		/// Unescaped part of href to this item (/app-path/folder/file.txt).
		/// </summary>
		/// <param name="item">Item.</param>
		protected string ItemHref(IHierarchyItem item)
		{
			return CreateUrl(item.Path);
		}

		/// <summary>
		/// Creates absolute Url for current context and specified href.
		/// </summary>
		/// <param name="href">Item href.</param>
		/// <returns>Absolute URL.</returns>
		private string CreateUrl(string href)
		{
			// Unlike UrlUtil.CreateUrl, no application path is inserted between host and path.
			return RequestHost + "/" + href.TrimStart('/');
		}

		/// <summary>
		/// Generates SOAP response element.
		/// </summary>
		protected async Task StartSoapResponseAsync()
		{
			// Async must be true for the *Async writer calls to work. Body stays open for the
			// subclass to fill.
			xmlWriter = XmlWriter.Create(context.Response.OutputStream, new XmlWriterSettings()
													{
														Async = true,
														Encoding = engine.ContentEncoding
													});
			await xmlWriter.WriteStartDocumentAsync();
			await xmlWriter.WriteStartElementAsync("soap", "Envelope", "http://schemas.xmlsoap.org/soap/envelope/");
			await xmlWriter.WriteAttributeStringAsync("xmlns", "xsi", null, "http://www.w3.org/2001/XMLSchema-instance");
			await xmlWriter.WriteAttributeStringAsync("xmlns", "xsd", null, "http://www.w3.org/2001/XMLSchema");
			await xmlWriter.WriteStartElementAsync(null, "Body", "http://schemas.xmlsoap.org/soap/envelope/");
		}

		/// <summary>
		/// Creates Soap response end.
		/// </summary>
		protected async Task EndSoapResponseAsync()
		{
			// WriteEndDocument closes every open element, including the subclass's response
			// element, Body and Envelope. The flush is needed because the writer is never
			// disposed.
			await xmlWriter.WriteEndDocumentAsync();
			await xmlWriter.FlushAsync();
		}

		/// <summary>
		/// Writes version informations.
		/// </summary>
		/// <remarks>
		/// Calls tag WriteVersionsList.
		/// </remarks>
		/// <param name="res">Resource item.</param>
		protected async Task WriteVersionsInfoAsync(IFile res)
		{
			// The same random id goes into the list id and the settings url so the two match; a
			// new one is made on each call.
			Guid newGuid = Guid.NewGuid();

			await xmlWriter.WriteStartElementAsync(null, "results", "http://schemas.microsoft.com/sharepoint/soap/");

			await xmlWriter.WriteStartElementAsync(null, "list", null);
			await xmlWriter.WriteAttributeStringAsync(null, "id", null, "{" + newGuid.ToString() + "}");
			await xmlWriter.WriteEndElementAsync();

			await xmlWriter.WriteStartElementAsync(null, "versioning", null);
			await xmlWriter.WriteAttributeStringAsync(null, "enabled", null, "1");
			await xmlWriter.WriteEndElementAsync();

			await xmlWriter.WriteStartElementAsync(null, "settings", null);
			await xmlWriter.WriteAttributeStringAsync(null, "url", null, RequestHost + "/_layouts/LstSetng.aspx?List={" + newGuid.ToString() + "}");
			await xmlWriter.WriteEndElementAsync();

			await WriteVersionsListAsync(res);
		}

		/// <summary>
		/// Writes version list.
		/// </summary>
		/// <param name="res">Item.</param>
		private async Task WriteVersionsListAsync(IFile res)
		{
			IVersionableItem verItem = res as IVersionableItem;
			if (verItem != null && verItem.VersionHistory != null)
			{
				IVersion version = await verItem.VersionHistory.GetCurrentVersionAsync();
				bool isCurrent = true;
				// Walks back from the current version through its predecessors until null. Only
				// the first entry gets the '@' mark: "@V3", then "V2", "V1".
				while (version != null)
				{
					IFile file = version as IFile;
					// The current entry points at the file itself rather than at its version item.
					string itemHref = isCurrent ? ItemHref(res) : ItemHref((IHierarchyItem) version);

					await xmlWriter.WriteStartElementAsync(null, "result", null);
					await xmlWriter.WriteAttributeStringAsync(null, "version", null, (isCurrent ? "@" : "") + version.VersionName);
					await xmlWriter.WriteAttributeStringAsync(null, "url", null, itemHref);

					// A fixed culture keeps the "g" output independent of the server culture.
					DateTimeFormatInfo dtFormat = new CultureInfo("en-US").DateTimeFormat;
					await xmlWriter.WriteAttributeStringAsync(null, "created", null, version.Created.ToString("g", dtFormat));

					await xmlWriter.WriteAttributeStringAsync(null, "createdBy", null, await version.GetCreatorDisplayNameAsync());
					await xmlWriter.WriteAttributeStringAsync(null, "size", null, file.ContentLength.ToString());
					await xmlWriter.WriteAttributeStringAsync(null, "comments", null, await version.GetCommentAsync());
					await xmlWriter.WriteEndElementAsync();

					version = await version.GetPredecessorAsync();
					isCurrent = false;
				}
			}
			else
			{
				// Without version history, a single entry "@V1.0" describes the file itself.
				await xmlWriter.WriteStartElementAsync(null, "result", null);
				await xmlWriter.WriteAttributeStringAsync(null, "version", null, "@V1.0");
				await xmlWriter.WriteAttributeStringAsync(null, "url", null, ItemHref(res));

				DateTimeFormatInfo dtFormat = new CultureInfo("en-US").DateTimeFormat;
				await xmlWriter.WriteAttributeStringAsync(null, "created", null, res.Created.ToString("g", dtFormat));

				await xmlWriter.WriteAttributeStringAsync(null, "createdBy", null, verItem != null ? await verItem.GetCreatorDisplayNameAsync() : "");
				await xmlWriter.WriteAttributeStringAsync(null, "size", null, res.ContentLength.ToString());
				await xmlWriter.WriteAttributeStringAsync(null, "comments", null, verItem != null ? await verItem.GetCommentAsync() : "");
				await xmlWriter.WriteEndElementAsync();
			}
		}

		/// <summary>
		/// Gets xpath value of specified SOAP tag.
		/// </summary>
		/// <param name="xpath">path in tag.</param>
		/// <returns>Value of specified tag.</returns>
		protected string GetRequestedValueFromSoap(string xpath)
		{
			InitializeXml();
			// Callers pass "//s:name"; s is the SharePoint SOAP namespace.
			XElement element = soapXml.Descendants(System.Xml.Linq.XName.Get(xpath.Substring(xpath.LastIndexOf(':') + 1), "http://schemas.microsoft.com/sharepoint/soap/")).FirstOrDefault();
			if (element != null)
				return element.Value;

			return null;
		}

		/// <summary>
		/// Sets POST method response.
		/// </summary>
		/// <param name="body">Message body.</param>
		protected async Task SetResponseBody(string body)
		{
			
			// Disposing the StreamWriter also closes the response stream, so nothing can be
			// written after this. CRLF is turned into LF.
			using (StreamWriter sw = new StreamWriter(context.Response.OutputStream, engine.ContentEncoding))
			{
				await sw.WriteAsync(body.Replace("\r\n", "\n"));
			}
		}






		/// <summary>
		/// Reads XML.
		/// </summary>
		private void InitializeXml()
		{
			// Parsed once and cached; later lookups reuse the same document.
			if (soapXml == null)
			{
				soapXml = XDocument.Parse(content);
			}
		}

		/// <summary>
		/// Reurns time.
		/// </summary> 
		protected static String TimeRow(DateTime time)
		{
			DateTimeFormatInfo usFormat = new CultureInfo("en-US").DateTimeFormat;
			// Converted to UTC, so the literal "-0000" offset holds. The output is a two-digit
			// day, an English month abbreviation, a four-digit year and 24-hour time.
			return time.ToUniversalTime().ToString("dd MMM yyyy HH':'mm':'ss '-0000'", usFormat);
		}

		public async virtual Task ProcessRequestAsync(ContextAsync<IHierarchyItem> context, IHierarchyItem item)
		{
			// Replaces the stored context so the helpers work on this request. Subclasses call
			// this first.
			this.context = context;
		}
	}
}
