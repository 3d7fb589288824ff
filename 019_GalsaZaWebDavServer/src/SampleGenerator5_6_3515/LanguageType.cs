namespace GalsaZa.WebDav.Server.SampleGenerator5_6_3515
{
    /// <summary>
    /// Programming language.
    /// </summary>
    public enum LanguageType
    {
        /// <summary>
        /// CSharp is zero and so is the default language for an unset field.
        /// </summary>
        CSharp,
        VisualBasic,
    }
}
