using System.Linq;
using System.Collections.Generic;
using GalsaZa.Collab;

namespace CalendarValues
{
    /// <summary>
    /// Apply the rule for setting the new property AltId if needed
    /// this filter should be applied to the component, that could contain more than one property with the same name
    /// but with different data. 
    /// </summary>
    internal class AltIdEnforcer : ValidationRule
    {
        /// <summary>
        /// When a repeated property has no ALTID on any value, it is reduced to the preferred
        /// one(s). If any value has an ALTID, all values are kept.
        /// </summary>
        public void Validate(IComponent component, string propertyName) { EnforceAltId(component, propertyName); }

        public void EnforceAltId(IComponent component, string propertyName)
        {
            KeyValuePair<string, IList<IRawProperty>> property = component.Properties.FirstOrDefault(x => x.Key == propertyName);
            IList<IRawProperty> listProperty = property.Value;

            if (listProperty != null)
            {
                if (listProperty.Count > 1)
                {
                    //Find the Parameter with the key "altid" and if it exists do nothing.
                    bool Parameter_altid_exists = false;
                    foreach (IRawProperty p in listProperty)
                    {
                        // This assumes the parameter indexer returns an empty collection rather
                        // than null for a missing key.
                        var params_altid = p.Parameters["altid"];

                        if (params_altid.Count != 0)
                        {
                            Parameter_altid_exists = true;
                            break;
                        }
                    }

                    if (Parameter_altid_exists == false)
                    {
                        new PreferredPropertyMerger().MergePreferredProperty(component, propertyName);
                    }
                }
            }
        }
    }
}
