/*
 * Adapts a raw property to the calendar IAction interface. The property's text serves as the
 * action name when read and when written.
 */
using System;
using GalsaZa.Collab;
using GalsaZa.Collab.Calendar;

namespace Actions
{
    internal class ActionProperty : BaseProperty, GalsaZa.Collab.Calendar.IAction
    {
        IRawProperty raw;

        private ActionProperty(IRawProperty raw)
            : base(raw)
        {
            this.raw = raw;
        }

        /// <summary>
        /// Returns null for a null raw property instead of wrapping it.
        /// </summary>
        public static ActionProperty Wrap(IRawProperty raw)
        {
            return raw == null ? null : new ActionProperty(raw);
        }


        ActionType GalsaZa.Collab.Calendar.IAction.Action
        {
            get
            {
                return new ActionType(Text, -1);
            }
            set
            {
                // A null action stores an empty string and does not remove the property.
                this.Text = value != null ? value.Name : String.Empty;
            }
        }
    }
}
