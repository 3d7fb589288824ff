namespace GalsaZa.WebDav.VSCode.SampleGenerator
{
    /// <summary>
    /// Defines Authentication storage options.
    /// </summary>
    public enum AuthenticationStorage : int
    {
        /// <summary>
        /// Members take implicit values in declaration order, so inserting one renumbers those
        /// after it.
        /// </summary>
        Windows,
        Custom
    }
}
