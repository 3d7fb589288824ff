using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

namespace GalsaZa.WebDav.VSCode.SampleGenerator
{
    /// <summary>
    /// Merges two web.config files.
    /// </summary>
    internal class ConfigMerger
    {
        enum PlaceToInsert
        {
            Front,
            Back
        }

        // List of already merged nodes. mthis prevents duplication.
        readonly List<XmlNode> alreadyMergedNodes = new List<XmlNode>();
        
        /// <summary>
        /// Generates odes path, for example /configuration/davLocations/location[@path='WebDAV/']
        /// </summary>
        private string getPath(XmlElement el, string[] keys)
        {
            StringBuilder sb = new StringBuilder();

            if (keys!=null)
            {
                sb.Append("[");
                foreach (string key in keys)
                {
                    // Builds a predicate such as [@verb='*' @path='x' ] for log text only; it is
                    // never used as a query.
                    sb.AppendFormat("@{0}='{1}' ", key, el.GetAttribute(key));
                }
                sb.Append("]");
            }

            while (el != null)
            {
                sb.Insert(0, "/" + el.LocalName);
                el = el.ParentNode as XmlElement;
            }

            return sb.ToString();
        }

        /// <summary>
        /// Get child element of the specified parent by its name. Create new if non existing.
        /// </summary>
        /// <param name="parent">Parent to search within.</param>
        /// <param name="name">Child element name.</param>
        /// <param name="sourceDoc">Source document.</param>
        /// <param name="logMessage">Delegate for logging messages.</param>
        /// <returns>Child element.</returns>
        /// <remarks>
        /// It's possible to have several child elements with the same name.
        /// Should only be used for elements that must be unique within the collection, for example <configSections/>
        /// </remarks>
        private XmlElement getOrCreateElement(XmlElement parent, string name, XmlDocument sourceDoc, Action<string> logMessage)
        {
            XmlElement child = (XmlElement)parent.SelectSingleNode(name);

            if (child == null)
            {
                child = parent.OwnerDocument.CreateElement(name);
                // configSections must be the first child of configuration, so it goes before
                // existing content.
                if (name == "configSections" && parent.ChildNodes.Count != 0)
                {
                    // Configuration sessions should be placed before any other elements.
                    parent.InsertBefore(child, parent.FirstChild);
                }
                else
                {
                    parent.AppendChild(child);
                }
                logMessage("Created element " + getPath(child, null));
            }

            // Import comments if they are present in source document.
            XmlElement sourceEl = (XmlElement)sourceDoc.SelectSingleNode("/" + getPath(child, null));
            if (sourceEl != null)
            {
                importAllComments(sourceEl, child);
            }
            
            return child;
        }

        /// <summary>
        /// Import all comments and white space that the source element has.
        /// </summary>
        /// <param name="sourceEl">Source element.</param>
        /// <param name="destEl">Destination element.</param>
        /// <remarks>
        /// Only content that is outside the scope of the element should be imported, not its children.
        /// Since the comments and  whitespace may be from the same source and destination and this may result in lost comments 
        /// we should keep list of the already imported nodes.
        /// </remarks>
        private void importAllComments(XmlElement sourceEl, XmlElement destEl)
        {
            XmlNode sourceSibling = sourceEl.PreviousSibling;
            XmlNode destSibling = destEl;
            // Walks backward over comments and text before the source element, inserting each copy
            // in front of the last one inserted so the original order is kept.
            while (sourceSibling is XmlComment ||
                   sourceSibling is XmlWhitespace ||
                   sourceSibling is XmlSignificantWhitespace ||
                   sourceSibling is XmlText)
            {
                if (!this.alreadyMergedNodes.Contains(sourceSibling))
                {
                    XmlNode newNode = destEl.OwnerDocument.ImportNode(sourceSibling, true);
                    destEl.ParentNode.InsertBefore(newNode, destSibling);
                    this.alreadyMergedNodes.Add(sourceSibling);
                    destSibling = newNode;
                }
                sourceSibling = sourceSibling.PreviousSibling;
            }

            sourceSibling = sourceEl.NextSibling;
            destSibling = destEl;
            // Only whitespace and text follow the element; comments after it are left for the next
            // element's backward walk.
            while (sourceSibling is XmlWhitespace ||
                   sourceSibling is XmlSignificantWhitespace ||
                   sourceSibling is XmlText)
            {
                if (!this.alreadyMergedNodes.Contains(sourceSibling))
                {                    
                    XmlNode newNode = destEl.OwnerDocument.ImportNode(sourceSibling, true);
                    destEl.ParentNode.InsertAfter(newNode, destSibling);
                    this.alreadyMergedNodes.Add(sourceSibling);
                    destSibling = newNode;
                }
                sourceSibling = sourceSibling.NextSibling;
            }
        }

        /// <summary>
        /// Merges elements.
        /// </summary>
        /// <param name="destParent">Destination parent, for example configuration/system.web/</param>
        /// <param name="destElement">Destination element, for example httpModules</param>
        /// <param name="source">Source document from hich to select elements.</param>
        /// <param name="sourcePath">Path to source elements.</param>
        /// <param name="keys">Keys to use when searching for an element.</param>
        /// <param name="logMessage">Delegate to log messages.</param>
        /// <param name="insertInto">Where to place in to into the document.</param>
        private void importChildren(XmlElement destParent, string destElement, XmlDocument source, string sourcePath, string[] keys, Action<string> logMessage, PlaceToInsert insertInto)
        {
            XmlNodeList nodes = source.SelectNodes(sourcePath);
            // When the source has no such children, no empty container is created in the output.
            if (nodes.Count == 0)
            {
                return;
            }
            XmlElement dest = getOrCreateElement(destParent, destElement, source, logMessage); 
            
            // Importing nodes.
            foreach (XmlElement el in nodes)
            {
                XmlElement newel = (XmlElement)destParent.OwnerDocument.ImportNode(el, true);
                // A child whose name and key attributes match an existing one replaces it; a rule
                // that must come first is moved to the head instead.
                XmlElement existing = findExisting(dest, el, keys);
                if (existing != null && insertInto == PlaceToInsert.Front)
                {
                    dest.RemoveChild(existing);
                    existing = null;
                }
                // With Front, each node goes before the current first child, so the source order
                // of the batch is reversed.
                if (existing != null)
                {
                    dest.ReplaceChild(newel, existing);
                }
                else if (insertInto == PlaceToInsert.Front && dest.FirstChild != null)
                {
                    dest.InsertBefore(newel, dest.FirstChild);
                }
                else
                {
                    dest.AppendChild(newel);
                }
                logMessage("Appended " + getPath(newel, keys));

                // We'd like to export comments as well.
                importAllComments(el, newel);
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
        /// Copy attributes of the element.
        /// </summary>
        /// <param name="destParent">Destination parent, for example configuration/system.web/</param>
        /// <param name="destElement">Destination element, for example httpModules</param>
        /// <param name="source">Source document from hich to select elements.</param>
        /// <param name="sourcePath">Path to source elements.</param>
        /// <param name="logMessage">Delegate to log messages.</param>
        private void importAttributes(XmlElement destParent, string destElement, XmlDocument source, string sourcePath, Action<string> logMessage)
        {
            XmlElement dest = getOrCreateElement(destParent, destElement, source, logMessage); 
            
            foreach (XmlAttribute attr in source.SelectNodes(sourcePath))
            {
                dest.SetAttribute(attr.Name, attr.Value);
            }
        }

        /// <summary>
        /// Merge web.config files.
        /// </summary>
        /// <param name="dest">Generated template.</param>
        /// <param name="source">Existing website.</param>
        /// <param name="logMessage">Delegate to log messages.</param>
        public string MergeConfig(string dest, string source, Action<string> logMessage)
        {
            logMessage("Merging web.config");

            XmlDocument doc = new XmlDocument();
            doc.PreserveWhitespace = true;
            doc.LoadXml(source);

            XmlDocument genDoc =new XmlDocument();
            genDoc.PreserveWhitespace = true;
            genDoc.LoadXml(dest);
            XmlElement genConfig = genDoc.DocumentElement;

            // Could be missing in web.config 
            if (genConfig == null)
            {
                genConfig = genDoc.CreateElement("configuration");
                genDoc.AppendChild(genConfig);
            }

            // Source entries are appended without checking the generated file for the same key, so
            // matching entries appear twice.
            importChildren(genConfig, "configSections", doc, "//configuration/configSections/*", new string[] { "name" }, logMessage, PlaceToInsert.Back);
            importChildren(genConfig, "davLocations", doc, "//configuration/davLocations/*", new string[] { "path" }, logMessage, PlaceToInsert.Back);
            importChildren(genConfig, "connectionStrings", doc, "//configuration/connectionStrings/*", new string[] { "name" }, logMessage, PlaceToInsert.Back);
            importChildren(genConfig, "appSettings", doc, "//configuration/appSettings/*", new string[] { "key" }, logMessage, PlaceToInsert.Back);
            
            XmlElement wsDest = getOrCreateElement(genConfig, "system.webServer", doc, logMessage);
            importChildren(wsDest, "handlers", doc, "//configuration/system.webServer/handlers/*", new string[] { "verb", "path" }, logMessage, PlaceToInsert.Back);
            importChildren(wsDest, "modules", doc, "//configuration/system.webServer/modules/*", new string[] { "name" }, logMessage, PlaceToInsert.Back);
            importAttributes(wsDest, "validation", doc, "//configuration/system.webServer/validation/@*", logMessage);

            XmlElement sysweb = getOrCreateElement(genConfig, "system.web", doc, logMessage);
            importChildren(sysweb, "httpHandlers", doc, "//configuration/system.web/httpHandlers/*", new string[] { "verb", "path" }, logMessage, PlaceToInsert.Back);
            importChildren(sysweb, "httpModules", doc, "//configuration/system.web/httpModules/*", new string[] { "name" }, logMessage, PlaceToInsert.Back);
            importAttributes(sysweb, "httpRuntime", doc, "//configuration/system.web/httpRuntime/@*", logMessage);

            // Aauthoization rools should be placed in opposide order
            bool existing = sysweb.GetElementsByTagName("authorization").Count > 0;

            // First deny rules
            importChildren(sysweb, "authorization", doc, "//configuration/system.web/authorization/deny", new string[] { "users", "verbs" }, logMessage, PlaceToInsert.Front);

            // Then allow WebDAV
            importChildren(sysweb, "authorization", doc, "//configuration/system.web/authorization/allow[@verbs]", new string[] { "users", "verbs" }, logMessage, PlaceToInsert.Front);

            // If authorization did not exist we push remaining allow rules to the bottom
            if (!existing)
            {
                // When the generated file had its own rules, plain allow rules from the site are
                // dropped so they cannot come before its deny rules.
                importChildren(sysweb, "authorization", doc, "//configuration/system.web/authorization/allow[not(@verbs)]", new string[] { "users", "verbs" }, logMessage, PlaceToInsert.Back);
            }

            // Finally we add locations
            foreach (XmlElement loc in doc.SelectNodes("//configuration/location"))
            {
                XmlElement importedLocation =(XmlElement) genDoc.ImportNode(loc, true);
                genConfig.AppendChild(importedLocation);
                importAllComments(loc, importedLocation);                
                logMessage("Appended " + getPath(importedLocation, new string[] { "path" }));
            }

            // Merging system net element with the document as a whole
            XmlNode srcNetEl = doc.SelectSingleNode("//configuration/system.net");

            if (srcNetEl != null)
            {
                // The "//" query searches the whole generated document, not only genConfig.
                XmlElement destNetEl = genConfig.SelectSingleNode("//configuration/system.net") as XmlElement;

                if (destNetEl == null)
                {
                    XmlElement impNetEl = (XmlElement)genDoc.ImportNode(srcNetEl, true);
                    genConfig.AppendChild(impNetEl);
                }
                else // Merging element itself
                {
                    // Each child element of the site's system.net is merged into an existing one.
                    foreach (XmlElement srcChild in srcNetEl.SelectNodes("*"))
                    {
                        XmlElement impNetEl = (XmlElement)genDoc.ImportNode(srcChild, true);
                        destNetEl.AppendChild(impNetEl);
                    }
                }
            }

            return genDoc.OuterXml;
        }

    }
}
