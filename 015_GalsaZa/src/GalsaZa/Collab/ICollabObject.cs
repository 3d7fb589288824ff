/*
 * A component that can create typed properties and plain text properties.
 */
namespace GalsaZa.Collab
{
    public interface ICollabObject : IComponent
    {
        T CreateProperty<T>() where T : IProperty;

        ITextProperty CreateTextProp(string value);
    }
}
