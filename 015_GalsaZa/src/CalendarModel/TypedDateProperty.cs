using System.Collections.Generic;
using System.Linq;
using GalsaZa.Collab.Card;
using GalsaZa.Collab;

namespace CalendarModel
{
    /// <summary>
    /// Represents a multi-property with any value.
    /// </summary>
    /// <seealso cref="GalsaZa.Collab.Card.IDate3" />
    /// <seealso cref="GalsaZa.Collab.IDate" />
    /// <seealso cref="GalsaZa.Collab.ITextProperty" />
    /// <seealso cref="GalsaZa.Collab.IProperty" />
    /// <seealso cref="GalsaZa.Collab.Card.ICardProperty3" />
    /// <seealso cref="GalsaZa.Collab.ILanguage" />
    /// <seealso cref="GalsaZa.Collab.Card.IDate2" />
    /// <seealso cref="GalsaZa.Collab.Card.ICardProperty2" />
    internal class TypedDateProperty : ParameterTypePropertyBase<ExtendibleEnum>, IDate3, IDate, ITextProperty, IProperty, ICardProperty3, ILanguage, IDate2, ICardProperty2
    {
        CalendarValues.DateValueAccessor date;
        private TypedDateProperty(IRawProperty prop) : base(prop)
        {
            // Date reads and writes go through this accessor, on the same raw property as the base
            // wrapper.
            date = new CalendarValues.DateValueAccessor(prop);
        }

        /// <summary>
        /// Creates a new instance of this class and returns it from an existing raw property.
        /// </summary>
        /// <param name="prop">Raw property that this typed wrapper points to.</param>
        /// <param name="container">The component this property belongs to.</param>
        /// <returns></returns>
        public static TypedDateProperty CreateWithContainer(IRawProperty prop, IComponent container)
        {
            if (prop == null) return null;
            TypedDateProperty m = new TypedDateProperty(prop);
            m.Container = container;
            return m;
        }

        /// <summary>
        /// Value of the contact property casted to date property.
        /// </summary>
        Date IDate.Value { get { return Date; } set { Date = value; } }

        public Date Date
        {
            // The value is parsed on each read, so nothing is cached between the raw text and the
            // Date.
            get { return this.date.Date; }
            set { this.date.Date = value; }
        }

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        /// <value>
        /// The text.
        /// </value>
        public string TextValue
        {
            get { return this.date.Value; }
            set
            {
                if (value == null)
                {
                    // Assigning null deletes the property from its container, and throws when
                    // there is no container.
                    this.Remove();
                }
                else
                {
                    // Writes through the date accessor rather than the raw property, unlike the
                    // base TextValue.
                    this.date.TextValue = value;
                }
            }
        }
    }
}
