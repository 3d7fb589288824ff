namespace GalsaZa.WebDav.Server.SampleGenerator
{
    /// <summary>
    /// Project language type.
    /// </summary>
    public enum LanguageType
    {
        /// <summary>
        /// C#.
        /// </summary>
        CSharp,
        /// <summary>
        /// VB.
        /// </summary>
        VisualBasic
    }
}
