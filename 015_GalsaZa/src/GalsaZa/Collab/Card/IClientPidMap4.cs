/*
 * A card multi-property with no further members.
 */
namespace GalsaZa.Collab.Card
{
    public interface IClientPidMap4 : ICardMultiProperty
    {
    }
}
