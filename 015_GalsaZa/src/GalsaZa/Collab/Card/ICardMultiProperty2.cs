/*
 * Extends ICardMultiProperty without adding any members.
 */
namespace GalsaZa.Collab.Card
{
    public interface ICardMultiProperty2 : ICardMultiProperty
    {
    }
}
