/*
 * Card property list that can add text entries directly: each Add asks the base list for a new
 * property through its factory, fills in the text and, if given, the preferred flag, and then
 * appends it.
 */
namespace GalsaZa.Collab.Card
{
    using System;
    using System.Collections.Generic;

    public class TextPropertyList<T>
        : CardPropertyList<T>,
        ITextPropertyList<T>
        where T : class, ITextMultiProperty
    {
        // ====================================================
        // Initialization
        // ----------------------------------------------------

        internal TextPropertyList(IList<IRawProperty> items, Func<IRawProperty, T> createPropertyMethod, IComponent component)
            : base(items, createPropertyMethod, component)
        {
        }

        internal TextPropertyList(Func<IRawProperty, T> createPropertyMethod, IComponent component)
            : base(createPropertyMethod, component)
        {
        }

        // ====================================================
        // Methods
        // ----------------------------------------------------

        public void Add(string itemText)
        {
            // The new item is filled in before base.Add, so it enters the list with its text
            // already set.
            T item = this.CreateProperty();
            ((ITextProperty)item).Text = itemText;
            base.Add(item);
        }

        /// <summary>
        /// Same as Add(string), and also sets the preferred flag.
        /// </summary>
        public void Add(string itemText, bool isPrefered)
        {
            T item = this.CreateProperty();
            ((ITextProperty)item).Text = itemText;
            ((ICardMultiProperty)item).IsPrefered = isPrefered;
            base.Add(item);
        }
    }
}
