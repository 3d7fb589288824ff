/*
 * Represents a vCard agent whose raw value holds either an embedded card, serialized by
 * vFormatter, or plain text. The Card view deserializes the raw value on each read and serializes
 * on each write. Text reads and writes the raw value directly and removes the property when set to
 * null.
 */
using GalsaZa.Collab.Card;
using GalsaZa.Collab;
using System.Linq;

namespace CalendarModel
{
    internal class AgentProperty : TypedPropertyBase<ExtendibleEnum>, IAgent2
    {
        private vFormatter formatter = new vFormatter();

        protected AgentProperty(IRawProperty rawProperty)
            : base(rawProperty)
        {
        }

        public static AgentProperty Create(IRawProperty rawProperty)
        {
            AgentProperty agent = new AgentProperty(rawProperty);
            return agent;
        }

        ICard2 IAgent2.Card
        {
            get
            {
                // Takes the first deserialized item: an empty result gives null, while an item
                // that is not an ICard2 makes the cast throw InvalidCastException.
                return (ICard2)this.formatter.Deserialize(this.GetRawProperty().RawValue).FirstOrDefault();

            }
            set
            {
                this.GetRawProperty().RawValue = this.formatter.Serialize(value);

            }
        }

        string ITextProperty.Text
        {
            get
            {
                return this.GetRawProperty().RawValue;

            }
            set
            {
                if (value == null)
                {
                    this.Remove();
                    return;
                }
                else
                {
                    this.GetRawProperty().RawValue = value;
                    return;
                }

            }
        }

        string ITextMultiProperty.Language
        {
            get
            {
                // Language is the LANGUAGE parameter; the raw value keeps the card or text.
                return this.Language;

            }
            set
            {
                this.Language = value;

            }
        }
    }
}
