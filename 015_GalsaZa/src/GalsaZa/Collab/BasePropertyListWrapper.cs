/*
 * Lets typed property lists expose a list of raw properties they do not copy. Count, IsReadOnly,
 * Clear and RemoveAt act directly on that list, so the owner of the list sees every change. The
 * nested enumerator steps through the raw enumerator and leaves the typed Current to derived
 * classes.
 */
using System.Collections;
using System.Collections.Generic;

namespace GalsaZa.Collab
{
    /// <summary>
    /// Common part of the typed property lists: they wrap a list of raw properties.
    /// </summary>
    public abstract class BasePropertyListWrapper : IEnumerable
    {
        /// <summary>
        /// Held by reference; Clear and RemoveAt change the caller's list itself.
        /// </summary>
        protected IList<IRawProperty> list;

        protected BasePropertyListWrapper(IList<IRawProperty> list)
        {
            this.list = list;
        }

        public int Count
        {
            get { return list.Count; }
        }

        public bool IsReadOnly
        {
            get { return list.IsReadOnly; }
        }

        public void Clear()
        {
            list.Clear();
        }

        public void RemoveAt(int index)
        {
            list.RemoveAt(index);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            // Casts this to IEnumerable<object>. A derived list must implement that interface, or
            // the cast throws InvalidCastException.
            return ((IEnumerable<object>)this).GetEnumerator();
        }

        /// <summary>
        /// Enumerates the raw properties; Current is the typed property of the derived enumerator.
        /// </summary>
        public abstract class BasePropertyListEnumeratorWrapper : IEnumerator
        {
            protected IEnumerator<IRawProperty> enumerator;

            protected BasePropertyListEnumeratorWrapper(IEnumerator<IRawProperty> enumerator)
            {
                this.enumerator = enumerator;
            }

            public object Current
            {
                // Relies on the derived enumerator implementing IEnumerator<object>; without it
                // the cast throws.
                get { return ((IEnumerator<object>)this).Current; }
            }

            /// <summary>
            /// Moves the raw enumerator forward, one typed item for each raw property.
            /// </summary>
            public bool MoveNext()
            {
                return enumerator.MoveNext();
            }

            public void Reset()
            {
                enumerator.Reset();
            }

            public void Dispose()
            {
                enumerator.Dispose();
            }
        }
    }
}
