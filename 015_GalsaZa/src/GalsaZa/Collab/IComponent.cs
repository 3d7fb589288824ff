namespace GalsaZa.Collab
{
    /// <summary>
    /// The minimal surface for building components: raw properties, custom children and property
    /// attachment.
    /// </summary>
    public interface IComponent
    {
        IRawProperty CreateRawProperty();

        IComponent CreateCustomComponent(string delimiter);

        void AddProperty(string propName, IRawProperty prop);
    }
}
