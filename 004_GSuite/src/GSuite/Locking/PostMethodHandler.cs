using System.Linq;
using System.Threading.Tasks;
using GalsaZa.GSuite.Server;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server;
using Newtonsoft.Json;

namespace GSuite.Locking
{
    /// <summary>
    /// Takes in Google Drive change notifications POSTed to the notifications URL: writes the newer
    /// Drive content back into the WebDAV file and watches the file again under its new revision.
    /// </summary>
    internal class PostMethodHandler : DriveHandlerBase
    {
        public PostMethodHandler(string serviceAccountEmail, string privateKey, string notificationUrlPath)
            : base(serviceAccountEmail, privateKey, notificationUrlPath)
        {
        }

        /// <summary>
        /// The engine passes POST requests by their URL, not by item.
        /// </summary>
        public override bool AppliesTo(IHierarchyItemBase item)
        {
            return true;
        }

        public override async Task ProcessRequestAsync(ContextAsync<IHierarchyItemBase> context, IHierarchyItemBase item)
        {
            string channelId, resourceId, resourceState, channelToken;
            context.Request.Headers.TryGetValue("X-Goog-Channel-ID", out channelId);
            context.Request.Headers.TryGetValue("X-Goog-Resource-ID", out resourceId);
            context.Request.Headers.TryGetValue("X-Goog-Resource-State", out resourceState);
            context.Request.Headers.TryGetValue("X-Goog-Channel-Token", out channelToken);

            // Drive sends "sync" once when a channel is created; "update" tells of a change.
            if (resourceState == "update" && !string.IsNullOrEmpty(channelToken))
            {
                GNotificationToken token = JsonConvert.DeserializeObject<GNotificationToken>(channelToken);
                IHierarchyItemBase file = await context.GetHierarchyItemAsync(token.Url);
                string driveFileId = file is IContent ? await FindItemIdAsync(context, file) : null;
                if (!string.IsNullOrEmpty(driveFileId))
                {
                    string revisionId = (await DriveService.Revisions.List(driveFileId).ExecuteAsync()).Revisions.LastOrDefault()?.Id;
                    if (revisionId != token.RevisionID && await DownloadExportAsync((IContent)file, driveFileId))
                    {
                        // The new content gives the file a new ETag and so a new channel; the old one is stopped.
                        if (await SubscribeToChangesAsync(context, file, driveFileId, revisionId))
                        {
                            await StopChannelAsync(channelId, resourceId);
                        }
                    }
                }
            }

            await ResponseStatusExtensions.SetStatusAsync(ContextConverter.ConvertToDavContext(context), DavStatus.OK);
        }
    }
}
