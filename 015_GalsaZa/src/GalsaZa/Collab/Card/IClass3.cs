/*
 * A text multi-property that declares no members of its own.
 */
namespace GalsaZa.Collab.Card
{
    public interface IClass3 : ITextMultiProperty
    {
    }
}
