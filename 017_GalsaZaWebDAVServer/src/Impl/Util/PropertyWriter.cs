/*
 * Writes WebDAV property and lock information as XML into a multistatus response.
 * WritePropMultistatusResponseAsync opens the multistatus document and, for each item, writes a
 * response element holding its href and the output of WriteProperitesAsync. That method puts every
 * value it could produce into one 200 OK propstat. It gathers handler errors, item errors and
 * missing obligatory properties into a MultistatusResponse and writes them as extra propstats
 * afterwards. WritePropLockDiscoveryAsync and WriteLockInfoAsync write lockdiscovery and
 * activelock elements onto a given XmlWriter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;
using System.Threading.Tasks;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server;
using GalsaZa.WebDAV.Server.Acl;
using GalsaZa.WebDAV.Server.Class2;
using GalsaZa.WebDAV.Server.DeltaV;
using GalsaZa.WebDAV.Server.Impl;
using GalsaZa.WebDAV.Server.Impl.Handler.Util;
using GalsaZa.WebDAV.Server.Impl.Multistatus;
using GalsaZa.WebDAV.Server.Impl.PropertyHandlers;
using GalsaZa.WebDAV.Server.Impl.Util;
using GalsaZa.WebDAV.Server.Paging;
using GalsaZa.WebDAV.Server.Search;
namespace GalsaZa.WebDAV.Server.Impl.Util
{
	/// <summary>
	/// Writes properties.
	/// </summary>
	internal static class PropertyWriter 
	{
		private const string nsDav = "DAV:";

		/// <summary>
		/// Writes properties to <b>propertyValuesResponse</b>.
		/// </summary>
		/// <param name="msWriter">Writer</param>
		/// <param name="item">Item</param>
		/// <param name="optionalProps">Requested properties</param>
		/// <param name="obligatoryProps">Obligatory properties</param>
		/// <param name="engine">Engine</param>
		/// <param name="context">Context</param>
		/// <param name="allprop">All propeties requested</param>
		internal async static Task WriteProperitesAsync(MultistatusResponseWriter msWriter, IHierarchyItemBase item, IEnumerable<PropertyName> optionalProps, 
			IEnumerable<PropertyName> obligatoryProps, EngineAsync<IHierarchyItem> engine, ContextAsync<IHierarchyItem> context, bool allprop)
		{
			// The propstat and prop elements are opened before any value is known, so all
			// successful values share this single 200 OK block, while failures are collected in r
			// and written as separate propstats once it closes.
			await msWriter.Writer.WriteStartElementAsync(null, "propstat", nsDav);
			await msWriter.Writer.WriteStartElementAsync(null, "prop", nsDav);
			List<PropertyName> unknownProps = new List<PropertyName>();

			MultistatusResponse r = new MultistatusResponse();
			// Union drops duplicates, so a name passed as both obligatory and optional is
			// processed once, with obligatory names first.
			List<PropertyName> pros = (obligatoryProps.Union(optionalProps)).ToList();
			foreach (PropertyName propName in pros)
			{
				try
				{
					// A false result means no built-in handler wrote the property; such names are
					// passed to the item together in one call below.
					if (!await PropertyManager.WritePropertyAsync(msWriter.Writer, propName, item, context))
					{
						unknownProps.Add(propName);
					}
				} catch (DavException ex)
				{
					// A handler error is recorded against this property only, and the loop goes on
					// with the next name.
					r.AddResponse(item.Path, new PropertyValue(propName, null), ex);
				}
			}

			// Starts with every unknown name and removes each one the item returns a value for;
			// whatever remains was not found.
			HashSet<PropertyName> notFoundList = new HashSet<PropertyName>(unknownProps);
			try
			{
				var props = await (item as IHierarchyItem).GetPropertiesAsync(unknownProps, allprop);
				if (props == null) throw new InvalidOperationException("HierarchyItem.GetProperties must return not null value.");
				foreach (PropertyValue p in props)
					await msWriter.Writer.WriteElementStringAsync(p.QualifiedName.Prefix, p.QualifiedName.Name, p.QualifiedName.Namespace, p.Value);
				notFoundList.ExceptWith(props.Select(p => p.QualifiedName));
			}
			catch (MultistatusException mex)
			{
				// Per-property responses carried by the exception are copied into r, so they are
				// written below if their path matches the item.
				r.AddResponses(mex.Response.Responses);
			}
			catch (DavException ex)
			{
				// Any other DavException is applied to every name in the unknown batch, since the
				// item resolved them in one call.
				foreach (PropertyName propName in unknownProps)
				{
					r.AddResponse(item.Path, new PropertyValue(propName), ex);
				}
			}
			// Closes prop, adds the 200 status, then closes propstat.
			await msWriter.Writer.WriteEndElementAsync();
			await msWriter.Writer.WriteElementStringAsync(null, "status", nsDav, "HTTP/1.1 200 OK");
			await msWriter.Writer.WriteEndElementAsync();

			// Only obligatory names can be reported missing. For example, with obligatory {a} and
			// optional {b}, neither of them returned, {a, b} minus {b} leaves a, which gets a 404.
			notFoundList.ExceptWith(optionalProps);	//No error for optional properties.
			//Hide information about not found properties for brief request
			if (!IsBrief(context.Request))
			{
				// One exception instance is shared by every not-found entry.
				DavException notFoundEx = new DavException("Property was not found", DavStatus.NOT_FOUND);
				foreach (PropertyName propName in notFoundList)
				{	//Property not found.
					r.AddResponse(item.Path, new PropertyValue(propName), notFoundEx);
				}
			}

			foreach (ResponseBase response in r.Responses)
			{
				// Only PropStatResponse entries for this item's own path are written, and entries
				// recorded under any other path are skipped here.
				if (response is PropStatResponse &&
					response.ItemPath == item.Path)	//Sub-folders can add their responses here.
					await msWriter.AddPropStatsAsync(((PropStatResponse)response).PropStats);
			}
		}


		/// <summary>
		/// Writes items propoerties.
		/// </summary>
		/// <param name="result">Items</param>
		/// <param name="totalItems">Total items count</param>
		/// <param name="props">Properties to return</param>
		/// <param name="engine">Engine</param>
		/// <param name="context">Context</param>
		public async static Task WritePropMultistatusResponseAsync(IEnumerable<IHierarchyItem> result, long? totalItems, IList<PropertyName> props, 
			EngineAsync<IHierarchyItem> engine, ContextAsync<IHierarchyItem> context)
		{
			MultistatusResponseWriter msWriter = new MultistatusResponseWriter(engine, context);

			// The flag tells the writer whether a total count will follow.
			await msWriter.StartMultiStatusResponseAsync(totalItems.HasValue);

			if (result != null)
			{
				if (totalItems.HasValue)
				{
					// The total element is written before any response element, and only when a
					// count was supplied.
					await msWriter.Writer.WriteElementStringAsync("ithitp", "total", null, totalItems.ToString());
				}

				foreach (IHierarchyItem item in result)
				{
					await msWriter.Writer.WriteStartElementAsync(null, "response", nsDav);

					await msWriter.WriteItemHrefAsync(item);
					// The requested names are passed as obligatory with no optional ones, so each
					// one the item cannot supply gets a 404 propstat unless the request is brief.
					await PropertyWriter.WriteProperitesAsync(msWriter, item, new PropertyName[] { }, props, engine, 
						context, false);

					await msWriter.Writer.WriteEndElementAsync();
				}
			}
			await msWriter.EndMultiStatusResponseAsync();
		}

		/// <summary>
		/// Writes lock discovery for locked items.
		/// </summary>
		/// <param name="writer">Writer</param>
		/// <param name="item">Item</param>
		/// <param name="context">Context</param>
		public async static Task WritePropLockDiscoveryAsync(XmlWriter writer, IHierarchyItemBase item, ContextAsync<IHierarchyItem> context)
		{
			ILock lockItem = item as ILock;
			// The active locks are read into a list before the lockdiscovery element is started.
			List<LockInfo> activeLocks = (await lockItem.GetActiveLocksAsync()).ToList();
			await writer.WriteStartElementAsync(null, "lockdiscovery", nsDav);
			foreach (LockInfo li in activeLocks)
			{
				await WriteLockInfoAsync(writer, li, context.Request, context.Engine, item);
			}
			await writer.WriteEndElementAsync();
		}

		/// <summary>
		/// Writes lock discovery for locked item.
		/// </summary>
		/// <param name="w">Writer</param>
		/// <param name="lockInfo">Lock info</param>
		/// <param name="request">Request</param>
		/// <param name="engine">Engine</param>
		/// <param name="item">Item</param>
		public async static Task WriteLockInfoAsync(XmlWriter w, LockInfo lockInfo, RequestAsync request, EngineAsync<IHierarchyItem> engine, IHierarchyItemBase item)
		{
			await w.WriteStartElementAsync(null, "activelock", nsDav);
			await w.WriteStartElementAsync(null, "lockscope", nsDav);
			// Any level other than Shared is written as exclusive.
			await w.WriteElementStringAsync(null, lockInfo.Level == LockLevel.Shared ? "shared" : "exclusive", nsDav, string.Empty);
			await w.WriteEndElementAsync();
			await w.WriteStartElementAsync(null, "locktype", nsDav);
			await w.WriteElementStringAsync(null, "write", nsDav, string.Empty);
			await w.WriteEndElementAsync();
			// A deep lock is written as depth infinity, any other as depth 0.
			await w.WriteElementStringAsync(null, "depth", nsDav, lockInfo.IsDeep ? "infinity" : "0");
			await w.WriteElementStringAsync(null, "owner", nsDav, lockInfo.Owner);
			await w.WriteStartElementAsync(null, "timeout", nsDav);
			// A null timeout or TimeSpan.MaxValue is written as Infinite; otherwise seconds are
			// truncated, so 90.7 seconds gives Second-90.
			if (lockInfo.TimeOut == null || lockInfo.TimeOut == TimeSpan.MaxValue)
			{
				await w.WriteStringAsync("Infinite");
			}
			else
			{
				await w.WriteStringAsync("Second-" + ((long)lockInfo.TimeOut.Value.TotalSeconds).ToString());
			}
			await w.WriteEndElementAsync();

			await w.WriteStartElementAsync(null, "locktoken", nsDav);
			// The token is written with the opaquelocktoken scheme in front of it.
			await w.WriteElementStringAsync(null, "href", nsDav, "opaquelocktoken:" + lockInfo.Token);
			await w.WriteEndElementAsync();

			// The lockroot element is written only when a root is set, as a full URI or not
			// according to engine.UseFullUris.
			if (lockInfo.LockRoot != null)
			{
				await w.WriteStartElementAsync(null, "lockroot", nsDav);
				await UrlUtil.WriteHrefAsync(w, request, lockInfo.LockRoot, engine.UseFullUris);
				await w.WriteEndElementAsync();
			}

			await w.WriteEndElementAsync();
		}

		/// <summary>
		/// Returns true only when the Brief header equals "t" in any letter case; a missing or
		/// empty header, or any other value, gives false.
		/// </summary>
		private static bool IsBrief(RequestAsync request)
		{
			string brief = null;
			request.Headers.TryGetValue("Brief", out brief);
			if (string.IsNullOrEmpty(brief)) return false;	
			return brief.Equals("t", StringComparison.OrdinalIgnoreCase);
		}
	}
}
