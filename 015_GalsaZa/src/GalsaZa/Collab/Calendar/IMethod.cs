/*
 * A property whose Method holds a MethodType value.
 */
namespace GalsaZa.Collab.Calendar
{
    public interface IMethod : IProperty
    {
        MethodType Method { get; set; }
    }
}
