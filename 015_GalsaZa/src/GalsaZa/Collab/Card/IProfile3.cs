/*
 * Extends IProfile2 only; it is not a multi-property and adds nothing.
 */
namespace GalsaZa.Collab.Card
{
    public interface IProfile3 : IProfile2
    {
    }
}
