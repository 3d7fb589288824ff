/*
 * A card text property list that adds items from strings, optionally marking the new item as
 * preferred.
 */
using System.Collections.Generic;

namespace GalsaZa.Collab.Card
{
    public interface ITextPropertyList<T> : ICardPropertyList<T>, IList<T>, ICollection<T>, IEnumerable<T>, System.Collections.IEnumerable where T : class, ITextMultiProperty
    {
        void Add(string item);

        void Add(string item, bool isPrefered);
    }
}
