using System.Collections.Generic;
using System.Linq;
using GalsaZa.Collab.Card;
using GalsaZa.Collab;

namespace CalendarModel
{
    /// <summary>
    /// Represents a multi-property with any value.
    /// </summary>
    /// <seealso cref="GalsaZa.Collab.Card.IDate2" />
    /// <seealso cref="GalsaZa.Collab.IDate" />
    /// <seealso cref="GalsaZa.Collab.ITextProperty" />
    /// <seealso cref="GalsaZa.Collab.IProperty" />
    /// <seealso cref="GalsaZa.Collab.Card.ICardProperty2" />
    /// <seealso cref="GalsaZa.Collab.ILanguage" />
    internal class DateProperty : TypedPropertyBase<ExtendibleEnum>, IDate2, IDate, ITextProperty, IProperty, ICardProperty2, ILanguage
    {
        CalendarValues.DateValueAccessor date;
        private DateProperty(IRawProperty prop) : base(prop)
        {
            // Date reads and writes go through this accessor, which works on the same raw property
            // as the base wrapper.
            date = new CalendarValues.DateValueAccessor(prop);
        }

        /// <summary>
        /// Creates a new instance of this class and returns it from an existing raw property.
        /// </summary>
        /// <param name="prop">Raw property that this typed wrapper points to.</param>
        /// <param name="container">The component this property belongs to.</param>
        /// <returns></returns>
        public static DateProperty CreateWithContainer(IRawProperty prop, IComponent container)
        {
            if (prop == null) return null;
            DateProperty m = new DateProperty(prop);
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
