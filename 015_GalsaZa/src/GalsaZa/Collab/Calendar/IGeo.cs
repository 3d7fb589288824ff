/*
 * A calendar geo property with no members of its own.
 */
namespace GalsaZa.Collab.Calendar
{
    public interface IGeo : IProperty
    {
    }
}
