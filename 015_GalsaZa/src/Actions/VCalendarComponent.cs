/*
 * Models a VCALENDAR component on top of ComponentBase. Its CALSCALE and METHOD properties are
 * read and written by name through the base class's property accessors. New raw properties are
 * EscapedRawProperty instances, and custom child components are ComponentBase2 objects carrying
 * the given name.
 */
using System;
using GalsaZa.Collab;
using GalsaZa.Collab.Calendar;

namespace Actions
{
    internal class VCalendarComponent : ComponentBase
    {
        public static readonly string ComponentName = "VCALENDAR";
        

        public VCalendarComponent(): base(ComponentName)
        {

        }

        public string GetCalendarScale()
        {
            return GetPropertyValue("CALSCALE");
        }

        public void SetCalendarScale(string value)
        {
            SetPropertyValue("CALSCALE", value);
        }

        public string GetMethod()
        {
            return GetPropertyValue("METHOD");
        }

        public void SetMethod(string value)
        {
            SetPropertyValue("METHOD", value);
        }

        /// <summary>
        /// Every raw property made for this component is an EscapedRawProperty, so
        /// PropertyList.CreateProperty on this component wraps one of those.
        /// </summary>
        public override IRawProperty CreateRawProperty() { return new EscapedRawProperty(); }

        /// <summary>
        /// Creates custom component with specified name. Delimiter string can't be empty.
        /// </summary>
        /// <param name="name">The name of the component to create.</param>
        /// <returns>Custom component.</returns>
        public override IComponent CreateCustomComponent(string name)
        {
            // A name that is null, empty or only whitespace is rejected, so "  " throws just as ""
            // does.
            if (name == null || string.IsNullOrEmpty(name.Trim())) throw new ArgumentException("Delimiter string can't be empty");
            return new ComponentBase2(name);
        }

        public override TProperty CreateProperty<TProperty>()
        {
            return base.CreateProperty<TProperty>();
        }
    }
}
