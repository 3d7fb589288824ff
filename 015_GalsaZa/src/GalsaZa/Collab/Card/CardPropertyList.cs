using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace GalsaZa.Collab.Card
{
    /// <summary>
    /// A list of properties that exposes strongly typed collection interface.
    /// </summary>
    /// <typeparam name="T">Type of the property to be stored in this collection.</typeparam>
    public class CardPropertyList<T> : BasePropertyListWrapper, ICardPropertyList<T>, IList<T>, ICollection<T>, IEnumerable<T>, System.Collections.IEnumerable
        where T : class, ICardMultiProperty
    {
        private Func<IRawProperty, T> wrappedFromPropertyMethod;
        private IComponent davComponent;

        /// <summary>
        /// Initializes a new instance of the <see cref="CardPropertyList{T}"/> class.
        /// </summary>
        /// <param name="memberList">List of vCard or vCalendar properties.</param>
        /// <param name="fromPropertyMethod">Method that wrapps raw property into a typed wrapped.</param>
        /// <param name="davComponent">Reference that will be set in property Container property.</param>
        internal CardPropertyList(IList<IRawProperty> memberList, Func<IRawProperty, T> fromPropertyMethod, IComponent davComponent) : base(memberList)
        {
            // Both arguments are checked before any use, so the all-properties constructor that
            // chains here fails on null before it reads davComponent.Properties.
            if (fromPropertyMethod == null)
                throw new ArgumentNullException("fromPropertyMethod");

            if (davComponent == null)
                throw new ArgumentNullException("davComponent");

            this.wrappedFromPropertyMethod = fromPropertyMethod;
            this.davComponent = davComponent;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CardPropertyList{T}"/> class
        /// that contains all properties of the component.
        /// </summary>
        /// <param name="fromPropertyMethod">Method that wrapps raw property into a typed wrapped.</param>
        /// <param name="davComponent">Reference that will be set in property Container property.</param>
        internal CardPropertyList(Func<IRawProperty, T> fromPropertyMethod, IComponent davComponent): this(null, fromPropertyMethod, davComponent)
        {
            // The flat list is built once, so properties added to the component later do not
            // appear in this list, and changes to this list are not written back to the component.
            List<IRawProperty> items = new List<IRawProperty>();
            foreach(IList<IRawProperty> item in davComponent.Properties.Values)
                items.AddRange(item);

            // Overwrites the null member list the chained constructor passed to the base class.
            this.list = items;
        }


        /// <summary>
        /// Creates an unsaved copy of an existing property.
        /// </summary>
        /// <remarks>
        /// Use T.Remove() method to delete this property, or <see cref="ICardPropertyList{T}" /> interface to delete all property values
        /// (including primary and secondary),
        /// clone method clones existing properties and does not save them.
        /// </remarks>
        /// <returns>
        /// Unsaved copy of an existing property.
        /// </returns>
        public T CreateProperty()
        {
            // The new property is only wrapped and attached to the container; it is not added to
            // this list or to the component.
            T prop = this.wrappedFromPropertyMethod(this.davComponent.CreateRawProperty());
            prop.Container = this.davComponent;
            prop.Init();
            return prop;
        }

        /// <summary>
        /// Gets the primary item from the list
        /// </summary>
        public T PreferedProperty
        {
            get
            {
                ICardMultiProperty4 primaryItem = null;

                //Read prefs from "PREF" parameters first.
                foreach (T item in this)
                {
                    // Ranked properties compete by lowest PreferenceLevel, so PREF=1 beats PREF=3,
                    // and on a tie the first one seen is kept.
                    ICardMultiProperty4 p = item as ICardMultiProperty4;
                    if (p != null)
                    {
                        // Item is the primary
                        // Item has higher rank then primaryItem
                        if (p.PreferenceLevel != null && (primaryItem == null || p.PreferenceLevel<primaryItem.PreferenceLevel))
                        {
                            
                            primaryItem = p;
                        }
                    }
                    else
                    {
                        // Properties without a numeric rank return at the first one flagged
                        // preferred, even if a ranked property appears later in the list.
                        if (item.IsPrefered) return item;
                    }
                }

                // Null when nothing is ranked or flagged.
                return primaryItem as T;
            }
        }


        /// <summary>
        /// Gets preferred or first property from the list
        /// </summary>
        public T PreferedOrFirstProperty
        {
            get
            {
                T typedProp = PreferedProperty; ;
                if (typedProp == null)
                {
                    // An empty list gives null.
                    IRawProperty prop = this.list.FirstOrDefault();
                    if (prop == null) return null;

                    // Non Prefered multyproperty
                    typedProp = FromProperty(prop);
                }
                return typedProp;
            }
        }

        /// <summary>
        /// Searches for the specified value item and returns the zero-based
        /// index of the first occurence within the entire list.
        /// </summary>
        /// <param name="item">Item to search for.</param>
        /// <returns>Index of the item.</returns>
        public int IndexOf(T item)
        {
            // Matches by raw property reference, so two wrappers around the same raw property find
            // the same index.
            return list.IndexOf(item.RawProperty);
        }


        /// <summary>
        /// Inserts an item to the list at the specified position.
        /// </summary>
        /// <param name="index">The zero-based index at which Item should be inserted. </param>
        /// <param name="item">The object to insert</param>
        public void Insert(int index, T item)
        {
            list.Insert(index, item.RawProperty);
        }

        /// <summary>
        /// Strongly typed property from the list
        /// </summary>
		public T this[int index]
        {
            get
            {
                // Each access builds a new wrapper, so two reads of the same index return
                // different objects that share one raw property.
                return FromProperty(list[index]);
            }
            set
            {
                this.list[index] = value.RawProperty;
            }
        }



        /// <summary>
        /// Gets or sets the list of properties with the specified name. A new instance is returned every time.
        /// </summary>
        public CardPropertyList<T> this[string key]
        {
            get
            {
                IList<IRawProperty> members = null;
                // An unknown key gives null rather than an empty list.
                this.davComponent.Properties.TryGetValue(key, out members);
                
                if (members != null)
                {
                    // The new list wraps the component's own member list, so changes made through
                    // it are written directly to the component.
                    return new CardPropertyList<T>(members, wrappedFromPropertyMethod, davComponent);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                // Stores the other list's backing list itself, not a copy, so both lists share it
                // afterwards; a null value throws NullReferenceException.
                this.davComponent.Properties[key] = value.list;
            }
        }

        /// <summary>
        /// Adds an item at the end of the list
        /// </summary>
        /// <param name="item">Item to add</param>
        public void Add(T item)
        {
            list.Add(item.RawProperty);
        }


        /// <summary>
        /// Checks whether the list contains a specified item
        /// </summary>
        /// <param name="item">Item to look for</param>
        /// <returns>True if the list contains the item</returns>
        public bool Contains(T item)
        {
            return list.Contains(item.RawProperty);
        }

        /// <summary>
        /// Copies the elements of the list to an System.Array
        /// </summary>
        /// <param name="array">Collection array</param>
        /// <param name="arrayIndex">Index to start with</param>
        public void CopyTo(T[] array, int arrayIndex)
        {
            // Copies only until the array or the list runs out, so a short array silently
            // truncates, while ICollection.CopyTo would usually throw in that case.
            for (int i = arrayIndex; i < array.Length && i - arrayIndex < list.Count; i++)
            {
                array[i] = FromProperty(list[i - arrayIndex]);
            }
        }


        /// <summary>
        /// Removes ths specified item from the collection.
        /// </summary>
        /// <param name="item">Item to remove.</param>
        /// <returns>True if the item has been removed. False if the item is not found in the collection.</returns>
        public bool Remove(T item)
        {
            // Removes the raw property from this list only; the component entry is not dropped
            // when it becomes empty, as it is with the property's own Remove.
            return list.Remove(item.RawProperty);
        }

        /// <summary>
        /// Returns an enumerator that can iterate through the ExtentedPropertyList
        /// </summary>
        /// <returns>A System.Collections.Generic.IEnumerator object that can be used to iterate through the collection.</returns>
        public IEnumerator<T> GetEnumerator()
        {
            return new CardPropertyListEnumerator<T>(list.GetEnumerator(), this.wrappedFromPropertyMethod, this.davComponent);
        }

        private T FromProperty(IRawProperty property)
        {
            T prop = this.wrappedFromPropertyMethod(property);
            prop.Container = this.davComponent;

            return prop;
        }

        /// <summary>
        /// Enumerator for <see cref="CardPropertyList{T}"/>
        /// </summary>
        protected class CardPropertyListEnumerator<T> :
            BasePropertyListEnumeratorWrapper, IEnumerator<T> where T : ICardMultiProperty
        {
            private Func<IRawProperty, T> method;

            /// <summary>
            /// Initializes a new instance of the <see cref="CardPropertyListEnumerator{T}"/> class.
            /// </summary>
            /// <param name="enumerator">Instance of enumerator.</param>
            /// <param name="fromPropertyMethod">Method to use for converting the property.</param>
            /// <param name="davComponent">Refernce to dav component me.</param>
            public CardPropertyListEnumerator(IEnumerator<IRawProperty> enumerator, Func<IRawProperty, T> fromPropertyMethod, IComponent davComponent) : base(enumerator)
            {
                if (fromPropertyMethod == null)
                    throw new ArgumentNullException("fromPropertyMethod");

                // Wraps the factory so that every property it returns also has its Container set,
                // just as FromProperty does.
                this.method = (c) => 
                {
                    T prop = fromPropertyMethod(c);
                    prop.Container = davComponent;
                    return prop;
                };
            }


            /// <summary>
            /// Gets the current element in the collection.
            /// </summary>
            /// <value></value>
            /// <returns>The current element in the collection.</returns>
            T IEnumerator<T>.Current
            {
                // A new wrapper is created on every read of Current.
                get { return method(enumerator.Current); }
            }
        }
    }
}
