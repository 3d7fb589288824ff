using System.Collections;
using System.Collections.Generic;

namespace GalsaZa.WebDAV.Server.Response
{
    /// <summary>
    /// Represents response with multiple properties.
    /// Return this type of <see cref="IResponse"/> from a method if you want to return multiple properties as a result of the operation.
    /// For example for PROPFIND request with Depth specified.
    /// </summary>
    public class MultipropResponse : WebDAVResponse
    {
        /// <summary>
        /// Creates new multistatus response.
        /// </summary>
        public MultipropResponse()
            : base(207, "Multistatus")
        {
            // The list is created empty in the constructor, so Responses returns an empty array
            // rather than null before anything is added.
            responses = new ArrayList();
        }

        /// <summary>
        /// Adds propstat responses.
        /// </summary>
        /// <param name="r">Responses to add.</param>
        public void AddResponses(params PropResponse[] r)
        {
            // Responses keep the order they were added in. Calling AddResponses with no arguments
            // adds nothing.
            responses.AddRange(r);
        }

        /// <summary>
        /// Returns responses.
        /// </summary>
        public PropResponse[] Responses
        {
            get
            {
                // Each read copies the list into a new array, so changes to the returned array
                // don't affect the response. Only PropResponse items can be added, so the typed
                // conversion cannot meet another type.
                return (PropResponse[])responses.ToArray(typeof(PropResponse));
            }
        }

        /// <summary>
        /// Gets or sets response description.
        /// </summary>
        public string ResponseDescription
        {
            get
            {
                return responseDescription;
            }
            set
            {
                responseDescription = value;
            }
        }

        private ArrayList responses;
        private string responseDescription;
    }
}
