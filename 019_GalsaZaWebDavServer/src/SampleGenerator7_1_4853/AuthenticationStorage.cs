namespace GalsaZa.WebDav.Server.SampleGenerator7_1_4853
{
    /// <summary>
    /// The authentication storage.
    /// </summary>
    public enum AuthenticationStorage
    {
        /// <summary>
        /// Windows is the default value, zero, when no storage is set.
        /// </summary>
        Windows,
        Custom
    }
}
