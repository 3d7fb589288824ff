/*
 * Joins IRole with text multi-property, giving Text and Language.
 */
namespace GalsaZa.Collab.Card
{
    public interface IRole2 : IRole, ITextMultiProperty
    {
    }
}
