namespace GalsaZa.CodeUpdate
{
    /// <summary>
    /// One analyzer step of a settings file: an <c>AnalyzerItem</c> element of
    /// <see cref="AnalyzerItemsList"/>.
    /// </summary>
    public class Step
    {
    }
}
