using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GalsaZa.Collab;

namespace CalendarValues
{
    /// <summary>
    /// Base class for lists, which are stored in a raw property.
    /// </summary>
    internal abstract class RawPropertyList<T> : List<T>, IList<T>, ICollection<T>, IEnumerable<T>, IEnumerable
    {
        /// <summary>
        /// Raw property.
        /// </summary>
        protected IRawProperty rawProperty;

        /// <summary>
        /// Every mutating member below writes the whole list back through SaveItems, so the raw
        /// property always mirrors the list contents.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IComponent _component;

        /// <summary>
        /// Reads the list from the raw property.
        /// </summary>
        protected abstract List<T> ParseItems();

        /// <summary>
        /// Writes the list back to the raw property.
        /// </summary>
        protected abstract void SaveItems();

        /// <summary>
        /// Initializes a new instance of the <see cref="RawPropertyList{T}"/> class.
        /// </summary>
        /// <param name="property">Property.</param>
        /// <param name="component">Component to which property belongs. May be null.</param>
        public RawPropertyList(IRawProperty property, IComponent component = null)
        {
            if (property == null) throw new ArgumentNullException("property can't be null");

            rawProperty = property;
            SetComponent(component);

            // Parsing runs in the constructor and AddItems saves at once, so building a list
            // rewrites the raw property in normalized form even before any change.
            AddItems(ParseItems());
        }


        /// <exclude />
        public IComponent GetComponent()
        {
            return _component;
        }

        /// <exclude />
        public void SetComponent(IComponent component)
        {
            _component = component;
        }

        /// <summary>
        /// Adds elements to the list.
        /// </summary>
        /// <param name="element">Elements to add.</param>
        public void AddItems(IEnumerable<T> element)
        {
            base.AddRange(element);
            SaveItems();
        }

        /// <exclude />
        public new int IndexOf(T element)
        {
            return base.IndexOf(element);
        }

        /// <exclude />
        public new void Insert(int index, T element)
        {
            base.Insert(index, element);
            SaveItems();
        }

        /// <exclude />
        public new void RemoveAt(int index)
        {
            base.RemoveAt(index);
            SaveItems();
        }

        /// <exclude />
        public new T this[int index]
        {
            get { return base[index]; }
            set
            {
                base[index] = value;
                SaveItems();
            }
        }

        /// <exclude />
        public new void Add(T item)
        {
            base.Add(item);
            SaveItems();
        }

        /// <exclude />
        public new void Clear()
        {
            // Saving is skipped when already empty, so clearing an empty list leaves the raw value
            // untouched.
            if (Count > 0)
            {
                base.Clear();
                SaveItems();
            }
        }

        /// <exclude />
        public new bool Contains(T item)
        {
            return base.Contains(item);
        }

        /// <exclude />
        public new void CopyTo(T[] array, int arrayIndex)
        {
            base.CopyTo(array, arrayIndex);
        }

        /// <exclude />
        public new int Count
        {
            get { return base.Count; }
        }

        /// <exclude />
        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <exclude />
        public new bool Remove(T item)
        {
            // Saves even when nothing was removed, which still normalizes the raw value.
            bool retval = base.Remove(item);
            SaveItems();
            return retval;
        }

        /// <exclude />
        public new IEnumerator<T> GetEnumerator()
        {
            return base.GetEnumerator();
        }

        /// <exclude />
        IEnumerator IEnumerable.GetEnumerator()
        {
            return base.GetEnumerator();
        }
    }
}
