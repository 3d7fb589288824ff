/*
 * Extends ITextProperty2; ITextProperty is repeated but already inherited.
 */
namespace GalsaZa.Collab.Card
{
    public interface ITextProperty3 : ITextProperty2, ITextProperty
    {
    }
}
