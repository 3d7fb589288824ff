namespace GalsaZa.GSuite.Server
{
    /// <summary>
    /// Pairs a locked file's URL with the revision it had, so later changes can be noticed.
    /// </summary>
    public class GNotificationToken
    {

        public string Url { get; set; }
        public string RevisionID { get; set; }
        /// <summary>
        /// Makes NotificationToken file.
        /// </summary>
        /// <param name="path">Url to locked file.</param>
        /// <param name="revisionId">RevisionId of locked file.</param>
        public GNotificationToken(string path, string revisionId)
        {
            this.Url = path;
            this.RevisionID = revisionId;
        }
    }
}
