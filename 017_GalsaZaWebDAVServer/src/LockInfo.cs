namespace GalsaZa.WebDAV.Server
{
	/// <summary>
	///		Information about child webdav lock resources.
	///	</summary>
	/// <preliminary/>
	public struct LockInfo
	{
        /// <summary>
        /// Lock token.
        /// </summary>
		public string Token;

        /// <summary>
        /// Denotes shared (non-exclusive) lock. Variable is true in case of shared lock, false if lock is exclusive.
        /// </summary>
		public bool Shared;

        /// <summary>
        /// Denotes if the lock is shallow or deep (applies to folders).
        /// </summary>
        public bool Deep;

        /// <summary>
        /// Lock timeout in seconds from the time the lock was created.
        /// </summary>
		public long Timeout;

        /// <summary>
        /// Owner of the lock (in WebDAV XML format). Example: &lt;owner&gt;&lt;href&gt;http://server/path/user&lt;/href&gt;&lt;/owner&gt;.
        /// </summary>
		public string Owner;
	}
}
