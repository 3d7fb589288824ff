/*
 * Wraps a raw property as a related-to text property with parameters. Wrap returns null for null
 * input, and the public constructor calls the base's parameterless constructor.
 */
namespace CalendarModel
{
    internal class RelatedToProperty : Actions.ParameterizedProperty, GalsaZa.Collab.Calendar.IRelatedTo, GalsaZa.Collab.ITextProperty, GalsaZa.Collab.IProperty
    {
        public RelatedToProperty()
        {
        }

        private RelatedToProperty(GalsaZa.Collab.IRawProperty rawProperty)
            : base(rawProperty)
        {
        }

        public static RelatedToProperty Wrap(GalsaZa.Collab.IRawProperty rawProperty)
        {
            return (rawProperty == null) ? null : new RelatedToProperty(rawProperty);
        }
    }
}
