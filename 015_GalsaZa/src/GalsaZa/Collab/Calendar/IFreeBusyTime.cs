/*
 * A free/busy time property, adding nothing to IProperty.
 */
namespace GalsaZa.Collab.Calendar
{
    public interface IFreeBusyTime : IProperty
    {
    }
}
