/*
 * An empty interface with no members and no base.
 */
namespace GalsaZa.Collab.Calendar
{
    public interface IDirectoryEntryReferenceParam
    {
    }
}
