/*
 * Joins IGeo and ITextMultiProperty and adds no members.
 */
namespace GalsaZa.Collab.Card
{
    public interface IGeo2 : IGeo, ITextMultiProperty
    {
    }
}
