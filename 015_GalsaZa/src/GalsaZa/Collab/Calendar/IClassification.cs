/*
 * A property whose Value is a ClassificationType, for example PUBLIC.
 */
namespace GalsaZa.Collab.Calendar
{
    public interface IClassification : IProperty
    {
        ClassificationType Value { get; set; }
    }
}
