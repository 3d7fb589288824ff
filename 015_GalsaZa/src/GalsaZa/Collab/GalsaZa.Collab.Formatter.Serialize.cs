/*
 * Abstract contract for turning components into text and back. Serialize writes one component or a
 * sequence to a string or a stream, and Deserialize reads a string or a stream into a sequence of
 * components. Each subclass supplies all six methods.
 */
using System.Collections.Generic;
using System.IO;

namespace GalsaZa.Collab {
    public abstract partial class Formatter {
        public abstract string Serialize(IComponent davComponent);

        public abstract string Serialize(IEnumerable<IComponent> davComponentList);

        public abstract void Serialize(Stream serializationStream, IComponent davComponent);

        public abstract void Serialize(Stream serializationStream, IEnumerable<IComponent> davComponentsList);

        public abstract IEnumerable<IComponent> Deserialize(string content);

        public abstract IEnumerable<IComponent> Deserialize(Stream serializationStream);
    }
}
