/*
 * Extends IGeo3 and declares no further members.
 */
namespace GalsaZa.Collab.Card
{
    public interface IGeo4 : IGeo3, ITextMultiProperty
    {
    }
}
