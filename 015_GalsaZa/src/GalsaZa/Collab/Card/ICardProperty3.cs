/*
 * Extends ICardProperty2 and adds nothing.
 */
namespace GalsaZa.Collab.Card
{
    public interface ICardProperty3 : ICardProperty2
    {
    }
}
