/*
 * Wraps a raw property as a URI property, and Uri passes straight through to the base Text member
 * without checking the URI. The constructor is private, so IsThisProperty, which returns null for
 * null input, creates every instance.
 */
using System;

namespace CalendarModel
{
    internal class UriPropertyFactory : Actions.BaseProperty, GalsaZa.Collab.IUriProperty, GalsaZa.Collab.ITextProperty, GalsaZa.Collab.IProperty
    {
        private UriPropertyFactory(GalsaZa.Collab.IRawProperty rawProperty)
            : base(rawProperty)
        {
        }

        public static UriPropertyFactory IsThisProperty(GalsaZa.Collab.IRawProperty rawProperty)
        {
            return (rawProperty == null) ? null : new UriPropertyFactory(rawProperty);
        }

        public string Uri
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }
    }
}
