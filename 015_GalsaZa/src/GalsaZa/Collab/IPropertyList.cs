/*
 * A property list that can also create new items of its type.
 */
using System.Collections.Generic;

namespace GalsaZa.Collab
{
    public interface IPropertyList<T> : IList<T>, ICollection<T>, IEnumerable<T>, System.Collections.IEnumerable where T : class, IProperty
    {
        T CreateProperty();
    }
}
