/*
 * Guarantees a component has an entry for a property name by adding an empty list under that name
 * when no entry exists.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaZa.Collab;

namespace CalendarValues
{
    internal class MissingPropertyAdder : ValidationRule
    {
        public void Validate(IComponent component, string propertyName) { EnsureProperty(component, propertyName); }

        public void EnsureProperty(IComponent component, string propertyName)
        {
            //if there is no such property let's create it.
            if (!component.Properties.Any(x => x.Key == propertyName))
            {
                // An existing entry, even an empty one, is left alone. The new entry holds no
                // properties, so only the name's presence is ensured.
                IList<IRawProperty> list = new List<IRawProperty>();
                KeyValuePair<string, IList<IRawProperty>> new_property = new KeyValuePair<string, IList<IRawProperty>>(propertyName, list);
                component.Properties.Add(new_property);
            }
        }
    }
}
