/*
 * Extends INote2; INote and ITextMultiProperty are repeated but already inherited.
 */
namespace GalsaZa.Collab.Card
{
    public interface INote3 : INote2, INote, ITextMultiProperty
    {
    }
}
