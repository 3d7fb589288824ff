/*
 * Property whose value is a settable Text string; the Card text interfaces build on it.
 */
namespace GalsaZa.Collab
{
    public interface ITextProperty : IProperty
    {
        string Text { get; set; }
    }
}
