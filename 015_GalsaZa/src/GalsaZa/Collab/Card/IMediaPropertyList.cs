/*
 * A media property list that can add an item from base64 data, a media type and a preferred flag.
 */
using System.Collections.Generic;

namespace GalsaZa.Collab.Card
{
    public interface IMediaPropertyList<T> : ICardPropertyList<T>, IList<T>, ICollection<T>, IEnumerable<T>, System.Collections.IEnumerable where T : class, IMediaMultiProperty
    {
        void Add(string base64Data, string mediaType, bool isPrefered);
    }
}
