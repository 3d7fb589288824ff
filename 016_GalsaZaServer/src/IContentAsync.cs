namespace GalsaZa.Server
{
	/// <summary>
	/// Represents a resource with binary content (file).
	/// <remarks>Implement this interface in your file class, if you want to support similar content properties for different file types.</remarks>
	/// </summary>
	public interface IContentAsync
	{
		/// <summary>
		/// Represents the content type of this resource.
		/// </summary>
		string ContentType { get; }

		/// <summary>
		/// Represents the content length of this resource.
		/// </summary>
		long ContentLength { get; }

		/// <summary>
		/// Notifies the resource that the content has been requested by the client
		/// and that the content should be stored in the supplied stream.
		/// </summary>
		/// <param name="output">Stream to write content to.</param>
		/// <param name="startIndex">Start position in the content stream.</param>
		/// <param name="count">Number of bytes to be read.</param>
		/// <returns>Awaitable task.</returns>
		System.Threading.Tasks.Task ReadAsync(System.IO.Stream output, long startIndex, long count);

		/// <summary>
		/// Notifies the resource that the content has been sent by the client and should be read from
		/// the supplied stream.
		/// </summary>
		/// <param name="content">Stream to read content from.</param>
		/// <param name="contentType">Content type from PUT content headers in case if this PUT has content headers, otherwise set to NULL.</param>
		/// <param name="startIndex">Zero - based index of the first byte of the input stream to write to the resource, if the resource is written in chunks.</param>
		/// <param name="totalFileSize">Total file size in case if the client sent put using chunks. This parameter can be -1 if used HTTP 1.0 and the client does not support chunked upload, or the file is small so the client was able to send it in one piece.</param>
		/// <returns>TRUE if item has been created, FALSE if item is updated.</returns>
		System.Threading.Tasks.Task<bool> WriteAsync(System.IO.Stream content, string contentType, long startIndex, long totalFileSize);

		/// <summary>
		/// Represents the entity tag for this resource.
		/// </summary>
		string Etag { get; }
	}
}
