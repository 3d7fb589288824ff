namespace GalsaZa.WebDav.Server.SampleGenerator5_6_3515
{
    /// <summary>
    /// Authentication storage type.
    /// </summary>
    public enum AuthenticationStorage
    {
        /// <summary>
        /// Members take implicit values from zero, so inserting or reordering changes any stored or
        /// compared numbers.
        /// </summary>
        Windows,
        Custom,
    }
}
