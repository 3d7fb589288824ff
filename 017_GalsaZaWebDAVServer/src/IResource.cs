using System.IO;

using GalsaZa.WebDAV.Server;
using GalsaZa.WebDAV.Server.Extensions;
using GalsaZa.WebDAV.Server.Search;
using GalsaZa.WebDAV.Server.Response;

namespace GalsaZa.WebDAV.Server
{
	/// <summary>
	///		Provides access to WebDAV file model methods.
	///	</summary>
	///	<preliminary/>
	public interface IResource : IHierarchyItem
	{
        /// <summary>
        /// Returns content type (optional) of the item.
        /// </summary>
        string ContentType   { get; }

        /// <summary>
        /// Returns content length of this item.
        /// </summary>
        long ContentLength { get; }

        /// <summary>
        /// Writes entire file to the specified region.
        /// </summary>
        /// <param name="output">Output stream to be written to.</param>
        /// <param name="startIndex">Start index of a part of the file to be written.</param>
        /// <param name="count">Count of bytes to be written. 0 if entire file to be written.</param>
        WebDAVResponse WriteToStream(Stream output, long startIndex, long count);

        /// <summary>
        /// Writes file content from a specified stream.
        /// </summary>
        /// <param name="content">Contents to be written.</param>
        /// <param name="contentType">Mime type of a content.</param>
        WebDAVResponse SaveFromStream(Stream content, string contentType);
	}
}
