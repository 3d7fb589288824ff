/*
 * Extends INote3 with no members; ITextMultiProperty comes through INote3 anyway.
 */
namespace GalsaZa.Collab.Card
{
    public interface INote4 : INote3, ITextMultiProperty
    {
    }
}
