using System.Collections;

namespace GalsaZa.WebDAV.Server.Response
{
    /// <summary>
    /// Represents the response to the HTTP request regarding several items.
    /// The status code of the response: 207 Multistatus.
    /// </summary> 
    public class MultistatusResponse : WebDAVResponse
    {
        /// <summary>
        /// Untyped list. Only AddResponses fills it, so it holds only ItemResponse objects.
        /// </summary>
        private ArrayList responses;


        /// <summary>
        /// Initializes a new instance of the MultistatusResponse class.
        /// </summary>
        public MultistatusResponse() : base(207, "Multistatus")
        {
            responses = new ArrayList();
        }

        /// <summary>
        /// Adds the responses to the HTTP request regarding several items.
        /// </summary>
        /// <param name="r">The list of the responses to the HTTP request regarding several items.</param>
        public void AddResponses(params ItemResponse[] r)
        {
            // A call with no arguments adds nothing, and passing a null array throws
            // ArgumentNullException.
            responses.AddRange(r);
        }

        /// <summary>
        /// Gets the responses to the HTTP request regarding several items
        /// </summary>
        public ItemResponse[] Responses
        {
            get
            {
                // Builds a new array on each get, so changing the returned array does not change
                // the stored list.
                return (ItemResponse[])responses.ToArray(typeof(ItemResponse));
            }
        }
    }
}
