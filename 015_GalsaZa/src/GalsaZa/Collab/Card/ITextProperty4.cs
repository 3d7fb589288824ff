/*
 * Extends ITextProperty3 at the end of the chain, with no members added.
 */
namespace GalsaZa.Collab.Card
{
    public interface ITextProperty4 : ITextProperty3
    {
    }
}
