/*
 * Runs a SEARCH request against an item that implements ISearch. It reads the requested properties
 * from select, a content condition from the first contains under where, and a name condition from
 * a like/literal pair. It also reads an optional offset and nresults from limit. A single search
 * string is passed to SearchAsync, with option flags recording which conditions were present, and
 * the resulting page is written as a multistatus with the chosen properties. Requests with no
 * select/prop, with a like on anything other than displayname, or with neither condition fail with
 * NOT_IMPLEMENTED.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;

using GalsaZa.Server;
using GalsaZa.WebDAV.Server;
using GalsaZa.WebDAV.Server.Impl.Util;
using GalsaZa.WebDAV.Server.Search;
using GalsaZa.WebDAV.Server.Paging;
using System.Collections;

namespace GalsaZa.WebDAV.Server.Impl.MethodHandlers
{
    /// <summary>
    /// SEARCH method handler. Called when client wants to list files matching specified request.
    /// </summary>
    [MethodHandler("SEARCH")]
    internal class SearchDavHandler : BaseDavHandler
    {
        /// <summary>
        /// Handler applies to items that support search.
        /// </summary>
        public override bool AppliesTo(IHierarchyItem item)
        {
            return item is ISearch;
        }

        /// <summary>
        /// Performs search.
        /// </summary>
        public override async Task ProcessRequestAsync(ContextAsync<IHierarchyItem> context, IHierarchyItem item)
        {
            RequireExists(item);


            // Offset and nResults stay null when limit or its children are absent, and are passed
            // on as null to SearchAsync.
            long? offset = null;
            long? nResults = null;

            // Remains null unless both offset and nresults were supplied, so the total count is
            // written only for fully paged requests.
            long? totalItems = null;

            // Request in format described here:
            // http://tools.ietf.org/html/rfc5323#section-5
            //-------------------------------------------
            // <?xml version="1.0" ?> 
            // <a:searchrequest xmlns:a="DAV:" xmlns:b="http://ns.example.com/boxschema/"  > 
            //   <a:basicsearch>
            //     <a:select>
            //       <a:prop><a:displayname/></a:prop>
            //     </a:select>
            //       <a:from>
            //         <a:scope><a:href>http://www.example.com/container/</a:href><a:depth>infinity</a:depth></a:scope>
            //       </a:from>
            //     <a:where>
            //      <a:gt>
            //       <a:prop><b:quota-used-bytes/></a:prop>
            //       <a:literal>1000</a:literal>
            //      </a:gt>
            //     </a:where>
            //     <a:limit>
            //      <a:nresults>50</a:nresults>
            //     </a:limit>
            //     </a:basicsearch>
            // </a:searchrequest>
            //-------------------------------------------

            ISearch itemSearch = RequireItemOfType<ISearch>(item);

            XDocument searchRequest = await context.Request.GetXmlContentAsync(context.Engine.Logger);
            // Reading props
            XElement propNode = searchRequest.Descendants(XName.Get("select", nsDav)).Descendants(XName.Get("prop", nsDav)).FirstOrDefault();
            if (propNode == null)
                throw new DavException("<![CDATA[Can not parse properies to find.]]>", DavStatus.NOT_IMPLEMENTED);
            // An allprop inside select/prop makes the engine's full property list replace any
            // individually listed properties.
            XElement allpropNode = searchRequest.Descendants(XName.Get("select", nsDav)).Descendants(XName.Get("prop", nsDav)).Descendants(XName.Get("allprop", nsDav)).FirstOrDefault();
            // Reading the condition

            // Support this structure:
            //   <a:where>
            //      <a:contains>snow</a:contains>
            //   </a:where>
            // ...and this structure:
            //   <d:where>
            //     <d:or>
            //       <d:like>
            //         <d:prop><d:displayname/></d:prop>
            //         <d:literal>note*</d:literal>
            //       </d:like>
            //       <d:contains>note*</d:contains>
            //     </d:or>
            //   </d:where>
            IEnumerable<PropertyName> props = allpropNode == null ? PropertyReader.ReadProps(searchRequest.Descendants(XName.Get("select", nsDav)).FirstOrDefault()) : ((DavEngineAsync)context.Engine).GetAllProp();

            string contentCondition = null;
            string fileNameCondition = null;

            XElement containsNode = searchRequest.Descendants(XName.Get("where", nsDav)).Descendants(XName.Get("contains", nsDav)).FirstOrDefault();
            // GetText yields null for a missing contains, one with child elements, or empty text;
            // each of these counts as no content condition. For example, contains with text snow
            // gives "snow".
            contentCondition = GetText(containsNode);

            XElement propsLikeNode = searchRequest.Descendants(XName.Get("where", nsDav)).Descendants(XName.Get("like", nsDav)).FirstOrDefault();
            if (propsLikeNode != null)
            {
                // This takes the first literal found under any like element in where, in document
                // order, not only under propsLikeNode.
                XElement literalNode = searchRequest.Descendants(XName.Get("where", nsDav)).Descendants(XName.Get("like", nsDav)).Descendants(XName.Get("literal", nsDav)).FirstOrDefault();
                fileNameCondition = GetText(literalNode);

                IList<PropertyName> likeProps = PropertyReader.ReadProps(propsLikeNode);
                // Only the first property read from the like element is checked, and only its Name
                // is compared with displayname.
                if (likeProps.Count == 0 || !likeProps.First().Name.Equals("displayname"))
                    throw new DavException("<![CDATA[Only search by <displayname> supported within <like> element.]]>", DavStatus.NOT_IMPLEMENTED);
            }

            XElement limitProps = searchRequest.Descendants(XName.Get("limit", nsDav)).FirstOrDefault();

            if (limitProps != null)
            {
                XElement offsetNode = limitProps.Descendants(XName.Get("offset", nsDav)).FirstOrDefault();
                // long.Parse throws on text that is not an integer, such as "ten"; that exception
                // is not turned into a DavException here.
                if (offsetNode != null)
                    offset = long.Parse(offsetNode.Value);

                XElement nResultsNode = limitProps.Descendants(XName.Get("nresults", nsDav)).FirstOrDefault();
                if (nResultsNode != null)
                    nResults = long.Parse(nResultsNode.Value);
            }

            // At least one non-empty condition is required; otherwise the request fails with the
            // example request shown below.
            if (fileNameCondition != null || contentCondition != null)
            {
                SearchOptions searchOptions = new SearchOptions
                {
                    SearchContent = contentCondition != null,
                    SearchName = fileNameCondition != null
                };

                // When both conditions exist, the name literal wins as the search string. For
                // example, like "note*" plus contains "snow" searches "note*" with SearchName and
                // SearchContent both true.
                PageResults pageResult = await itemSearch.SearchAsync(fileNameCondition ?? contentCondition, searchOptions, props.ToList(), offset, nResults);
                IEnumerable<IHierarchyItem> items = pageResult.Page;
                // With only one of offset or nresults given, totalItems stays null even though the
                // page is still limited.
                if (offset.HasValue && nResults.HasValue)
                {
                    totalItems = pageResult.TotalItems;
                }

                await PropertyWriter.WritePropMultistatusResponseAsync(items, totalItems, props.ToList(), context.Engine, context);                
            }
            else
                throw new DavException(@"<![CDATA[Your request xml contains errors or unsupported elements. Here is simple example of request:
<d:searchrequest xmlns:d=""DAV:"">
  <d:basicsearch>
    <d:select>
      <d:prop><d:allprop/></d:prop>
    </d:select>
    <d:where>
      <d:or>
        <d:like>
          <d:prop><d:displayname/></d:prop>
          <d:literal>note*</d:literal>
        </d:like>
        <d:contains>note*</d:contains>
      </d:or>
    </d:where>
  </d:basicsearch>
</d:searchrequest>
]]>", DavStatus.NOT_IMPLEMENTED);            
        }

        /// <summary>
        /// Returns string value or NULL.
        /// </summary>
        private static string GetText(XElement xmlNode)
        {
            string value = null;
            // An element with children, such as contains holding a nested element, gives null
            // rather than its concatenated text.
            if (xmlNode != null && !xmlNode.HasElements)
                value = xmlNode.Value;
            // Empty text is mapped to null, so callers only need to test for null.
            if (String.IsNullOrEmpty(value))
                return null;

            return value;
        }
    }
}
