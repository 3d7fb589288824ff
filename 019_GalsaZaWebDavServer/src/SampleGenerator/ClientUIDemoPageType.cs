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

        /// <summary>
        /// jQuery (the page the generator's default branch keeps).
        /// </summary>
        jQuery,
    }
}
