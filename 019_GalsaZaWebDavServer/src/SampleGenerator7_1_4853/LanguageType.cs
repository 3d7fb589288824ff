namespace GalsaZa.WebDav.Server.SampleGenerator7_1_4853
{
    /// <summary>
    /// The type of server implementation's programming language.
    /// </summary>
    public enum LanguageType
    {
        /// <summary>
        /// CSharp is zero, the language used when none is chosen.
        /// </summary>
        CSharp,
        VisualBasic
    }
}
