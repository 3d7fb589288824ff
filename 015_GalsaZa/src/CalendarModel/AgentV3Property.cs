/*
 * Agent property for the IAgent3 form that also serves IAgent2, so one raw value backs both Card
 * views. Each view reads by deserializing the raw value with vFormatter and casting the first
 * item, and each write replaces the raw value with the serialized card. Text uses the same raw
 * value, so setting Text overwrites any card, and setting it to null removes the property.
 */
using GalsaZa.Collab.Card;
using GalsaZa.Collab;
using System.Linq;

namespace CalendarModel
{
    internal class AgentV3Property : ParameterTypePropertyBase<ExtendibleEnum>, IAgent3, IAgent2
    {
        private vFormatter formatter = new vFormatter();

        protected AgentV3Property(IRawProperty rawProperty)
            : base(rawProperty)
        {
        }

        public static AgentV3Property Create(IRawProperty rawProperty)
        {
            AgentV3Property agent = new AgentV3Property(rawProperty);
            return agent;
        }

        ICard3 IAgent3.Card
        {
            get
            {
                // FirstOrDefault yields null for an empty result; an item of the wrong card type
                // makes the cast throw.
                return (ICard3)this.formatter.Deserialize(this.GetRawProperty().RawValue).FirstOrDefault();

            }
            set
            {
                this.GetRawProperty().RawValue = this.formatter.Serialize(value);

            }
        }

        ICard2 IAgent2.Card
        {
            get
            {
                // The IAgent2 view reads the same raw value, so a card written through IAgent3 is
                // cast to ICard2 here.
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
                // Language is the LANGUAGE parameter, so setting it leaves the agent's card or
                // text in the raw value.
                return this.Language;

            }
            set
            {
                this.Language = value;

            }
        }
    }
}
