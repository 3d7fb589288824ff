using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

namespace GalsaZa.WebDav.Server.SampleGenerator
{
    /// <summary>
    /// Utility class for merging configuration files.
    /// </summary>
    class ConfigMerger
    {
        /// Keeps track of the nodes copied from the source document.
        readonly List<XmlNode> alreadyMergedNodes = new List<XmlNode>();

        /// <summary>
        /// Helper method which produces the string that can be used with XMLDocument.SelectNodes to work on
        /// selected element as if it is in the root of the document.
        /// </summary>
        /// <param name="el">element to build the path for</param>
        /// <param name="keys">element attributes that has to be used to further refine the path</param>
        /// <returns>Path to element.</returns>
        string getPath(XmlElement el, string[] keys)
        {
            // Builds an absolute XPath such as "/configuration/appSettings/add[@key='x' ]" from
            // the element up to the root; the bracketed filter is placed after the element's own
            // name because ancestors are prepended afterwards.
            StringBuilder path = new StringBuilder();
            if (keys != null)
            {
                path.Append("[");
                foreach (string key in keys)
                {
                    // Attribute values are quoted with single quotes and not escaped, so a value
                    // holding an apostrophe yields a path that does not parse; the path is only
                    // used in log messages within this class.
                    path.AppendFormat("@{0}='{1}' ", key, el.GetAttribute(key));
                }
                path.Append("]");
            }

            while (el != null)
            {
                // Prepending the name at each step yields root-first order, for example
                // "/configuration/system.web/httpRuntime".
                path.Insert(0, "/" + el.LocalName);
                el = el.ParentNode as XmlElement;
            }
            return path.ToString();
        }

        /// <summary>
        /// Places the new element in <paramref name="parent" /> where necessary to maintain
        /// the element order in the destination document.
        /// </summary>
        /// <param name="parent">Element to insert.</param>
        /// <param name="name">Name of the element being compared.</param>
        /// <param name="sourceDoc">Source document where the original element is stored.</param>
        /// <param name="logMessage">Logger.</param>
        XmlElement getOrCreateElement(XmlElement parent, string name, XmlDocument sourceDoc, Action<string> logMessage)
        {
            // Returns the existing child of that name when there is one, so repeated merges reuse
            // a section instead of duplicating it.
            XmlElement result = (XmlElement)parent.SelectSingleNode(name);
            if (result == null)
            {
                result = parent.OwnerDocument.CreateElement(name);
                // configSections goes first in the configuration element; every other new section
                // is appended, and on an empty parent both branches give the same result.
                if (name != "configSections" || parent.ChildNodes.Count == 0)
                {
                    parent.AppendChild(result);
                }
                else
                {
                    parent.InsertBefore(result,parent.FirstChild);
                }
                logMessage("Created element " + getPath(result, null));
            }

            // configSections must be the very first element in this CONF. It may also be that it's in
            // the target document already if it's an empty web.config, but we must make sure we process
            // it again to get whitespace right.
            var sourceEl = (XmlElement)sourceDoc.SelectSingleNode("/" + getPath(result, null));
            // Comments and whitespace around the matching template element are carried over only
            // when the template has that element; otherwise only the bare element is added.
            if (sourceEl != null)
            {
                importAllComments(sourceEl, result);
            }

            return result;
        }

        /// <summary>
        /// Imports a comments above and below the element
        /// </summary>
        void importAllComments(XmlElement sourceEl, XmlElement destEl)
        {
            // Import the comments, whitespace and text that appear BEFORE the sourceEl element in the web.config template
            // file.
            var prevNode = sourceEl.PreviousSibling;
            // Each earlier sibling is inserted before the one added last, so walking backwards
            // still rebuilds the template's original order above destEl.
            XmlNode insertAfter = destEl;
            while (prevNode is XmlComment || prevNode is XmlWhitespace || prevNode is XmlSignificantWhitespace || prevNode is XmlText)
            {
                // alreadyMergedNodes holds template nodes, so a comment shared by two merged
                // elements is copied once, even across different import calls in a single
                // MergeConfig run.
                if (!alreadyMergedNodes.Contains(prevNode))
                {
                    var newNode = destEl.OwnerDocument.ImportNode(prevNode, true);
                    destEl.ParentNode.InsertBefore(newNode, insertAfter);
                    alreadyMergedNodes.Add(prevNode);
                    insertAfter = newNode;
                }
                prevNode = prevNode.PreviousSibling;
            }

            // Import the whitespace and text that appear AFTER the sourceEl element in the web.config template
            // file.
            var nextNode = sourceEl.NextSibling;
            // The after-walk skips comments, so a comment that follows an element is brought over
            // only as the leading comment of the next element.
            insertAfter = destEl;
            while (nextNode is XmlWhitespace || nextNode is XmlSignificantWhitespace || nextNode is XmlText)
            {
                if (!alreadyMergedNodes.Contains(nextNode))
                {
                    var newNode = destEl.OwnerDocument.ImportNode(nextNode, true);
                    destEl.ParentNode.InsertAfter(newNode, insertAfter);
                    alreadyMergedNodes.Add(nextNode);
                    insertAfter = newNode;
                }
                nextNode = nextNode.NextSibling;
            }
        }

        /// <summary>
        /// Chooses whether imported children go before the existing children or after them.
        /// </summary>
        private enum PlaceToInsert
        {
            Front, Back
        }

        /// <summary>
        /// Imports all children of a xpath query from source document into destination element.
        /// </summary>
        /// <param name="destParent">Element where to import the children of <paramref name="source"/>.</param>
        /// <param name="destElement">Name of the destination element.</param>
        /// <param name="source">Source document.</param>
        /// <param name="sourcePath">Path to the source element using XPath. Must not be null or empty string.</param>
        /// <param name="keys">Element's attribute group that can be used to uniquely identify it [optional] .</param>
        /// <param name="logMessage">Logger.</param>
        /// <param name="insertInto">Place to insert child objects into</param>
        void importChildren(XmlElement destParent, string destElement, XmlDocument source, string sourcePath,  string[] keys, Action<string> logMessage, PlaceToInsert insertInto)
        {
            // An empty match returns before the destination section is created, so a template
            // without the section leaves the destination unchanged.
            XmlNodeList sourceNodes = source.SelectNodes(sourcePath);
            if (sourceNodes.Count == 0)
                return;

            XmlElement parentEl = getOrCreateElement(destParent, destElement, source, logMessage);

            // The cast assumes sourcePath selects only elements; a path that matches text or
            // attributes throws InvalidCastException.
            foreach (XmlElement sourceEl in sourceNodes)
            {
                var newEl = (XmlElement)destParent.OwnerDocument.ImportNode(sourceEl, true);
                XmlElement existingEl = findExisting(parentEl, sourceEl, keys);
                if (existingEl != null && insertInto == PlaceToInsert.Front)
                {
                    // A rule that must come first is moved to the head rather than replaced in place.
                    parentEl.RemoveChild(existingEl);
                    existingEl = null;
                }
                // With Front, each node is put at the head in turn, so several Front imports end
                // up in reverse of their template order.
                if (existingEl != null)
                {
                    parentEl.ReplaceChild(newEl, existingEl);
                }
                else if (insertInto == PlaceToInsert.Front && parentEl.FirstChild != null)
                {
                    parentEl.InsertBefore(newEl, parentEl.FirstChild);
                }
                else
                {
                    parentEl.AppendChild(newEl);
                }
                // A child whose name and key attributes match an existing one replaces it;
                // other children are added.
                logMessage("Appended " + getPath(newEl, keys));

                importAllComments(sourceEl, newEl);
            }
        }

        /// <summary>
        /// Finds a child of <paramref name="parentEl"/> with the same name and key attribute values as <paramref name="sourceEl"/>.
        /// </summary>
        private XmlElement findExisting(XmlElement parentEl, XmlElement sourceEl, string[] keys)
        {
            if (keys == null || !keys.Any(k => sourceEl.HasAttribute(k)))
                return null;
            foreach (XmlNode child in parentEl.ChildNodes)
            {
                var childEl = child as XmlElement;
                if (childEl != null && childEl.LocalName == sourceEl.LocalName
                    && keys.All(k => childEl.GetAttribute(k) == sourceEl.GetAttribute(k)))
                    return childEl;
            }
            return null;
        }

        /// <summary>
        /// Imports attributes of an element selected from source and puts them to destParent element.
        /// </summary>
        /// <param name="destParent">Element where to import the children of <paramref name="destElement"/>.</param>
        /// <param name="destElement">Name of the destination element.</param>
        /// <param name="source">Source document.</param>
        /// <param name="sourcePath">Path, using XPath, to the element to import from.</param>
        /// <param name="logMessage">Logger.</param>
        void importAttributes(XmlElement destParent, string destElement, XmlDocument source, string sourcePath, Action<string> logMessage)
        {
            // The destination element is created even when the template gives no attributes;
            // existing attributes with the same name are overwritten.
            XmlElement parentEl = getOrCreateElement(destParent, destElement, source, logMessage);
            foreach (XmlAttribute attrib in source.SelectNodes(sourcePath))
            {
                parentEl.SetAttribute(attrib.Name, attrib.Value);
            }
        }

        /// <summary>
        /// Imports content of th the <paramref name="source" /> web.config into <paramref name="dest"/> web.config file.
        /// </summary>
        /// <param name="dest">Destination document.</param>
        /// <param name="source">Document to import settings from.</param>
        /// <param name="logMessage">Logger.</param>
        /// <returns>Merged configuration file.</returns>
        public string MergeConfig(string dest, string source, Action<string> logMessage)
        {
            logMessage("Merging web.config");

            XmlDocument sourceDoc = new XmlDocument();
            // Whitespace is kept in both documents so the imported comments and indentation line
            // up with the existing formatting.
            sourceDoc.PreserveWhitespace = true;
            sourceDoc.LoadXml(source);

            XmlDocument destDoc = new XmlDocument();
            destDoc.PreserveWhitespace = true;
            destDoc.LoadXml(dest);
            XmlElement config = destDoc.DocumentElement;

            // An input with no root element gets a fresh configuration root so the imports below
            // have somewhere to go.
            if (config == null)
            {
                config = destDoc.CreateElement("configuration");
                destDoc.AppendChild(config);
            }

            // Add required configSection and configSection handlers
            importChildren(config, "configSections", sourceDoc, "//configuration/configSections/*", new string[] { "name" }, logMessage, PlaceToInsert.Back);
            importChildren(config, "davLocations", sourceDoc, "//configuration/davLocations/*", new string[] { "path" }, logMessage, PlaceToInsert.Back);
            importChildren(config, "connectionStrings", sourceDoc, "//configuration/connectionStrings/*", new string[] { "name" }, logMessage, PlaceToInsert.Back);
            importChildren(config, "appSettings", sourceDoc, "//configuration/appSettings/*", new string[] { "key" }, logMessage, PlaceToInsert.Back);

            // Add handlers and modules required for processing requests
            var systemWebServer = getOrCreateElement(config, "system.webServer", sourceDoc, logMessage);
            importChildren(systemWebServer, "handlers", sourceDoc, 
                "//configuration/system.webServer/handlers/*",                                            
                new string[] { "verb", "path" },
                logMessage, PlaceToInsert.Back);
            importChildren(systemWebServer, "modules", sourceDoc,
                "//configuration/system.webServer/modules/*",
                new string[] {"name"},
                logMessage, PlaceToInsert.Back);
            importAttributes(systemWebServer, "validation",
                sourceDoc, "//configuration/system.webServer/validation/@*", logMessage);

            var systemWeb = getOrCreateElement(config, "system.web", sourceDoc, logMessage);
            importChildren(systemWeb, "httpHandlers", sourceDoc,
                "//configuration/system.web/httpHandlers/*",
                new string[] { "verb", "path" },
                logMessage, PlaceToInsert.Back);
            importChildren(systemWeb, "httpModules", sourceDoc,
                "//configuration/system.web/httpModules/*",
                new string[] { "name" },
                logMessage, PlaceToInsert.Back);
            importAttributes(systemWeb, "httpRuntime",
                sourceDoc, "//configuration/system.web/httpRuntime/@*",logMessage);

            // Checked before the imports below create authorization, so this reflects only what
            // the destination already had.
            bool authorizationAlreadyExisted = systemWeb.GetElementsByTagName("authorization").Count > 0;

            // These two guys need to be on top to prevent invalid configuration case (see below)
            importChildren(systemWeb, "authorization", sourceDoc,
                "//configuration/system.web/authorization/deny",
                new string[] { "users", "verbs" },
                logMessage, PlaceToInsert.Front);
            // Imported after the deny rules but also at the front, so the allow-with-verbs rules
            // end up ahead of the deny rules.
            importChildren(systemWeb, "authorization", sourceDoc,
                "//configuration/system.web/authorization/allow[@verbs]",
                new string[] { "users", "verbs"},
                logMessage, PlaceToInsert.Front);
            
            // This one allow has to be at the back becase ASP.NET doesn't accept 'allow verb' 
            // after 'allow all' (i.e. without verb specified). To fix this, we simply put the
            // 'allow all' at the back of the list, so that it always comes after the verbs.
            if (!authorizationAlreadyExisted)
            {
                importChildren(systemWeb, "authorization", sourceDoc,
                    "//configuration/system.web/authorization/allow[not(@verbs)]",
                    new string[] { "users", "verbs" },
                    logMessage, PlaceToInsert.Back);
            }

            // Because we're replacing configuration details anyway, just copy all the location elements over
            foreach (XmlElement locEl in sourceDoc.SelectNodes("//configuration/location"))
            {
                var newEl = (XmlElement)destDoc.ImportNode(locEl, true);
                config.AppendChild(newEl);
                importAllComments(locEl, newEl);
                logMessage("Appended " + getPath(newEl, new[] { "path" }));
            }

            // Handle the system.net section
            var sourceExtension = sourceDoc.SelectSingleNode("//configuration/system.net") as XmlElement;
            if (sourceExtension != null)
            {
                // The path starts with "//", so this searches the whole destination document, not
                // only the children of config.
                var destExtension = config.SelectSingleNode("//configuration/system.net") as XmlElement;
                // The destination XML doesn't have an extension element defined,
                // simply import the whole thing
                if (destExtension == null)
                {
                    XmlElement newExtension = (XmlElement)destDoc.ImportNode(sourceExtension, true);
                    config.AppendChild(newExtension);
                }
                // The destination XML has an extension element, merge them
                else
                {
                    // Each child element of the template's system.net is merged.
                    foreach (XmlElement newChildItem in sourceExtension.SelectNodes("*"))
                    {
                        XmlElement newItem = (XmlElement)destDoc.ImportNode(newChildItem, true);
                        destExtension.AppendChild(newItem);
                    }
                }
            }

            return destDoc.OuterXml;
        }
    }
}
