/*
 * Wraps a raw property as an integer calendar property. IsThisProperty returns null for a null raw
 * property and otherwise a new wrapper.
 */
namespace Actions
{
    internal class IntegerProperty2 : BaseProperty, GalsaZa.Collab.Calendar.IInteger, GalsaZa.Collab.IProperty
    {
        private GalsaZa.Collab.IRawProperty rawProperty;

        public IntegerProperty2(GalsaZa.Collab.IRawProperty rawProperty)
            : base(rawProperty)
        {
            // The raw property is also kept in this class's own field.
            this.rawProperty = rawProperty;
        }

        public static IntegerProperty2 IsThisProperty(GalsaZa.Collab.IRawProperty rawProperty)
        {
            return (rawProperty == null) ? null : new IntegerProperty2(rawProperty);
        }
    }
}
