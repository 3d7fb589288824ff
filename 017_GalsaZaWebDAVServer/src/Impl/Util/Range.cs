using System;

namespace GalsaZa.WebDAV.Server.Impl.Util
{
	/// <summary>
	/// Represents a range of bytes within a content.
	/// </summary>
	internal class Range 
	{
		/// <summary>
		/// Gets or sets Start byte.
		/// </summary>
		public long Start { get; set; }
		
		/// <summary>
		/// Gets or sets End byte.
		/// </summary>
		public long? End { get; set; }		
	}
}
