using System.Linq;
using System.Threading.Tasks;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server.Impl.Util;

namespace GalsaZa.WebDAV.Server.Impl.MethodHandlers
{
    /// <summary>
    /// OPTIONS method handler. Tells the client the features (DAV header) and methods (Allow header)
    /// the item supports, as the registered options and method handlers give them.
    /// </summary>
    [MethodHandler("OPTIONS")]
    internal class OptionsDavHandler : BaseDavHandler
    {
        public override bool AppliesTo(IHierarchyItem item)
        {
            return true;
        }

        public override async Task ProcessRequestAsync(ContextAsync<IHierarchyItem> context, IHierarchyItem item)
        {
            DavEngineAsync engine = (DavEngineAsync)context.Engine;

            context.Response.AddHeader("DAV", string.Join(", ", engine.GetOptionsForItem(item).ToArray()));
            context.Response.AddHeader("Allow", string.Join(", ", engine.GetMethodsThatApplyTo(item).ToArray()));
            // Microsoft clients use WebDAV rather than FrontPage extensions when they see this header.
            context.Response.AddHeader("MS-Author-Via", "DAV");

            await context.SetStatusAsync(DavStatus.OK);
        }
    }
}
