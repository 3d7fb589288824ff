/*
 * Plain IProperty subtype, not a multi-property, adding no members.
 */
namespace GalsaZa.Collab.Card
{
    public interface ISourceName3 : IProperty
    {
    }
}
