/*
 * Converts vCard-style components to and from hCard HTML. Writing builds an html/head/body
 * skeleton, and each component becomes a div with class "vcard" in the body. Each property becomes
 * a div whose class is the lowercased property name, with its parameters and values in child
 * spans. Reading loads the HTML and finds every div whose class includes "vcard". It collects that
 * card's property elements, flattening nested ones and splitting multi-class elements, and then
 * turns each element into a raw property of a fresh version 3.0 VCARD component. The whole result
 * list is built before it is returned.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Net;
using System.Text;
using System.Xml.Linq;
using HtmlAgilityPack;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CalendarValues;

namespace GalsaZa.Collab
{
    /// <summary>
    /// Serializes and deserializes hCards.
    /// </summary>
    public class hFormatter : Formatter
    {
        /// <summary>
        /// Creates instance of  hCard or hCalendar serializer and deserializer. 
        /// </summary>
        public hFormatter()
        {
        }

        /// <summary>
        /// Passes the resolver to the base formatter, which supplies componentFactory used when
        /// reading cards.
        /// </summary>
        internal hFormatter(ComponentResolver componentResolver)
            : base(componentResolver)
        {
        }

        /// <summary>
        /// The false argument turns off the byte order mark, so saved HTML and the strings read
        /// back from it do not start with BOM bytes.
        /// </summary>
        internal static readonly Encoding Utf8WithoutBom = new UTF8Encoding(false);

        /// <summary>
        /// Class tokens are matched against this list case-insensitively while reading. Only
        /// elements with a class in the list are kept as properties; all others are dropped.
        /// </summary>
        private static readonly string[] vCardSkipProperties = new string[] {
            "FN", "N", "NICKNAME", "PHOTO", "BDAY", "ADR", "LABEL", "MAILER", "TEL", "EMAIL", "SORT-STRING", "TZ",
            "GEO", "TITLE", "ROLE", "LOGO", "AGENT", "ORG", "MEMBER", "RELATED", "CATEGORIES", "NOTE", "PRODID", "REV",
            "SOUND", "UID", "CLASS", "URL", "KEY"
        };

        /// <summary>
        /// Class tokens whose elements are read as structured values built from classed children,
        /// rather than as plain text.
        /// </summary>
        private static readonly string[] classCompositeProperties = new string[] { "n", "adr", "org", "geo" };

        /// <summary>
        /// Serializes a hCard or hCalendar to stream.
        /// </summary>
        /// <param name="serializationStream">Stream to serialize hCard to.</param>
        /// <param name="davComponentsList">hCard list.</param>
        public override void Serialize(Stream serializationStream, IEnumerable<IComponent> davComponentsList)
        {
            // The document gets one html root holding head, a bare line break and body. Each
            // component below is appended as its own vcard div inside body.
            var hDocument = new HtmlDocument();

            HtmlNode root = HtmlNode.CreateNode("<html>\r\n</html>");
            root.AppendChild(HtmlNode.CreateNode("<head>\r\n</head>"));
            root.AppendChild(HtmlNode.CreateNode("\r\n"));
            root.AppendChild(HtmlNode.CreateNode("<body>\r\n</body>"));

            hDocument.DocumentNode.AppendChild(root);

            foreach (var component in davComponentsList)
            {
                // Each component adds one div.vcard to the shared body, so the cards appear in the
                // order they are enumerated.
                Serialize(hDocument, component);
            }

            // The whole document is written in one pass to the caller's stream, which is left
            // open.
            hDocument.Save(serializationStream, Utf8WithoutBom);
        }

        /// <summary>
        /// Serializes a hCard or hCalendar to string.
        /// </summary>
        /// <returns>hCard serialized to string.</returns>
        public override string Serialize(IComponent davComponent)
        {
            string result = string.Empty;

            using (MemoryStream hContent = new MemoryStream())
            {
                // The stream overload builds and saves a one-card document into the memory buffer.
                this.Serialize(hContent, davComponent);
                // Rewinding is needed because the save left the position at the end, where
                // ReadToEnd would return an empty string.
                hContent.Seek(0, SeekOrigin.Begin);

                // StreamReader defaults to UTF-8, which matches the BOM-less encoding the document
                // was saved with.
                using (StreamReader reader = new StreamReader(hContent))
                {
                    result = reader.ReadToEnd();
                }

                return result;
            }
        }

        /// <summary>
        /// Serializes a hCard to string.
        /// </summary>
        /// <param name="davComponentList">hCard list.</param>
        /// <returns>hCard serialized to string.</returns>
        public override string Serialize(IEnumerable<IComponent> davComponentList)
        {
            string result = string.Empty;

            using (MemoryStream hContent = new MemoryStream())
            {
                // Same pattern as the single-card overload, but every component of the list goes
                // into one document with several vcard divs.
                this.Serialize(hContent, davComponentList);
                hContent.Seek(0, SeekOrigin.Begin);

                using (StreamReader reader = new StreamReader(hContent))
                {
                    result = reader.ReadToEnd();
                }

                return result;
            }
        }

        /// <summary>
        /// Serializes a hCard to stream.
        /// </summary>
        /// <param name="serializationStream">Stream to serialize hCard to.</param>
        /// <param name="davComponent">hCard.</param>
        public override void Serialize(Stream serializationStream, IComponent davComponent)
        {
            // Builds the same skeleton as the list overload, so one card and a one-item list
            // produce the same HTML.
            var hDocument = new HtmlDocument();

            HtmlNode root = HtmlNode.CreateNode("<html>\r\n</html>");
            root.AppendChild(HtmlNode.CreateNode("<head>\r\n</head>"));
            root.AppendChild(HtmlNode.CreateNode("\r\n"));
            root.AppendChild(HtmlNode.CreateNode("<body>\r\n</body>"));

            hDocument.DocumentNode.AppendChild(root);

            Serialize(hDocument, davComponent);

            hDocument.Save(serializationStream, Utf8WithoutBom);
        }

        /// <summary>
        /// Writes one component as a div.vcard under html/body; the document must already hold that
        /// skeleton, or the body lookup finds nothing.
        /// </summary>
        private void Serialize(HtmlDocument hPage, IComponent component)
        {
            IRawProperty verRawProperty = component.Properties["VERSION"].FirstOrDefault();

            var body = hPage.DocumentNode.SelectSingleNode("html/body");

            HtmlNode ditNode = GetHNode("div", "vcard");

            foreach (KeyValuePair<string, IList<IRawProperty>> property in component.Properties)
            {
                // VERSION is not written to the HTML, and reading adds VERSION 3.0 again.
                if (property.Key.Equals("VERSION", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                // Property may be present multiple times.
                foreach (var item in property.Value)
                {
                    // Tab count 1 indents parameter and value spans one level deeper than the
                    // property div.
                    var propertyNode = CreatePropertyNode(property.Key, item, 1);

                    // A line break plus tab is inserted before each property so the output is
                    // indented text.
                    ditNode.AppendChild(HtmlNode.CreateNode("\r\n\t"));
                    ditNode.AppendChild(propertyNode);
                }
            }

            body.AppendChild(ditNode);
        }

        /// <summary>
        /// Serializes a hCard property to string.
        /// </summary>
        /// <param name="name">Property name.</param>
        /// <param name="property">Property to serialize.</param>
        /// <returns>Serialized property.</returns>
        public override string SerializeProperty(string name, IProperty property)
        {
            // Uses tab count 0, so the fragment is not indented; WriteTo returns the outer HTML of
            // the property div.
            return CreatePropertyNode(name, property.RawProperty).WriteTo();
        }

        /// <summary>
        /// Builds one property div. Every parameter value comes first as a span.type, then the
        /// value spans, whose shape depends on the property name. Names are compared
        /// case-sensitively in upper case, so for example "geo" falls into the plain-value branch.
        /// </summary>
        internal HtmlNode CreatePropertyNode(string name, IRawProperty item, int tabCount = 0)
        {
            var tab = new string('\t', tabCount);
            var itemNode = GetHNode("div", name.ToLower());

            if (item.Parameters.Count > 0)
            {
                foreach (Parameter parameter in item.Parameters)
                {
                    foreach (var paramValue in parameter.Values)
                    {
                        var typeNode = GetHNode("span", "type");
                        // Only the value is written, not the parameter name. When read back, every
                        // span.type is gathered under a single TYPE parameter.
                        typeNode.InnerHtml = WebUtility.HtmlEncode((item as EscapedProperty).EscapeParameter(parameter.Name, paramValue));

                        itemNode.AppendChild(HtmlNode.CreateNode("\r\n\t" + tab));
                        itemNode.AppendChild(typeNode);
                    }
                }
            }


            // GEO text is split on the comma, or on the semicolon of vCard 3.0. The first part goes
            // to GeoParts[0] and the second to GeoParts[1]. For "37.38,-122.08" this gives two
            // spans holding 37.38 and -122.08.
            if (name == "GEO")
            {
                var valueNode = GetHNode("span", GeoParts[0]);
                valueNode.InnerHtml = WebUtility.HtmlEncode((item as EscapedProperty).EscapeValue(item.TextValue.Split(',', ';').First()));

                var commaNode = GetHNode("span", GeoParts[1]);
                commaNode.InnerHtml = WebUtility.HtmlEncode((item as EscapedProperty).EscapeValue(item.TextValue.Split(',', ';')[1]));

                itemNode.AppendChild(HtmlNode.CreateNode("\r\n\t" + tab));
                itemNode.AppendChild(valueNode);
                itemNode.AppendChild(HtmlNode.CreateNode("\r\n\t" + tab));
                itemNode.AppendChild(commaNode);
            }
            else if (name == "ORG")
            {
                // The first structured component is the organisation name and uses OrgParts[0].
                // Each later component becomes a further span with OrgParts[1]. For example
                // "A;B;C" gives one OrgParts[0] span and two OrgParts[1] spans.
                var valueNode = GetHNode("span", OrgParts[0]);
                valueNode.InnerHtml = WebUtility.HtmlEncode((item as EscapedProperty).EscapeValue(item.StructuredValue[0]));

                itemNode.AppendChild(HtmlNode.CreateNode("\r\n\t" + tab));
                itemNode.AppendChild(valueNode);

                for (int i = 1; i < item.StructuredValue.Count(); i++)
                {
                    var orgUnitNode = GetHNode("span", OrgParts[1]);
                    orgUnitNode.InnerHtml = WebUtility.HtmlEncode((item as EscapedProperty).EscapeValue(item.StructuredValue[i]));

                    itemNode.AppendChild(HtmlNode.CreateNode("\r\n\t" + tab));
                    itemNode.AppendChild(orgUnitNode);
                }
            }
            else if ((name == "ADR" || name == "N"))
            {
                // N and ADR components are mapped by position to NameParts or AddressParts
                // classes.
                SerializeStructuredValue(itemNode, name, item);
            }
            else
            {
                // Any other property becomes a single span.value holding the escaped, HTML-encoded
                // text value.
                var valueNode = GetHNode("span", "value");
                valueNode.InnerHtml = WebUtility.HtmlEncode((item as EscapedProperty).EscapeValue(item.TextValue));

                itemNode.AppendChild(HtmlNode.CreateNode("\r\n\t" + tab));
                itemNode.AppendChild(valueNode);
            }

            return itemNode;
        }

        /// <summary>
        /// Component i takes class NameParts[i] or AddressParts[i]. A component that holds commas
        /// is split, and each piece gets its own span with that same class. For example a
        /// family-name component "X,Y" gives two spans with the same class. Indentation is fixed at
        /// two tabs whatever tab count the caller used.
        /// </summary>
        private void SerializeStructuredValue(HtmlNode itemNode, string name, IRawProperty item)
        {
            for (int i = 0; i < item.StructuredValue.Count(); i++)
            {
                foreach (var value in item.StructuredValue[i].Split(','))
                {
                    var part = name == "N" ? NameParts[i] : AddressParts[i];
                    var nameNode = GetHNode("span", part);
                    nameNode.InnerHtml = WebUtility.HtmlEncode((item as EscapedProperty).EscapeValue(value));

                    itemNode.AppendChild(HtmlNode.CreateNode("\r\n\t\t"));
                    itemNode.AppendChild(nameNode);
                }
            }
        }

        /// <summary>
        /// Creates an empty element of the given tag with its class attribute set; the node is not
        /// yet attached to any document tree.
        /// </summary>
        private HtmlNode GetHNode(string name, string className)
        {
            var node = HtmlNode.CreateNode($"<{name}></{name}>");
            node.SetAttributeValue("class", className);
            return node;
        }

        /// <summary>
        /// Same as the two-argument version, plus one extra attribute set on the new element.
        /// </summary>
        private HtmlNode GetHNode(string name, string className, string attribute, string value)
        {
            var newNode = GetHNode(name, className);
            newNode.SetAttributeValue(attribute, value);
            return newNode;
        }

        /// <summary>
        /// Rebuilds a url, email or photo element as a div with the given class. The href attribute
        /// takes the value of the source element's named attribute (href or src), or its inner text
        /// when that attribute is absent. Only children marked class "type" are carried over, so
        /// their parameters survive the conversion.
        /// </summary>
        private HtmlNode ConvertToNode(HtmlNode node, string className, string attribute)
        {
            var href = (node.Attributes[attribute] != null) ? node.Attributes[attribute].Value : node.InnerText;
            var newNode = GetHNode("div", className, "href", href);
            var children = node.ChildNodes.Where(IsTypeNode).ToList();

            foreach (var child in children)
            {
                newNode.AppendChild(child);
            }

            return newNode;
        }

        /// <summary>
        /// Deserializes an hCard from string.
        /// </summary>
        /// <param name="hContent">String that contains hCard to deserialize.</param>
        /// <returns>Collection of hCards.</returns>
        public override IEnumerable<IComponent> Deserialize(string hContent)
        {
            if (hContent == null)
            {
                throw new ArgumentNullException("xContent");
            }

            // The string is encoded as BOM-less UTF-8 for the stream reader. Disposing the buffer
            // afterwards does no harm because the stream overload returns a list it has already
            // built in full.
            using (MemoryStream ms = new MemoryStream(Utf8WithoutBom.GetBytes(hContent)))
            {
                return Deserialize(ms);
            }
        }

        /// <summary>
        /// Deserializes hCards from stream.
        /// </summary>
        /// <param name="serializationStream">Stream that contains hCard information.</param>
        /// <returns>Collection of hCards.</returns>
        public override IEnumerable<IComponent> Deserialize(Stream serializationStream)
        {
            if (serializationStream == null)
            {
                throw new ArgumentNullException("serializationStream");
            }

            // Every card read here is created as VCARD version 3.0, whatever the HTML holds.
            var componentName = "VCARD";
            var componentVersion = "3.0";
            var compnentlist = new List<IComponent>();
            // The common component is resolved once, and each card is then resolved with it as the
            // template argument.
            var commonComponent = componentFactory.ResolveComponent(componentName, componentVersion, new DefaultComponent(""));
            IComponent component = new DefaultComponent("");
            var hDocument = new HtmlDocument();

            var fileStream = new StreamReader(serializationStream);

            // There may be more than 1 hCard in a hContent.
            hDocument.Load(fileStream);

            // hCard
            var hCards = hDocument.DocumentNode.Descendants().Where(IsVCard).ToList();

            foreach (var hCard in hCards)
            {
                // A new component per card keeps properties of one card out of the next.
                component = componentFactory.ResolveComponent(componentName, componentVersion, commonComponent);

                // Make sure version is defined.
                IRawProperty rawProperty = component.CreateRawProperty();
                // VERSION is added before any other property, so it comes first in each component.
                rawProperty.TextValue = componentVersion;
                component.AddProperty("VERSION", rawProperty);


                var hProperties = Deserialize(hCard);

                foreach (var hProperty in hProperties)
                {
                    string key = string.Empty;
                    IRawProperty newRawProperty = component.CreateRawProperty();

                    // The helper fills both the key (the element's class value) and the raw
                    // property. The key is upper-cased below, so class "fn" becomes property FN.
                    Deserialize(ref key, ref newRawProperty, hProperty);

                    // Add property to compoenent.
                    component.AddProperty(key.ToUpper(), newRawProperty);
                }

                // Cards with no recognised properties are still added, holding only VERSION.
                compnentlist.Add(component);
            }

            return compnentlist;
        }

        /// <summary>
        /// Collects the property elements of one node. It handles the node's own classed children
        /// first, then recurses into every child node. The nested results are placed ahead of this
        /// level's, so deeper property elements come first in the list.
        /// </summary>
        private List<HtmlNode> Deserialize(HtmlNode hCard)
        {
            var hProperties = hCard.ChildNodes.Where(a => a.ParentNode == hCard && a.Attributes["class"] != null).ToList();
            var validHPropeties = new List<HtmlNode>();
            var cleanedList = new List<HtmlNode>();

            foreach (var hProperty in hProperties)
            {
                // Class tokens are split on single spaces only, so "url  fn" with two spaces
                // yields an empty token that matches no property.
                var attributes = hProperty.Attributes["class"].Value.Split(' ').ToList();

                // With more than one class token, the element is turned into one separate node per
                // recognised token. For example a link with class "url fn" yields a url node
                // carrying its href and an fn node carrying its inner HTML.
                if (attributes.Count() > 1)
                {
                    foreach (var attr in attributes)
                    {
                        if (IsValidVCardAttribute(vCardSkipProperties, attr))
                        {
                            // This switch compares tokens case-sensitively, so only lowercase url,
                            // email and photo get the link conversion.
                            switch (attr)
                            {
                                case "url":
                                    {
                                        var urlAttribute = "href";
                                        validHPropeties.Add(ConvertToNode(hProperty, attr, urlAttribute));
                                        break;
                                    }
                                case "email":
                                    {
                                        var emailAttribute = "href";
                                        validHPropeties.Add(ConvertToNode(hProperty, attr, emailAttribute));
                                        break;
                                    }
                                case "photo":
                                    {
                                        var photoAttribute = "src";
                                        validHPropeties.Add(ConvertToNode(hProperty, attr, photoAttribute));
                                        break;
                                    }
                                default:
                                    {
                                        // Other properties get a fresh div with the single token
                                        // as class. It copies every attribute except class, href
                                        // and src, so a link target is not read back as the value.
                                        var newNode = HtmlNode.CreateNode(string.Format("<div></div>"));
                                        newNode.SetAttributeValue("class", attr);
                                        var attributeList = hProperty.Attributes.Select(a => a).Where(a => a.Name != "class" && a.Name != "href" && a.Name != "src").ToList();

                                        foreach (var attribute in attributeList)
                                        {
                                            newNode.SetAttributeValue(attribute.Name, attribute.Value);
                                        }

                                        newNode.AppendChildren(hProperty.ChildNodes);
                                        // Setting InnerHtml replaces the children appended on the
                                        // line above, so the copied markup is the node's content.
                                        newNode.InnerHtml = hProperty.InnerHtml;
                                        validHPropeties.Add(newNode);
                                        break;
                                    }
                            }
                        }
                    }
                }
                else
                {
                    // A single-token element is kept as it is if the token is in the accepted
                    // list.
                    if (IsValidVCardAttribute(vCardSkipProperties, attributes.First()))
                    {
                        validHPropeties.Add(hProperty);
                    }
                }
            }


            if (hCard.HasChildNodes)
            {
                // Text and other child nodes without children return empty lists, so the recursion
                // ends at the leaves.
                for (int i = 0; i < hCard.ChildNodes.Count(); i++)
                {
                    cleanedList.AddRange(Deserialize(hCard.ChildNodes[i]));
                }
            }

            cleanedList.AddRange(validHPropeties);

            return cleanedList;
        }

        /// <summary>
        /// Linear case-insensitive search of the given list, using invariant culture. It returns
        /// false for an empty list.
        /// </summary>
        private bool IsValidVCardAttribute(string[] validVCardProperties, string param)
        {
            foreach (var validParam in validVCardProperties)
            {
                if (param.Equals(validParam, StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        private void Deserialize(ref string key, ref IRawProperty rawProperty, HtmlNode hProperty)
        {
            var gVersion = "3.0";
            var rawValue = string.Empty;
            var parameterList = new ParameterList();

            // The key is the entire class value, so a kept element is expected to carry only one
            // token, as produced by the splitting step above.
            key = hProperty.Attributes["class"].Value;

            // Composite handling applies only when the class includes n, adr, org or geo and at
            // least one child has a class attribute. Otherwise the property is read as plain text.
            if (IsCompositeProperty(hProperty))
            {
                var isGeo = false;
                var isOrg = false;

                var parts = new string[] { "" };
                var structuredValue = new string[] { "" };

                var childNodes = hProperty.ChildNodes.Where(a => a.ParentNode == hProperty && a.Attributes["class"] != null).ToList();

                // The switch matches the whole key exactly. It sets the part names and the array
                // size for each kind: the part count for n, adr and geo, and the child count for
                // org.
                switch (key)
                {
                    case "n":
                        parts = NameParts;
                        structuredValue = new string[parts.Count()];
                        break;

                    case "adr":
                        parts = AddressParts;
                        structuredValue = new string[parts.Count()];
                        break;

                    case "org":
                        parts = OrgParts;
                        structuredValue = new string[childNodes.Count()];
                        isOrg = true;
                        break;

                    case "geo":
                        parts = GeoParts;
                        structuredValue = new string[parts.Count()];
                        isGeo = true;
                        break;
                }

                for (int i = 0; i < childNodes.Count(); i++)
                {
                    var childNode = childNodes[i];
                    var childNodeAttributes = GetHPropertyInfo(childNode);
                    var childNodeKeyName = childNode.Attributes["class"].Value;
                    // A child's value comes first from its title, src, href or alt attribute, then
                    // from its value-class children, and finally from its decoded inner text.
                    var value = childNodeAttributes.Any() ? childNodeAttributes.First() : WebUtility.HtmlDecode(childNode.InnerText);

                    if (isOrg)
                    {
                        // Organisation children are stored by position, so the i-th classed child
                        // fills slot i. The semicolon branch runs only if that slot already holds
                        // text.
                        structuredValue[i] += !String.IsNullOrEmpty(structuredValue[i]) ? ";" + UnescapePropertyValue(gVersion, value) : UnescapePropertyValue(gVersion, value);
                    }
                    else
                    {
                        // For n, adr and geo, the child's class name chooses the slot through the
                        // part names, with comma as the join separator for repeated parts.
                        GetStructuredValueForComponent(parts, childNodeKeyName, value, gVersion, ",", ref structuredValue);
                    }
                }

                if (isGeo)
                {
                    // GEO is stored as a list value, matching the split of latitude and longitude
                    // on the writing side; the other composites use a structured value.
                    rawProperty.ListValue = structuredValue;
                }
                else
                {
                    rawProperty.StructuredValue = structuredValue;
                }
            }
            else
            {
                var hInfo = GetHPropertyInfo(hProperty);

                if (hInfo.Any())
                {
                    // Several attribute or value-class results are joined with commas after each
                    // is unescaped. For example two span.value children "a" and "b" give "a,b".
                    rawValue = UnescapePropertyValue(gVersion, hInfo.First());

                    if (hInfo.Count() > 1)
                    {
                        for (int i = 1; i < hInfo.Count(); i++)
                        {
                            rawValue += "," + UnescapePropertyValue(gVersion, hInfo[i]);
                        }

                    }
                }
                else
                    rawValue = UnescapePropertyValue(gVersion, WebUtility.HtmlDecode(hProperty.InnerText));

                rawProperty.RawValue = rawValue;
            }

            // Parameters are read the same way for composite and plain properties.
            GetHCardParameterInfo(ref parameterList, hProperty);

            if (parameterList.Any())
            {
                // The raw property's parameters are replaced only when at least one TYPE value was
                // found.
                rawProperty.Parameters = parameterList;
            }
        }

        /// <summary>
        /// Empties the list, then gathers every direct child whose class includes "type" into one
        /// TYPE parameter. Each child's decoded, unescaped text becomes one value, in document
        /// order.
        /// </summary>
        private void GetHCardParameterInfo(ref ParameterList parameterList, HtmlNode hProperty)
        {
            var gVersion = "3.0";
            var newParameter = new GalsaZa.Collab.Parameter();
            parameterList.Clear();

            IList<string> types = new List<string>();
            var typeNode = hProperty.ChildNodes.Where(a => a.ParentNode == hProperty && a.Attributes["class"] != null && IsAttributeContains(a, "class", "type")).ToList();

            if (typeNode.Any())
            {
                newParameter.Name = "TYPE";

                foreach (var child in typeNode)
                {
                    types.Add(UnescapeParameterValue(gVersion, newParameter.Name, WebUtility.HtmlDecode(child.InnerText)));
                }

                newParameter.Values = types;
                parameterList.Add(newParameter);
            }
        }

        /// <summary>
        /// True when the class includes any composite token and some child node has a class
        /// attribute. Text children have no class attribute, so text alone does not count.
        /// </summary>
        private bool IsCompositeProperty(HtmlNode hProperty)
        {
            foreach (var parentProperty in classCompositeProperties)
            {
                if (IsAttributeContains(hProperty, "class", parentProperty) && hProperty.ChildNodes.Where(a => a.Attributes["class"] != null).Count() > 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns every title, src, href or alt attribute value in attribute order. Only when
        /// there are none does it fall back to the decoded text of direct children with class
        /// "value". The list is empty if neither is present.
        /// </summary>
        private List<string> GetHPropertyInfo(HtmlNode childNode)
        {
            var resultValue = new List<string>();

            resultValue.AddRange(childNode.Attributes.Where(a => a.Name == "title" || a.Name == "src" || a.Name == "href" || a.Name == "alt").Select(a => a.Value).ToList());

            if (!resultValue.Any())
            {
                resultValue.AddRange(childNode.ChildNodes.Where(a => a.ParentNode == childNode && a.Attributes["class"] != null && IsAttributeContains(a, "class", "value")).Select(a => WebUtility.HtmlDecode(a.InnerText)).ToList());
            }

            return resultValue;
        }

        /// <summary>
        /// Exact, case-sensitive token match within the space-separated attribute. The attribute
        /// must exist, which is why callers test the class attribute for null first.
        /// </summary>
        private bool IsAttributeContains(HtmlNode htmlNode, string attribute, string value)
        {
            var vatributeValues = htmlNode.Attributes[attribute].Value.Split(' ');
            if (vatributeValues.Contains(value))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only div elements count as cards, so another element with class vcard is ignored.
        /// </summary>
        private bool IsVCard(HtmlNode x) => x.Name == "div" && x.Attributes["class"] != null && IsAttributeContains(x, "class", "vcard");

        /// <summary>
        /// Marks parameter children; the null check comes before the token test that requires the
        /// attribute.
        /// </summary>
        private bool IsTypeNode(HtmlNode x) => x.Attributes["class"] != null && IsAttributeContains(x, "class", "type");

    }
}
