/*
 * A property whose Value is a StatusType.
 */
namespace GalsaZa.Collab.Calendar
{
    public interface IStatus : IProperty
    {
        StatusType Value { get; set; }
    }
}
