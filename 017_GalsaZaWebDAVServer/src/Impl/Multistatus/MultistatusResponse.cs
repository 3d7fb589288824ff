using System;
using System.Collections.Generic;
using System.Linq;

namespace GalsaZa.WebDAV.Server.Impl.Multistatus
{
    /// <summary>
    /// Represents a set of responses to a WebDAV method.
    /// </summary>
    class MultistatusResponse
    {
        private readonly List<ResponseBase> responses = new List<ResponseBase>();

        private string responseDescription;


        /// <summary>
        /// Adds a response.
        /// </summary>
        /// <param name="responses">Responses to be added.</param>
        public void AddResponses(params ResponseBase[] responses)
        {
            // Responses are appended without merging, so duplicates are not grouped here, unlike
            // in AddResponse.
            this.responses.AddRange(responses);
        }


        /// <summary>
        /// Add a response to a WebDAV method.
        /// </summary>
        /// <param name="path">Absolute item path.</param>
        /// <param name="status">The status code of the response.</param>
        public void AddResponse(string path, DavStatus status)
        {
            // The overload adds no href and no description, so it merges only with responses that
            // also have a null description.
            AddResponse(path, status, null, null);
        }

        /// <summary>
        /// Add a response to a WebDAV method.
        /// </summary>
        /// <param name="path">Absolute item path.</param>
        /// <param name="code">The status code of the response.</param>
        /// <param name="href">The href of the response.</param>
        /// <param name="responseDescription">The response description.</param>
        public void AddResponse(string path, DavStatus code, string href, string responseDescription)
        {
            ArgumentUtil.CheckArgumentNotNull(path, "path");
            ArgumentUtil.CheckArgumentNotNull(code, "code");

            bool responseFound = false;
            foreach (ResponseBase response in responses)
            {
                ItemResponse itemResponse = response as ItemResponse;
                if (null == itemResponse)
                    continue;

                // An existing response is reused only when path, description and status all match.
                // For example, two 404s on the same path become one response with two hrefs.
                if (response.ItemPath == path && 
                    stringEquals(responseDescription, response.ResponseDescription) && 
                    itemResponse.Code == code)
                {
                    if (null != href)
                        itemResponse.Hrefs.Add(href);

                    responseFound = true;
                    break;
                }
            }

            // When nothing matched, a new ItemResponse is appended, keeping the order in which
            // responses first appear.
            if (!responseFound) //Add new response
            {
                ItemResponse itemResponse = new ItemResponse(path, code, href, responseDescription);
                responses.Add(itemResponse);
            }
        }


        /// <summary>
        /// Adds a property response.
        /// </summary>
        /// <param name="path">Absolute item path.</param>
        /// <param name="property">Property response.</param>
        /// <param name="exception">May be null if property response is OK.</param>
        public void AddResponse(string path, PropertyValue property, DavException exception)
        {
            ArgumentUtil.CheckArgumentNotNull(path, "path");
            ArgumentUtil.CheckArgumentNotNull(property, "property");

            // A null exception means the property succeeded and is reported as 200 OK.
            DavStatus status = exception != null ? exception.Code : DavStatus.OK;
            bool responseFound = false;
            foreach (ResponseBase response in responses)
            {
                PropStatResponse propStatResponse = response as PropStatResponse;
                if (null == propStatResponse)
                    continue;

                // This compares the collection-level description, not a per-call one; new
                // PropStatResponses are created with a null description, so they match only while
                // ResponseDescription is null.
                if (response.ItemPath == path && stringEquals(responseDescription, response.ResponseDescription))
                {
                    bool isAdded = false;
                    foreach (PropStat propStat in propStatResponse.PropStats)
                    {
                        // Successful properties share one group, and failed ones join the first
                        // group whose exception says it can group with this one.
                        if ((propStat.Exception == null && exception == null) || (propStat.Exception != null && propStat.Exception.CanGroupWith(exception)))
                        {
                            propStat.Properties.Add(property);
                            isAdded = true;
                            break;
                        }
                    }

                    if (!isAdded)
                    {
                        // No compatible status group exists, so a new group is started for this
                        // property.
                        PropStat propStat = new PropStat(new PropertyValue[] { property }, exception);
                        propStatResponse.PropStats.Add(propStat);
                    }

                    responseFound = true;
                    break;
                }
            }

            if (!responseFound)
            {
                PropStat propStat = new PropStat(new PropertyValue[] { property }, exception);
                // The first property for a path creates the response, and later properties merge
                // into it.
                responses.Add(new PropStatResponse(path, new PropStat[] { propStat }, null));
            }
        }


        /// <summary>
        /// Gets the responses.
        /// </summary>
        public ResponseBase[] Responses
        {
            // A copy is returned, so callers cannot add responses through this array.
            get { return responses.ToArray(); }
        }

        /// <summary>
        /// Gets or sets the response description.
        /// </summary>
        public string ResponseDescription
        {
            get { return responseDescription; }
            set { this.responseDescription = value; }
        }


        /// <summary>
        /// Two nulls compare equal, and null never equals a non-null string.
        /// </summary>
        private bool stringEquals(string s1, string s2)
        {
            if (s1 == null && s2 == null)
                return true;

            if (s1 != null)
                return s1 == s2;

            return false;
        }
    }
}
