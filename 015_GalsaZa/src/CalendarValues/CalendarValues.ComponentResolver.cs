/*
 * Turns a component name and value into a component object: the card component name goes to the
 * card factory, any other name to the calendar factory, and a DefaultComponent carrying the name
 * is the fallback when that factory returns null.
 */
namespace CalendarValues {
    internal class ComponentResolver {
        public virtual GalsaZa.Collab.IComponent ResolveComponent(string componentName, string componentValue, GalsaZa.Collab.IComponent component) {
            // The name match ignores case under the invariant culture, so any casing of the card
            // name takes this branch.
            if (componentName.Equals(Actions.VCardComponentBase.ComponentName, System.StringComparison.InvariantCultureIgnoreCase)) {
                return GalsaZa.Collab.Card.CardFactory.CreateCardForVersion(componentValue);
            }
            GalsaZa.Collab.IComponent retVal = GalsaZa.Collab.Calendar.CalendarFactory.CreateComponent(componentName, componentValue, component);
            if (retVal != null) {
                return retVal;
            }
            return new DefaultComponent(componentName);
        }
    }
}
