/*
 * A property tied to a container and a raw property. Init is hidden from IntelliSense.
 */
using System.ComponentModel;

namespace GalsaZa.Collab
{
    public interface IProperty
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        void Init();

        void Remove();

        IComponent Container { get; set; }

        IRawProperty RawProperty { get; }
    }
}
