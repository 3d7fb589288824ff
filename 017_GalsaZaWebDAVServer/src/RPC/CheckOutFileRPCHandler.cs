/*
 * Handles the SharePoint CheckOutFile SOAP call. It reads pageUrl from the request body and
 * resolves that item, puts the item under version control first when the engine auto-versions, and
 * checks it out. The outcome is written as a true or false CheckOutFileResult.
 */
using GalsaZa.WebDAV.Server.Response;

namespace GalsaZa.WebDAV.Server.RPC
{
	// http://en.wikipedia.org/wiki/SharePoint_RPC_Protocol#RPC_protocol
	// http://msdn.microsoft.com/en-us/library/dd145085(PROT.10).aspx
	internal class CheckOutFileRPCHandler : BaseRPCHandler
	{
		internal CheckOutFileRPCHandler(Engine engine, string content)
			: base(engine, content)
		{

		}

		public override void ProcessRequest(Request request, IResponse response, IHierarchyItem hItem)
		{
			base.ProcessRequest(request, response, hItem);
			// Status 200 is set before any work, so a failed checkout shows only as "false" in the
			// body.
			SetStatus(200, "OK");
			AddHeader("Content-Type", "text/xml; charset=utf-8");

			string pageUrl = GetRequestedValueFromSoap("//s:pageUrl");

			IHierarchyItem item = engine.GetHierarchyItem(Decode(pageUrl));

			DeltaV.IVersionableItem version = item as DeltaV.IVersionableItem;
			WebDAVResponse result = new OkResponse();
			// An item that is not versionable, or one already checked out, leaves result as OK and
			// is reported as "true".
			if (version != null)
			{
			    DeltaV.IHistory vHistory = version.VersionHistory;
                // vHistory is read before PutUnderVersionControl, so a newly versioned item counts
                // as versioned here and the checkout below still runs.
                bool versioned = vHistory != null || engine.AutoPutUnderVersionControl;
                if (vHistory == null && engine.AutoPutUnderVersionControl)
				{
				    version.PutUnderVersionControl(true);
				}

			    if (versioned && !version.CheckedOut)
				{
				    version.AutoCheckIn = false;
				    result = version.CheckOut();
				}
			}

            bool isSuccess = result.IsSuccess;

			StartSoapResponse();
            xmlWriter.WriteStartElement("CheckOutFileResponse", "http://schemas.microsoft.com/sharepoint/soap/");
            // ToLower turns "True" and "False" into "true" and "false".
            xmlWriter.WriteElementString("CheckOutFileResult", isSuccess.ToString().ToLower());
            EndSoapResponse();
		}
	}
}
