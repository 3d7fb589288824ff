/*
 * Text multi-property subtype; it declares no members of its own.
 */
namespace GalsaZa.Collab.Card
{
    public interface IInstantMessenger3 : ITextMultiProperty
    {
    }
}
