namespace GalsaZa.WebDav.VSCode.SampleGenerator
{
    /// <summary>
    /// Type of test page for WebDAV client UI sample.
    /// </summary>
    public enum ClientUIDemoPageType
    {
        /// <summary>
        /// Zero maps to JQuery, which is therefore what an unset value yields.
        /// </summary>
        JQuery,
        VueJs,
        ReactJs
    }
}
