/*
 * Extends ITitle2; ITextMultiProperty and ITitle are already inherited through it.
 */
namespace GalsaZa.Collab.Card
{
    public interface ITitle3 : ITitle2, ITextMultiProperty, ITitle
    {
    }
}
