/*
 * Extends IGeo2; the other bases listed are already inherited.
 */
namespace GalsaZa.Collab.Card
{
    public interface IGeo3 : IGeo2, IGeo, ITextMultiProperty
    {
    }
}
