using System;
using System.Threading.Tasks;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server.DeltaV;
using GalsaZa.WebDAV.Server.Impl;
using GalsaZa.WebDAV.Server.Impl.Util;

namespace GalsaZa.WebDAV.Server.Impl.RPCHandlers
{
	/// <summary>
	/// Handles request for Sharepoint RPC server methods.
	/// </summary>
	internal class CheckOutFileRPCHandler : BaseRPCHandler
	{
		/// <summary>
		/// Initialises a new instance of a class.
		/// </summary>
		/// <param name="engine">Dav engine.</param>
		/// <param name="context">Context.</param>
		/// <param name="content">POST content.</param>
		internal CheckOutFileRPCHandler(DavEngineAsync engine, ContextAsync<IHierarchyItem> context, string content) : base(engine, context, content)
		{
		}

		/// <summary>
		/// Processes CheckOutFile() method.
		/// </summary>
		/// <param name="context">Context.</param>
		/// <param name="hItem">The item.</param>
		public async override Task ProcessRequestAsync(ContextAsync<IHierarchyItem> context, IHierarchyItem hItem)
		{
			await base.ProcessRequestAsync(context, hItem);
			await context.SetStatusAsync(DavStatus.OK);
			context.Response.AddHeader("Content-Type", "text/xml; charset=utf-8");

			string pageUrl = GetRequestedValueFromSoap("//s:pageUrl");


			IHierarchyItem item = await context.GetHierarchyItemAsync(Decode(pageUrl));
			IVersionableItem verItem = item as IVersionableItem;
			if (verItem != null)
			{
				IHistory verHistory = verItem.VersionHistory;
				// The history is read before the item is put under version control, so a newly
				// versioned item counts as versioned here and the next condition checks it out.
				bool versioned = verHistory != null || engine.AutoPutUnderVersionControl;
				if (verHistory == null && engine.AutoPutUnderVersionControl)
					await verItem.PutUnderVersionControlAsync(true);				

                // An item that is not under version control or is already checked out is left as is.
                if (versioned && !verItem.IsCheckedOut)
				{
					await verItem.CheckOutAsync(false);
				}
			}

			// Always true; an exception from the steps above propagates before any body is
			// written.
			bool result = true;
			await StartSoapResponseAsync();

			await xmlWriter.WriteStartElementAsync(null, "CheckOutFileResponse", "http://schemas.microsoft.com/sharepoint/soap/");
			await xmlWriter.WriteElementStringAsync(null, "CheckOutFileResult", null, result.ToString().ToLower());

			await EndSoapResponseAsync();
		}
	}
}
