/*
 * ITextProperty subtype, so its value is the Text string; it adds nothing.
 */
namespace GalsaZa.Collab
{
    public interface IUriProperty : ITextProperty
    {
    }
}
