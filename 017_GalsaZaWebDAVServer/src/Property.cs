using System;

namespace GalsaZa.WebDAV.Server
{
	/// <summary>
	///		Represents WebDAV XML property.
	/// </summary>
    public struct Property
    {
        /// <summary>
        /// Property name without namespace, for example "displayname".
        /// </summary>
        public String Name;

        /// <summary>
        /// Property namespace, for example "DAV:" for WebDAV standard properties.
        /// </summary>
        public String Namespace;

        /// <summary>
        /// Property value.
        /// </summary>
        public String Value;
	}
}
