using System;
using System.Collections.Generic;
using System.Linq;
using GalsaZa.Collab;

namespace CalendarValues
{
    /// <summary>
    /// Apply the rules for setting new preference for the properties MUST only occur once at the highest level
    /// see property Key in the tables below to find the components this filter should be applied to
    /// </summary>
    internal class PreferredPropertyMerger : ValidationRule
    {
        /// <summary>
        /// Keeps only the PREF-marked values of a repeated property, or the first value when none
        /// is marked. Nothing changes when the property is absent or occurs once.
        /// </summary>
        public void Validate(IComponent component, string propertyName) { MergePreferredProperty(component, propertyName); }

        public void MergePreferredProperty(IComponent component, string propertyName)
        {
            if (component.Properties.Any(x => x.Key == propertyName))
            {
                KeyValuePair<string, IList<IRawProperty>> property = component.Properties.FirstOrDefault(x => x.Key == propertyName);
                if (property.Value.Count > 1)
                {
                    //let's find all properties with PREF parameter first
                    IList<IRawProperty> preferrablePropertiesList = component.Properties.FirstOrDefault(x => x.Key == propertyName).Value;

                    IList<IRawProperty> prefList = new List<IRawProperty>();

                    foreach (IRawProperty property2 in preferrablePropertiesList)
                    {
                        foreach (var param in property2.Parameters)
                        {
                            // The PREF match ignores case, and the break adds each property at
                            // most once even when several of its parameters hold PREF.
                            if (param.Values.Contains("PREF", StringComparer.OrdinalIgnoreCase))
                            {
                                prefList.Add(property2);
                                break;
                            }
                        }
                    }

                    // Without any PREF the first listed value wins, so input order decides which
                    // value survives.
                    if (!prefList.Any())
                    {
                        prefList.Add(property.Value.First());
                    }

                    // The whole key is removed and added back, so the property may move to the end
                    // of the collection.
                    KeyValuePair<string, IList<IRawProperty>> preferableProperty = new KeyValuePair<string, IList<IRawProperty>>(propertyName, prefList);
                    //remove the whole "key"-"data" record from the component properties
                    component.Properties.Remove(property);
                    //add back only the just one preferable property with that type and all other parameters
                    component.Properties.Add(preferableProperty);
                }
            }
        }
    }
}
