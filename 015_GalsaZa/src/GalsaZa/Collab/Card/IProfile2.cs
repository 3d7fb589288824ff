/*
 * Plain IProperty subtype with no members of its own.
 */
namespace GalsaZa.Collab.Card
{
    public interface IProfile2 : IProperty
    {
    }
}
