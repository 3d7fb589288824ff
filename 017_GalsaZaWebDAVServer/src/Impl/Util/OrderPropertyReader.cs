/*
 * Converts every DAV:order element found anywhere under the given node into an OrderProperty for
 * paging. The property is the first child of the order's DAV:prop element.
 */
using GalsaZa.WebDAV.Server.Paging;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace GalsaZa.WebDAV.Server.Impl.Util
{
    internal static class OrderPropertyReader
    {
        public static IList<OrderProperty> ReadProps(XElement parentNode)
        {
            List<OrderProperty> paths = new List<OrderProperty>();

            IEnumerable<XElement> rqParser = parentNode.Descendants(XName.Get("order", "DAV:"));
            if (rqParser.Count() > 0)
            {
                foreach (XElement order in rqParser)
                {
                    var prop = order.Element(XName.Get("prop", "DAV:")).Elements().First();

                    // The direction comes from the first child that is not "prop". Only a local
                    // name equal to "ascending" gives true, so <descending/> gives false. For
                    // example, <order><prop><displayname/></prop><descending/></order> yields
                    // displayname with ascending false.
                    paths.Add(new OrderProperty(new PropertyName(prop.Name.LocalName, prop.Name.Namespace.NamespaceName),
                                                            order.Elements().FirstOrDefault(p => !p.Name.LocalName.Equals("prop", System.StringComparison.CurrentCultureIgnoreCase))
                                                                .Name.LocalName.Equals("ascending", System.StringComparison.CurrentCultureIgnoreCase)));
                }
            }

            return paths;
        }
    }
}
