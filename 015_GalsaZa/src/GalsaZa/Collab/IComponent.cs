using System.Collections.Generic;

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

        /// <summary>
        /// Component name written on the BEGIN and END lines, e.g. VCARD or VEVENT.
        /// </summary>
        string Delimiter { get; }

        /// <summary>
        /// Raw properties by name.
        /// </summary>
        IDictionary<string, IList<IRawProperty>> Properties { get; }

        /// <summary>
        /// Child components by name.
        /// </summary>
        IDictionary<string, IList<IComponent>> Components { get; }
    }
}
