/*
 * Plain IProperty subtype that INickname3 and INickname4 build on.
 */
namespace GalsaZa.Collab.Card
{
    public interface INickname : IProperty
    {
    }
}
