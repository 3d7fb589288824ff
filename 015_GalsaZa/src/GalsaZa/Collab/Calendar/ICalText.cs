/*
 * A text property that adds a settable Language.
 */
namespace GalsaZa.Collab.Calendar
{
    public interface ICalText : ITextProperty
    {
        string Language { get; set; }
    }
}
