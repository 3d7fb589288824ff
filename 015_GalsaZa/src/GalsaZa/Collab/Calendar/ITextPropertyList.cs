/*
 * A list of text properties that can add an item straight from its string value.
 */
using System.Collections.Generic;

namespace GalsaZa.Collab.Calendar
{
    public interface ITextPropertyList<T> : IPropertyList<T>, IList<T>, ICollection<T>, IEnumerable<T>, System.Collections.IEnumerable where T : class, ITextProperty
    {
        void Add(string propValue);
    }
}
