/*
 * A property whose IsTransparent is a nullable bool.
 */
namespace GalsaZa.Collab.Calendar
{
    public interface ITransparency : IProperty
    {
        bool? IsTransparent { get; set; }
    }
}
