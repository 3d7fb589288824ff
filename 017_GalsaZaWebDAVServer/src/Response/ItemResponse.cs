/*
 * Pairs an item's path with the WebDAVResponse returned for it; the constructor sets both values
 * once and the getters only read them.
 */
using System;

namespace GalsaZa.WebDAV.Server.Response
{
    public class ItemResponse
    {
        private String itemPath;
        private WebDAVResponse response;

        /// <summary>
        /// Stores both arguments as given, without null checks.
        /// </summary>
        public ItemResponse(String itemPath, WebDAVResponse response)
        {
            this.itemPath = itemPath;
            this.response = response;
        }

        public String ItemPath
        {
            get
            {
                return this.itemPath;
            }
        }

        public WebDAVResponse Response
        {
            get
            {
                return this.response;
            }
        }
    }
}
