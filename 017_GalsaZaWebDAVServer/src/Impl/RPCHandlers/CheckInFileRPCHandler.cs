using System;
using System.Threading.Tasks;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server.Impl;
using GalsaZa.WebDAV.Server.Impl.Util;
using GalsaZa.WebDAV.Server.DeltaV;

namespace GalsaZa.WebDAV.Server.Impl.RPCHandlers
{
	/// <summary>
	/// Handles request for CheckInFile() Sharepoint RPC server method.
	/// </summary>
	internal class CheckInFileRPCHandler : BaseRPCHandler
	{
		/// <summary>
		/// Initialises a new instance of a class.
		/// </summary>
		/// <param name="engine">Dav engine.</param>
		/// <param name="context">Context.</param>
		/// <param name="content">POST content.</param>
		internal CheckInFileRPCHandler(DavEngineAsync engine, ContextAsync<IHierarchyItem> context, string content) : base(engine, context, content)
		{
		}

		/// <summary>
		/// Processes CheckInFile() method.
		/// </summary>
		/// <param name="context">Context.</param>
		/// <param name="hItem">The item.</param>
		public async override Task ProcessRequestAsync(ContextAsync<IHierarchyItem> context, IHierarchyItem hItem)
		{
			await base.ProcessRequestAsync(context, hItem);
			// Status and header are set before any body is written.
			await context.SetStatusAsync(DavStatus.OK);
			context.Response.AddHeader("Content-Type", "text/xml; charset=utf-8");

			string pageUrl = GetRequestedValueFromSoap("//s:pageUrl");
			string comment = GetRequestedValueFromSoap("//s:comment");

			// The decoded pageUrl, with '+' kept, is used directly as the item path.
			IHierarchyItem item = await context.GetHierarchyItemAsync(Decode(pageUrl));
			IVersionableItem verItem = item as IVersionableItem;
			// Only a checked-out item is checked in. Otherwise the comment is not stored and the
			// reply still reports success.
			if (verItem != null && verItem.IsCheckedOut)
			{
				await verItem.SetCommentAsync(comment);
				pageUrl = await verItem.CheckInAsync();
			}

			// Always true; an exception from the steps above propagates before the SOAP body is
			// started, so no partial body is written.
			bool result = true;
			await StartSoapResponseAsync();

			await xmlWriter.WriteStartElementAsync(null, "CheckInFileResponse", "http://schemas.microsoft.com/sharepoint/soap/");
			await xmlWriter.WriteElementStringAsync(null, "CheckInFileResult", null, result.ToString().ToLower());

			await EndSoapResponseAsync();
		}
	}
}
