/*
 * An empty marker interface that declares nothing.
 */
namespace GalsaZa.Collab.Calendar
{
    public interface IFreeBusyParam
    {
    }
}
