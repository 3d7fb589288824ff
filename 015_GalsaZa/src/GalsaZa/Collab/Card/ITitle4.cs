/*
 * Extends ITitle3 with no members; ITextMultiProperty is already inherited.
 */
namespace GalsaZa.Collab.Card
{
    public interface ITitle4 : ITitle3, ITextMultiProperty
    {
    }
}
