/*
 * Reads property names from the children of the first DAV:prop or DAV:include element found
 * anywhere under the given node, searching in document order. Elements with the same tag further
 * on are ignored. The result is an empty list when no such element exists.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace GalsaZa.WebDAV.Server.Impl.Util
{
    internal static class PropertyReader
    {
        private const string nsDav = "DAV:";

        public static IList<PropertyName> ReadProps(XElement parentNode)
        {
            return ReadProps(parentNode, "prop");
        }

        public static IList<PropertyName> ReadIncludeProps(XElement parentNode)
        {
            return ReadProps(parentNode, "include");
        }

        private static IList<PropertyName> ReadProps(XElement parentNode, string propTag)
        {
            List<PropertyName> paths = new List<PropertyName>();

            IEnumerable<XElement> rqParser = parentNode.Descendants(XName.Get(propTag, nsDav));
            if (rqParser.Count() > 0)
            {
                foreach (XElement claim in rqParser.First().Elements())
                {
                    // Each child element becomes one PropertyName from its local name and
                    // namespace. Its content is not read.
                    paths.Add(new PropertyName(claim.Name.LocalName, claim.Name.NamespaceName));
                }
            }

            return paths;
        }
    }
}
