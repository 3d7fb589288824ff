/*
 * Plain IProperty subtype at the root of the ITimeZone2 to ITimeZone4 chain.
 */
namespace GalsaZa.Collab.Card
{
    public interface ITimeZone : IProperty
    {
    }
}
