/*
 * Extends ITextProperty, so it has a Text string, and adds nothing.
 */
namespace GalsaZa.Collab.Card
{
    public interface ITextProperty2 : ITextProperty
    {
    }
}
