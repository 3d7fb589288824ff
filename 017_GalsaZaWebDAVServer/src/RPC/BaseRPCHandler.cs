/*
 * Serves as the shared base for handlers of SharePoint-style RPC calls, whose content is either
 * URL-encoded name=value pairs or a SOAP document. The constructor captures the engine's request
 * and response, and ProcessRequest may replace them with the ones for the current call.
 * MethodAndVersion and Param read pair-style values straight from content, while
 * GetRequestedValueFromSoap parses content as XML on first use and caches it in soapXml and mgr.
 * Replies are built in a fixed order: StartSoapResponse creates xmlWriter, callers write elements
 * such as those from WriteVersionsInfo, and EndSoapResponse closes all open elements and flushes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Web;
using System.Xml;
using GalsaZa.WebDAV.Logger;
using GalsaZa.WebDAV.Server;
using GalsaZa.WebDAV.Server.DeltaV;
using GalsaZa.WebDAV.Server.Response;

namespace GalsaZa.WebDAV.Server.RPC
{
    // http://en.wikipedia.org/wiki/SharePoint_RPC_Protocol#RPC_protocol
	// http://msdn.microsoft.com/en-us/library/dd145085(PROT.10).aspx
	internal abstract class BaseRPCHandler : IMethodHandler
	{
		protected string content;
		protected Engine engine;
		protected Request request;
		protected IResponse response;
		protected XmlWriter xmlWriter;
		protected XmlDocument soapXml;
		protected XmlNamespaceManager mgr;

		protected BaseRPCHandler(Engine engine, string content)
		{
			this.engine = engine;
			this.request = engine.Request;
			this.response = engine.Response;
			if (content != null)
			{
				// Trimming puts the first pair, or the XML declaration that LoadXml requires at
				// the very start, at position zero.
				this.content = content.Trim();
			}
		}

        protected string RequestPath
		{
			get
			{
                // Each "+" is encoded before decoding, so a literal plus survives instead of
                // becoming a space: "/a+b%20c" decodes to "/a+b c".
                return HttpUtility.UrlDecode(request.Url.PathAndQuery.Replace("+", HttpUtility.UrlEncode("+")) + request.Url.Fragment);
			}
		}

        protected static string Decode(string path)
		{
            return HttpUtility.UrlDecode(path.Replace("+", HttpUtility.UrlEncode("+")));
		}

		protected string MethodAndVersion
		{
			get
			{
				string result = content;
				// Only the text before the first "&" is kept, and a "&" at index zero is not
				// treated as a separator: "method=list+documents&x=1" gives "method=list
				// documents".
				int i = result.IndexOf('&');
				if (i > 0)
				{
					result = result.Remove(i);
				}
                return HttpUtility.UrlDecode(result);
			}
		}

		protected string Param(string s)
		{
			foreach (string str in content.Split('&'))
			{
                // The first pair whose name matches exactly and is followed by "=" wins; its value
                // after the first "=" is URL-decoded, and null means the parameter is absent.
                if (str.StartsWith(s + "="))
                    return HttpUtility.UrlDecode(str.Substring(str.IndexOf('=') + 1));
			}
			return null;
		}

		protected string RequestHost
		{
			get
			{
                return request.Url.Scheme + "://" + request.Url.Host + (request.Url.Port == 80 ? string.Empty : ":" + request.Url.Port);
			}
		}

		protected string ItemHref(IHierarchyItem item)
		{
			string href = CreateUrl(item.Path);
            return HttpUtility.UrlPathEncode(href.Replace("%", HttpUtility.UrlEncode("%"))).Replace("&", HttpUtility.UrlEncode("&")); ;
		}

		protected void StartSoapResponse()
		{
			// Output goes to the engine's filtered stream in its content encoding; Envelope and
			// Body stay open until EndSoapResponse.
			xmlWriter = new XmlTextWriter(engine.FilterStreamOutput, engine.ContentEncoding);
			xmlWriter.WriteStartDocument();
			xmlWriter.WriteStartElement("soap", "Envelope", "http://schemas.xmlsoap.org/soap/envelope/");
			xmlWriter.WriteAttributeString("xmlns", "xsi", null, "http://www.w3.org/2001/XMLSchema-instance");
			xmlWriter.WriteAttributeString("xmlns", "xsd", null, "http://www.w3.org/2001/XMLSchema");
			xmlWriter.WriteStartElement("Body", "http://schemas.xmlsoap.org/soap/envelope/");
		}

		protected void EndSoapResponse()
		{
			// WriteEndDocument closes every element still open, including the results element left
			// open by WriteVersionsInfo.
			xmlWriter.WriteEndDocument();
			xmlWriter.Flush();
		}

		protected void WriteVersionsInfo(IResource res)
		{
			// One new GUID per call, so the list id and the settings URL name the same list.
			Guid guid = Guid.NewGuid();
			xmlWriter.WriteStartElement("results", "http://schemas.microsoft.com/sharepoint/soap/");
			xmlWriter.WriteStartElement("list");
			xmlWriter.WriteAttributeString("id", "{" + guid + "}");
			xmlWriter.WriteEndElement();
			xmlWriter.WriteStartElement("versioning");
			xmlWriter.WriteAttributeString("enabled", "1");
			xmlWriter.WriteEndElement();
			xmlWriter.WriteStartElement("settings");
			xmlWriter.WriteAttributeString("url", RequestHost + "/_layouts/LstSetng.aspx?List={" + guid + "}" + "\" />");
			xmlWriter.WriteEndElement();

            this.WriteVersionsList(res);
		}

		protected string GetRequestedValueFromSoap(string xpath)
		{
			if (soapXml == null)
			{
				ParseRequestSoap();
			}

			XmlNode node = soapXml.SelectSingleNode(xpath, mgr);
			// Only the first match counts, and a missing node yields null.
			return node == null ? null : node.InnerText;
		}

		protected void SetStatus(int code, string description)
		{
			FileLogger.WriteMessage(code + " " + description, LogLevel.Info);
			response.StatusCode = code;
			response.StatusDescription = description;
		}

		protected void AddHeader(string headerName, string headerValue)
		{
			FileLogger.WriteMessage(headerName + ": " + headerValue, LogLevel.Info);
			response.AddHeader(headerName, headerValue);
		}

		protected void SetResponseBody(string body)
		{
			// The writer is flushed but not disposed, so buffered text reaches the output while
			// the underlying stream stays open.
			StreamWriter sw = new StreamWriter(engine.FilterStreamOutput, engine.ContentEncoding);
			sw.Write(body.Replace("\r\n", "\n"));
			sw.Flush();
		}

		protected static string TimeRow(DateTime time)
		{
            DateTimeFormatInfo dt = new CultureInfo("en-US", false).DateTimeFormat;
            // The time is converted to UTC and formatted with en-US month names and a fixed
            // "-0000" zone suffix.
            return time.ToUniversalTime().ToString("dd MMM yyyy HH':'mm':'ss '-0000'", dt);
		}

		private string CreateUrl(string href)
		{
			return RequestHost + "/" + href.TrimStart('/');
		}

		private void WriteVersionsList(IResource res)
		{
		    IVersionableItem versionable = res as IVersionableItem;
		    if (versionable != null && versionable.VersionHistory != null)
		    {
		        IVersion version = versionable.VersionHistory.CurrentVersion;
		        bool isCurrentVersion = true;
		        // Walks from the current version back through each predecessor, newest first; only
		        // the first entry gets the "@" prefix and the resource's own URL, and older
		        // entries use their version URL.
		        while (version != null)
		        {
		            IResource versionFile = version as IResource;
		            string url = isCurrentVersion ? ItemHref(res) : ItemHref(version);

		            xmlWriter.WriteStartElement("result");
		            xmlWriter.WriteAttributeString("version", (isCurrentVersion ? "@" : "") + version.VersionName);
		            xmlWriter.WriteAttributeString("url", url);
		            DateTimeFormatInfo dateTimeFormatInfo = new CultureInfo("en-US", false).DateTimeFormat;
		            xmlWriter.WriteAttributeString("created", version.Created.ToString("g", dateTimeFormatInfo));
		            xmlWriter.WriteAttributeString("createdBy", version.CreatorDisplayName);
		            xmlWriter.WriteAttributeString("size", versionFile.ContentLength.ToString());
		            xmlWriter.WriteAttributeString("comments", version.Comment);
		            xmlWriter.WriteEndElement();

		            version = version.Predecessor;
		            isCurrentVersion = false;
		        }
		        return;
		    }

		    // If the file is not under version control we return information about the file.
		    xmlWriter.WriteStartElement("result");
		    // This single entry is marked current; creator and comment come from the item only
		    // when it is versionable, and are empty otherwise.
		    xmlWriter.WriteAttributeString("version", "@V1.0");
		    xmlWriter.WriteAttributeString("url", ItemHref(res));
		    DateTimeFormatInfo dt = new CultureInfo("en-US", false).DateTimeFormat;
            xmlWriter.WriteAttributeString("created", res.Created.ToString("g", dt));
            xmlWriter.WriteAttributeString("createdBy", versionable != null ? versionable.CreatorDisplayName : "");
            xmlWriter.WriteAttributeString("size", res.ContentLength.ToString());
		    xmlWriter.WriteAttributeString("comments", versionable != null ? versionable.Comment : "");
		    xmlWriter.WriteEndElement();
		}

		private void ParseRequestSoap()
		{
			soapXml = new XmlDocument();
			// With no resolver, loading fetches no external DTDs or entities.
			soapXml.XmlResolver = null;
			soapXml.LoadXml(content);

			mgr = new XmlNamespaceManager(soapXml.NameTable);
			mgr.AddNamespace("s", "http://schemas.microsoft.com/sharepoint/soap/");
		}

		#region IMethodHandler Members

		public virtual void ProcessRequest(Request request, IResponse response, IHierarchyItem item)
		{
			// Replaces the request and response taken from the engine in the constructor;
			// subclasses call this before using them.
			this.request = request;
			this.response = response;
		}

		#endregion
	}
}
