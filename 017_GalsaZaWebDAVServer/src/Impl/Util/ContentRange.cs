using System;


#pragma warning disable 1591

namespace GalsaZa.WebDAV.Server.Impl.Util
{
    /// <summary>
    /// Represents Content-Range of the http request
    /// </summary>
    class ContentRange
    {
        /// <summary>
        /// Range start
        /// </summary>
        public long Start { get; set; }
        
        /// <summary>
        /// Range end
        /// </summary>
        public long End { get; set; }

        /// <summary>
        /// Entire length of the file
        /// </summary>
        public long Length { get; set; }
    }
}
