/*
 * Empty interface with no base types and no members.
 */
namespace GalsaZa.Collab
{
    public interface IMediaType
    {
    }
}
