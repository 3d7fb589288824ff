namespace GalsaZa.WebDav.Server.SampleGenerator
{
    /// <summary>
    /// Client UI demo page type.
    /// </summary>
    public enum ClientUIDemoPageType
    {
        /// <summary>
        /// Vue.js.
        /// </summary>
        VueJs,

        /// <summary>
        /// React.js.
        /// </summary>
        ReactJs,
    }
}
