using System.Collections.Generic;

namespace GalsaZa.WebDAV.Server.Impl.Multistatus
{
    /// <summary>
    /// Represents a response to a WebDAV method related to an items status.
    /// </summary>
    sealed class ItemResponse : ResponseBase
    {
        private readonly DavStatus code;
        private readonly List<string> hrefs = new List<string>();


        /// <summary>
        /// Initializes a new Item response instance.
        /// </summary>
        /// <param name="itemPath">Item path.</param>
        /// <param name="code">The status code of the response.</param>
        /// <param name="href">Link to the item.</param>
        /// <param name="responseDescription">Description of the response.</param>
        public ItemResponse(string itemPath, DavStatus code, string href, string responseDescription) : base(itemPath, responseDescription)
        {
            // This check repeats the base constructor's null check on itemPath.
            ArgumentUtil.CheckArgumentNotNull(itemPath, "itemPath");
            // DavStatus is passed to a null check even though it may be a value type, in which
            // case the check never fires.
            ArgumentUtil.CheckArgumentNotNull(code, "status");

            this.code = code;
            // A null href leaves the list empty; AddResponse in MultistatusResponse appends
            // further hrefs to this same list.
            if (null != href)
                hrefs.Add(href);
        }


        /// <summary>
        /// Gets a list of hrefs to the item.
        /// </summary>
        public IList<string> Hrefs
        {
            get { return hrefs; }
        }

        /// <summary>
        /// Gets the status code.
        /// </summary>
        public DavStatus Code
        {
            get { return code; }
        }
    }
}
