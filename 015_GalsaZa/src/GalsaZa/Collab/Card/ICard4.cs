/*
 * Extends ICard3 and declares no further members.
 */
namespace GalsaZa.Collab.Card
{
    public interface ICard4 : ICard3
    {
    }
}
