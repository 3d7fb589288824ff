/*
 * A card property list for media properties whose Add overload creates a property, fills its data,
 * media type and preference, then appends it.
 */
namespace CalendarValues {
using System.Collections.Generic;
using System;
using GalsaZa.Collab;
using GalsaZa.Collab.Card;
    internal class MediaPropertyList<T> : CardPropertyList<T>, IMediaPropertyList<T> where T : class, IMediaMultiProperty {
        internal MediaPropertyList(IList<IRawProperty> list, Func<IRawProperty, T> f, IComponent comp) : base(list, f, comp) {
        }
        internal MediaPropertyList(Func<IRawProperty, T> f, IComponent comp) : base(f, comp) {
        }
        /// <summary>Adds a property to the collection.</summary>
        public void Add(string base64Encoded, string mimeType, bool prefered) {
            // CreateProperty comes from the base list. IsPrefered is set through a cast to
            // ICardMultiProperty because the constraint on T names only IMediaMultiProperty.
            T prop = CreateProperty();
            prop.Base64Data = base64Encoded;
            prop.MediaType = mimeType;
            ((ICardMultiProperty)prop).IsPrefered = prefered;
            Add(prop);
        }
    }
}
