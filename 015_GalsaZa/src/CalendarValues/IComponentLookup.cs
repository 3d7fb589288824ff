/*
 * Looks up validation rules by component, property and parameter name.
 */
using System.Collections.Generic;
using System.Linq;

namespace CalendarValues
{
    internal interface IComponentLookup
    {
        IEnumerable<ValidationRule> Lookup(string componentName, string propertyName, string parameterName);
    }
}
