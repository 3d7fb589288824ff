namespace GalsaZa.WebDav.VSCode.SampleGenerator
{
    /// <summary>
    /// Programming language type.
    /// </summary>
    public enum LanguageType
    {
        /// <summary>
        /// Explicit numbers keep CSharp as zero and the default language.
        /// </summary>
        CSharp = 0,
        VisualBasic = 1
    }
}
