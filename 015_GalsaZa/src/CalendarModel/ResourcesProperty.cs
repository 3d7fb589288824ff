/*
 * Exposes a raw property value as a list of resource names through the explicit IResources
 * Resources member. The list is split on every ',' when read and joined with ',' when written.
 * Wrap returns null for a null raw property.
 */
using System;
using System.Linq;

namespace CalendarModel
{
    internal class ResourcesProperty : Actions.ParameterizedProperty, GalsaZa.Collab.Calendar.IResources, GalsaZa.Collab.ITextProperty, GalsaZa.Collab.IProperty, GalsaZa.Collab.ILanguage, GalsaZa.Collab.Calendar.IAltRepParam
    {
        public ResourcesProperty()
        {
        }

        private ResourcesProperty(GalsaZa.Collab.IRawProperty rawProperty)
            : base(rawProperty)
        {
        }

        public static ResourcesProperty Wrap(GalsaZa.Collab.IRawProperty rawProperty)
        {
            return (rawProperty == null) ? null : new ResourcesProperty(rawProperty);
        }

        string[] GalsaZa.Collab.Calendar.IResources.Resources
        {
            get
            {
                // An empty value reads as one empty string, not as an empty array.
                return base.Raw.RawValue.Split(new char[] { ',' });
            }
            set
            {
                base.Raw.RawValue = string.Join(",", value);
            }
        }
    }
}
