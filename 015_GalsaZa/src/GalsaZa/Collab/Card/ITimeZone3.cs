/*
 * Extends ITimeZone2; the other two bases are already inherited through it.
 */
namespace GalsaZa.Collab.Card
{
    public interface ITimeZone3 : ITimeZone2, ITextMultiProperty, ITimeZone
    {
    }
}
