/*
 * Base for vCard components: every instance is created with the component name "VCARD", and the
 * helpers wrap the properties of one name in a typed list view (card, media or text). Each list
 * gets the result of base.a for that name, a factory that turns each raw property into a typed
 * wrapper, and this component as owner. The Get methods only forward to the matching Create
 * methods, so each call builds a new list object.
 */
using System;
using GalsaZa.Collab;
using GalsaZa.Collab.Card;
using CalendarValues;

namespace Actions
{
    internal abstract class VCardComponentBase : ComponentBase
    {
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public VCardComponentBase()
            : base(ComponentName)
        {
        }
        protected ICardPropertyList<TProperty> CreateCardPropertyList<TProperty>(string name, Func<IRawProperty, TProperty> factory) where TProperty : class, ICardMultiProperty
        {
            return new CardPropertyList<TProperty>(base.a(name), factory, this);
        }

        protected IMediaPropertyList<TProperty> CreateMediaPropertyList<TProperty>(string name, Func<IRawProperty, TProperty> factory) where TProperty : class, IMediaMultiProperty
        {
            return new MediaPropertyList<TProperty>(base.a(name), factory, this);
        }

        protected ITextPropertyList<TProperty> CreateTextPropertyList<TProperty>(string name, Func<IRawProperty, TProperty> factory) where TProperty : class, ITextMultiProperty
        {
            return new GalsaZa.Collab.Card.TextPropertyList<TProperty>(base.a(name), factory, this);
        }

        protected ICardPropertyList<TProperty> GetPropertyList<TProperty>(string name, Func<IRawProperty, TProperty> factory) where TProperty : class, ICardMultiProperty
        {
            return CreateCardPropertyList(name, factory);
        }

        protected IMediaPropertyList<TProperty> GetMediaPropertyList<TProperty>(string name, Func<IRawProperty, TProperty> factory) where TProperty : class, IMediaMultiProperty
        {
            return CreateMediaPropertyList(name, factory);
        }

        protected ITextPropertyList<TProperty> GetTextPropertyList<TProperty>(string name, Func<IRawProperty, TProperty> factory) where TProperty : class, ITextMultiProperty
        {
            return CreateTextPropertyList(name, factory);
        }

        /// <summary>
        /// Unlike the named overload, this builds the card list from only the factory and owner,
        /// with no name and no base.a call.
        /// </summary>
        protected ICardPropertyList<TProperty> CreateCardPropertyList<TProperty>(Func<IRawProperty, TProperty> factory) where TProperty : class, ICardMultiProperty
        {
            return new CardPropertyList<TProperty>(factory, this);
        }

        public static readonly string ComponentName = "VCARD";
    }
}
