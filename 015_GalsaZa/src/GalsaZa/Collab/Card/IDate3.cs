/*
 * Extends IDate and declares no further members.
 */
namespace GalsaZa.Collab.Card
{
    public interface IDate3 : IDate
    {
    }
}
