using System;
using System.Linq;
using GalsaZa.Collab;

namespace CalendarValues
{
    /// <summary>
    /// Should be applied to the properties must have count property number.
    /// </summary>
    internal class AddressComponentValidator : ValidationRule
    {
        private int _expectedCount;

        public int ExpectedCount
        {
            get { return _expectedCount; }
            set { _expectedCount = value; }
        }

        public AddressComponentValidator(int count)
        {
            ExpectedCount = count;
        }

        public void Validate(IComponent component, string propertyName) { ValidateComponentCount(component, propertyName); }

        public void ValidateComponentCount(IComponent component, string propertyName)
        {
            // The default pair's Value is null when the property is absent.
            IRawProperty rawProperty = component.Properties.FirstOrDefault(x => x.Key == propertyName).Value?.FirstOrDefault();

            if (rawProperty != null)
            {
                // The component count is worked out but never compared with ExpectedCount.
                int length = rawProperty.TextValue.Split(';').Count();
            }
        }
    }
}
