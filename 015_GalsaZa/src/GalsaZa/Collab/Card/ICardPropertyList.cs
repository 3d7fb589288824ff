/*
 * A card property list that creates items and exposes PreferedProperty and PreferedOrFirstProperty
 * lookups.
 */
using System.Collections.Generic;

namespace GalsaZa.Collab.Card
{
    public interface ICardPropertyList<T> : IList<T>, ICollection<T>, IEnumerable<T>, System.Collections.IEnumerable where T : class, ICardMultiProperty
    {
        T CreateProperty();

        T PreferedProperty { get; }

        T PreferedOrFirstProperty { get; }
    }
}
