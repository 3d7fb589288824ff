/*
 * Plain IProperty subtype, not a multi-property, with no members added.
 */
namespace GalsaZa.Collab.Card
{
    public interface IKind4 : IProperty
    {
    }
}
