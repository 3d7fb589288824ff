/*
 * An integer property whose Value is an int? and so may be null.
 */
namespace GalsaZa.Collab.Calendar
{
    public interface IInteger : IProperty
    {
        int? Value { get; set; }
    }
}
