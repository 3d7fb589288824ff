using System.Xml;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System;

namespace GalsaZa.WebDav.Server.SampleGenerator8_1_5257
{
    /// <summary>
    /// Merges two web.config configuration files.
    /// </summary>
    class ConfigMerger
    {
        /// <summary>
        /// Source nodes whose surrounding comments or whitespace were already copied, so a node
        /// reached again from another element is not duplicated.
        /// </summary>
        private readonly List<XmlNode> alreadyMergedNodes = new List<XmlNode>();

        /// <summary>
        /// Gets XPath for XML element.
        /// </summary>
        /// <param name="el">XML <see cref="XmlElement"/>.</param>
        /// <param name="keys">List of attribute that define this node.</param>
        /// <returns>XPath for <see cref="XmlElement"/>.</returns>
        private string getPath(XmlElement el, string[] keys)
        {
            // Builds a readable path for log messages, e.g.
            // /configuration/appSettings/add[@key='x' ] for key "key".
            var sb = new StringBuilder();
            if (keys != null)
            {
                sb.Append("[");
                foreach (var k in keys)
                    sb.AppendFormat("@{0}='{1}' ", k, el.GetAttribute(k));
                sb.Append("]");
            }

            // Walks up to the document root, prepending each element name; stops at the
            // XmlDocument node, which is not an XmlElement.
            while (el != null)
            {
                sb.Insert(0, "/" + el.LocalName);
                el = el.ParentNode as XmlElement;
            }
            return sb.ToString();
        }
        
        /// <summary>
        /// Gets element in document. If element is not found create is and append it to document. 
        /// </summary>
        /// <param name="parent">Element to look into or append element to.</param>
        /// <param name="name">Name of element. </param>
        private XmlElement getOrCreateElement(XmlElement parent, string name, XmlDocument sourceDoc, Action<string> logMessage)
        {
            var el = parent.SelectSingleNode(name) as XmlElement;
            if (el == null)
            {
                el = parent.OwnerDocument.CreateElement(name);
                // A new configSections is put first, since the .NET configuration system expects
                // it as the first child of configuration.
                if (name == "configSections" && parent.ChildNodes.Count > 0)
                    parent.InsertBefore(el, parent.FirstChild);
                else
                    parent.AppendChild(el);
                logMessage("Created element " + getPath(el, null));
            }
            // getPath yields a path with one leading slash, so this prefix makes it start with
            // "//", a descendant search in the source.
            var tmp = sourceDoc.SelectSingleNode("/" + getPath(el, null)) as XmlElement;
            if (tmp != null)
                importAllComments(tmp, el);
            return el;
        }
       
        /// <summary>
        /// Sync comments and whitespaces between source and destination nodes.
        /// </summary>
        /// <param name="source">Source <see cref="XmlElement"/>.</param>
        /// <param name="destParent">Destination <see cref="XmlElement"/>.</param>
        private void importAllComments(XmlElement source, XmlElement destParent)
        {
            // Copies the comments and whitespace that precede the source element so they land
            // above the destination element in the same order.
            XmlNode node = source.PreviousSibling;
            var prevNode = destParent as XmlNode;
            while (node is XmlComment || node is XmlWhitespace || node is XmlSignificantWhitespace || node is XmlText)
            {
                if (!alreadyMergedNodes.Contains(node))
                {
                    var newNode = destParent.OwnerDocument.ImportNode(node, true);
                    // Each earlier sibling is inserted before the previously inserted one, so
                    // walking backwards keeps the original order.
                    destParent.ParentNode.InsertBefore(newNode, prevNode);
                    alreadyMergedNodes.Add(node);
                    prevNode = newNode;
                }
                node = node.PreviousSibling;
            }
            node = source.NextSibling;
            prevNode = destParent;
            // Only whitespace and text are copied after the element; trailing comments belong to
            // the next element and are picked up with it.
            while (node is XmlWhitespace || node is XmlSignificantWhitespace || node is XmlText)
            {
                if (!alreadyMergedNodes.Contains(node))
                {
                    var newNode = destParent.OwnerDocument.ImportNode(node, true);
                    destParent.ParentNode.InsertAfter(newNode, prevNode);
                    alreadyMergedNodes.Add(node);
                    prevNode = newNode;
                }
                node = node.NextSibling;
            }
        }

        private enum PlaceToInsert
        {
            Front, Back
        }

        /// <summary>
        /// Imports all children of node in source doc to node similar to destParent. 
        /// If destParent does not have element with name destElement then such element will be created.
        /// </summary>
        /// <param name="destParent">Parent element in destination document.</param>
        /// <param name="destElement">Destination element where to import into it's children.</param>
        /// <param name="source">Source document to import doom.</param>
        /// <param name="sourcePath">XPath location to source document.</param>
        /// <param name="keys">Attribute names that define nodes.</param>
        /// <param name="logMessage">Logging method.</param>
        /// <param name="insertInto">Defines where to insert new element: Front or Back of destination element.</param>
        private void importChildren(XmlElement destParent, string destElement, XmlDocument source, string sourcePath, string[] keys, Action<string> logMessage, PlaceToInsert insertInto)
        {
            // When the source has no matching nodes, the destination section is neither created
            // nor touched.
            var nodeList = source.SelectNodes(sourcePath);
            if (nodeList.Count == 0)
                return;

            var dest = getOrCreateElement(destParent, destElement, source, logMessage);
            foreach (XmlElement el in nodeList)
            {
                var newEl = (XmlElement)destParent.OwnerDocument.ImportNode(el, true);
                // A node whose name and key attributes match an existing one replaces it; a rule
                // that must come first is moved to the head instead.
                var existing = findExisting(dest, el, keys);
                if (existing != null && insertInto == PlaceToInsert.Front)
                {
                    dest.RemoveChild(existing);
                    existing = null;
                }
                // Front insertion puts each node before the current first child, so several front
                // nodes end up in reverse source order.
                if (existing != null)
                    dest.ReplaceChild(newEl, existing);
                else if (insertInto == PlaceToInsert.Front && dest.FirstChild != null)
                    dest.InsertBefore(newEl, dest.FirstChild);
                else
                    dest.AppendChild(newEl);
                logMessage("Appended " + getPath(newEl, keys));
                importAllComments(el, newEl);
            }
        }

        /// <summary>
        /// Finds a child of <paramref name="dest"/> with the same name and key attribute values as <paramref name="el"/>.
        /// </summary>
        private XmlElement findExisting(XmlElement dest, XmlElement el, string[] keys)
        {
            if (keys == null || !keys.Any(k => el.HasAttribute(k)))
                return null;
            foreach (XmlNode child in dest.ChildNodes)
            {
                var childEl = child as XmlElement;
                if (childEl != null && childEl.LocalName == el.LocalName
                    && keys.All(k => childEl.GetAttribute(k) == el.GetAttribute(k)))
                    return childEl;
            }
            return null;
        }

        /// <summary>
        /// Imports attributes from source doc to destination real node for kind of singletone cases.
        /// </summary>
        /// <param name="destParent">Parent element in destination document.</param>
        /// <param name="destElement">Destination element to insert atttributes into.</param>
        /// <param name="source">Source document</param>
        /// <param name="sourcePath">Xml path for source attributes.</param>
        /// <param name="logMessage">Logging method.</param>
        private void importAttributes(XmlElement destParent, string destElement, XmlDocument source, string sourcePath, Action<string> logMessage)
        {
            // The element is created even when the source has no matching attributes; existing
            // attributes with the same name are overwritten.
            var dest = getOrCreateElement(destParent, destElement, source, logMessage);
            foreach (XmlAttribute attr in source.SelectNodes(sourcePath))
            {
                dest.SetAttribute(attr.Name, attr.Value);
            }
        }

        /// <summary>
        /// Merges GalsaZa.config configuration into project's web.config configuration.
        /// </summary>
        /// <param name="dest">Content of project's web.config.</param>
        /// <param name="source">Content of GalsaZa.config.</param>
        /// <param name="logMessage">Logging method.</param>
        public string MergeConfig(string dest, string source, Action<string> logMessage)
        {
            logMessage("Merging web.config");
            // Load source config
            var docSource = new XmlDocument();
            // Whitespace is kept in both documents so copied comments and indentation keep their
            // layout.
            docSource.PreserveWhitespace = true;
            docSource.LoadXml(source);
            // Load destination config
            var docDest = new XmlDocument();
            docDest.PreserveWhitespace = true;
            docDest.LoadXml(dest);
            var root = docDest.DocumentElement;
            // An empty configuration root is created when the destination document has no root
            // element.
            if (root == null)
            {
                root = docDest.CreateElement("configuration");
                docDest.AppendChild(root);
            }
            // Combine configs

            // configSections
            importChildren(root, "configSections", docSource, "//configuration/configSections/*", new [] { "name" }, logMessage, PlaceToInsert.Back);

            // davLocations
            importChildren(root, "davLocations", docSource, "//configuration/davLocations/*", new [] { "path" }, logMessage, PlaceToInsert.Back);

            // connectionStrings
            importChildren(root, "connectionStrings", docSource, "//configuration/connectionStrings/*", new [] { "name" }, logMessage, PlaceToInsert.Back);

            // appsettings
            importChildren(root, "appSettings", docSource, "//configuration/appSettings/*", new [] { "key" }, logMessage, PlaceToInsert.Back);

            // system.webServer section
            // handlers
            var webServer = getOrCreateElement(root, "system.webServer", docSource, logMessage);
            // The verb and path attributes are used only to label log messages, not to match
            // existing entries.
            importChildren(webServer, "handlers", docSource, "//configuration/system.webServer/handlers/*", new [] { "verb", "path" }, logMessage, PlaceToInsert.Back);

            // modules
            importChildren(webServer, "modules", docSource, "//configuration/system.webServer/modules/*", new [] { "name" }, logMessage, PlaceToInsert.Back);

            // validation
            importAttributes(webServer, "validation", docSource, "//configuration/system.webServer/validation/@*", logMessage);

            // system.web section
            // httpHandlers
            var web = getOrCreateElement(root, "system.web", docSource, logMessage);
            importChildren(web, "httpHandlers", docSource, "//configuration/system.web/httpHandlers/*", new [] { "verb", "path" }, logMessage, PlaceToInsert.Back);

            // httpModules
            importChildren(web, "httpModules", docSource, "//configuration/system.web/httpModules/*", new [] { "name" }, logMessage, PlaceToInsert.Back);

            // httpRuntime
            importAttributes(web, "httpRuntime", docSource, "//configuration/system.web/httpRuntime/@*", logMessage);

            // Must be read before the imports below, which create the authorization element if it
            // is missing.
            bool alreadyExistedAuth = web.GetElementsByTagName("authorization").Count > 0;

            // authorization
            importChildren(web, "authorization", docSource, "//configuration/system.web/authorization/deny", new [] { "users", "verbs" }, logMessage, PlaceToInsert.Front); // Place deny always in front
            // Runs after the deny import, so front-inserted allow rules end up ahead of the deny
            // rules.
            importChildren(web, "authorization", docSource, "//configuration/system.web/authorization/allow[@verbs]", new [] { "users", "verbs" }, logMessage, PlaceToInsert.Front); // Place allow of verbs always in front
            // apply "allow all" only if there were no "authorization" section in web.config
            if (!alreadyExistedAuth)
                importChildren(web, "authorization", docSource, "//configuration/system.web/authorization/allow[not(@verbs)]", new [] { "users", "verbs" }, logMessage, PlaceToInsert.Back); // Place allow without verbs always in back

            // location sections
            foreach (var location in docSource.SelectNodes("//configuration/location"))
            {
                // Location elements are always appended, even when a location with the same path
                // already exists.
                var node = (XmlElement)docDest.ImportNode((XmlNode)location, true);
                root.AppendChild(node);
                importAllComments((XmlElement)location, node);
                logMessage("Appended " + getPath(node, new [] { "path" }));
            }

            // system.net
            // we're just appending into existing system.net section, so no need to process it
            var systemNet = docSource.SelectSingleNode("//configuration/system.net");
            if (systemNet != null)
            {
                // The expression starts with "//", so it searches the whole destination document,
                // not only under root.
                var destSystemNet = root.SelectSingleNode("//configuration/system.net");
                if (destSystemNet == null)
                {
                    var node = (XmlElement)docDest.ImportNode(systemNet, true);
                    root.AppendChild(node);
                }
                else
                {
                    // Each element child of the source system.net is appended; whitespace and
                    // other non-element children are skipped.
                    foreach (XmlElement childEl in systemNet.SelectNodes("*"))
                    {
                        var node = (XmlElement)docDest.ImportNode(childEl, true);
                        destSystemNet.AppendChild(node);
                    }
                }
            }

            return docDest.OuterXml;
        }
    }
}
