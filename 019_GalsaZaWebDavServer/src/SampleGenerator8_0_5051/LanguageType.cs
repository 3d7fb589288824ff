namespace GalsaZa.WebDav.Server.SampleGenerator8_0_5051
{
	/// <summary>
	/// Language type.
	/// </summary>
	public enum LanguageType
	{
        /// <summary>
        /// C#
        /// </summary>
        CSharp,
        /// <summary>
        /// Visual Basic.
        /// </summary>
        VisualBasic,
    }
    
}
