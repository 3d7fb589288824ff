/*
 * Gives typed list views over a component's raw properties. PropertyList<T> stores IRawProperty
 * items and turns each into a T on read through a supplied factory, setting the result's Container
 * to the owning component; writes store only item.RawProperty. A list wraps either one named list
 * from component.Properties or, through the two-argument constructor, a flattened list of all of
 * them. Enumeration goes through PropertyListEnumerator, which applies the same conversion to each
 * Current. TextPropertyList adds a helper that creates, fills and appends a text property in one
 * call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using GalsaZa.Collab;
using GalsaZa.Collab.Calendar;

namespace CalendarValues
{
    /// <summary>
    /// Strongly typed wrapper for IPropertyList. Provides access to collection item and adds new items to it.
    /// Use CreateProperty method to create new items.
    /// </summary>
    internal class PropertyList<T> : BasePropertyListWrapper, IPropertyList<T>
        where T : class, IProperty
    {
        /// <summary>
        /// Turns a raw property into a T; it is called on every indexer read and every enumeration
        /// step.
        /// </summary>
        private Func<IRawProperty, T> fromPropertyMethod;
        private IComponent component;

        /// <summary>
        /// The delegate and component are required, but rawPropertyList may be null, which the
        /// other constructor relies on before it fills list itself.
        /// </summary>
        internal PropertyList(IList<IRawProperty> rawPropertyList, Func<IRawProperty, T> fromPropertyMethod, IComponent davComponent)
            : base(rawPropertyList)
        {
            if (fromPropertyMethod == null) throw new ArgumentNullException("fromPropertyMethod");
            if (davComponent == null) throw new ArgumentNullException("davComponent");
            this.fromPropertyMethod = fromPropertyMethod;
            this.component = davComponent;
        }

        internal PropertyList(Func<IRawProperty, T> fromPropertyMethod, IComponent davComponent) : this(null, fromPropertyMethod, davComponent)
        {
            // Properties of every name are gathered into one new List, so items added through this
            // wrapper go to that list and not to any list inside component.Properties.
            List<IRawProperty> properties = new List<IRawProperty>();
            foreach (var rawPropertyList in davComponent.Properties.Values)
            {
                properties.AddRange(rawPropertyList);
            }
            list = properties;
        }

        public T CreateProperty()
        {
            T newProp = fromPropertyMethod(component.CreateRawProperty());
            // Container is set before Init runs. The property is not put in the list; call Add for
            // that.
            newProp.Container = component;
            newProp.Init();
            return newProp;
        }

        public int IndexOf(T item)
        {
            // Lookups compare raw properties, so two typed wrappers around the same raw item match
            // each other.
            return list.IndexOf(item.RawProperty);
        }

        public void Insert(int index, T item)
        {
            list.Insert(index, item.RawProperty);
        }

        /// <summary>
        /// The getter converts and sets Container through FromPropertyFunc, while the setter only
        /// stores the raw property and, unlike Add, leaves Container untouched.
        /// </summary>
        public new T this[int index]
        {
            get
            {
                return FromPropertyFunc(list[index]);
            }
            set
            {
                list[index] = value.RawProperty;
            }
        }

        /// <summary>
        /// Returns null rather than an empty list when the component has no property with this
        /// name; otherwise the component's stored list for that name is passed to the new wrapper.
        /// </summary>
        public PropertyList<T> GetPropertyList(string name)
        {
            IList<IRawProperty> rawPropertyList = null;
            // Some properties may be missing, for ex: "DTEND" is missing for get events.
            component.Properties.TryGetValue(name, out rawPropertyList);
            if (rawPropertyList != null)
            {
                return new PropertyList<T>(rawPropertyList, fromPropertyMethod, component);
            }
            else
            {
                return null;
            }
        }

        public void SetPropertyList(string name, PropertyList<T> value)
        {
            // The component's entry for name is replaced by the list held by value, so both then
            // refer to the same list object.
            component.Properties[name] = value.list;
        }

        public void Add(T item)
        {
            item.Container = component;
            list.Add(item.RawProperty);
        }

        public bool Contains(T item)
        {
            return list.Contains(item.RawProperty);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            // Copying stops when either side runs out. With 5 items, an array of length 4 and
            // arrayIndex 2, items 0 and 1 land at 2 and 3, and the rest are dropped without error.
            for (int i = 0; i < list.Count && arrayIndex + i < array.Length; i++)
            {
                array[arrayIndex + i] = this[i];
            }
        }
        
        public bool Remove(T item)
        {
            return list.Remove(item.RawProperty);
        }

        public IEnumerator<T> GetEnumerator()
        {
            // The raw list's enumerator is wrapped, and conversion happens lazily on each Current.
            return new PropertyListEnumerator<T>(list.GetEnumerator(), fromPropertyMethod, component);
        }

        private T FromPropertyFunc(IRawProperty rawProperty)
        {
            T value = fromPropertyMethod(rawProperty);
            value.Container = component;
            return value;
        }


        /// <summary>
        /// List enumerator wrapper.
        /// </summary>
        /// <typeparam name="TS">Type of the property.</typeparam>
		protected class PropertyListEnumerator<TS> : BasePropertyListWrapper.BasePropertyListEnumeratorWrapper, IEnumerator<TS> where TS : IProperty
        {
            private Func<IRawProperty, TS> fromPropertyFunc;

            public PropertyListEnumerator(IEnumerator<IRawProperty> enumerator,
                Func<IRawProperty, TS> fromPropertyMethod, IComponent owner)
                : base(enumerator)
            {
                if (fromPropertyMethod == null) throw new ArgumentNullException("fromPropertyMethod");
                // The delegate captures owner, so every enumerated value gets the same Container
                // that the indexer would give it.
                this.fromPropertyFunc = delegate(IRawProperty rawProperty)
                    {
                        TS value = fromPropertyMethod(rawProperty);
                        value.Container = owner;
                        return value;
                    };
            }

            TS IEnumerator<TS>.Current
            {
                get
                {
                    return fromPropertyFunc(enumerator.Current);
                }
            }
        }
    }

    internal class TextPropertyList<T> : PropertyList<T>, ITextPropertyList<T> where T : class, ITextProperty
    {
        internal TextPropertyList(IList<IRawProperty> rawPropertyList,
            Func<IRawProperty, T> fromPropertyFunc, IComponent davComponent)
            : base(rawPropertyList, fromPropertyFunc, davComponent)
        {
        }

        internal TextPropertyList(Func<IRawProperty, T> fromPropertyFunc, IComponent davComponent)
            : base(fromPropertyFunc, davComponent)
        {
        }

        /// <summary>
        /// Create a new text property and adds it to a vCal component.
        /// </summary>
        /// <param name="text">Text of the new property.</param>
        public void Add(string text)
        {
            // CreateProperty sets Container and runs Init, Text is filled in, and Add then appends
            // the raw property to the list.
            var newProperty = CreateProperty();
            newProperty.Text = text;
            Add(newProperty);
        }
    }
}
