/*
 * Chooses which validation rules run for a property, keyed by component name, version and property
 * name, and lists the properties a component of a given version must carry. GetHandlers first
 * matches the component name case-insensitively, then the exact version string, then looks the
 * property name up in one of three per-version dictionaries through GetHandlersFor. Rule objects
 * are built once per provider when its fields initialize, so the same instances are returned on
 * every call. Any combination not in the tables yields an empty sequence rather than null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalendarValues
{
    internal class HandlerProvider : RuleProviderBase
    {
        /// <summary>
        /// These factory helpers are static because instance field initializers cannot call
        /// instance methods; each call produces a new rule object.
        /// </summary>
        static ValidationRule CreatePreferredPropertyMerger() { return new PreferredPropertyMerger(); }
        /// <summary>
        /// AltIdEnforcer falls back to PreferredPropertyMerger when repeated properties carry no
        /// altid parameter, so both factories end up merging in that case.
        /// </summary>
        static ValidationRule CreateAltIdEnforcer() { return new AltIdEnforcer(); }
        static ValidationRule CreateMissingPropertyAdder() { return new MissingPropertyAdder(); }

        /// <summary>
        /// Gets the rules to be applied to a property of the component in the specified version.
        /// </summary>
        /// <param name="componentName">Name of the component.</param>
        /// <param name="version">vCard version.</param>
        /// <param name="content">Name of the property.</param>
        /// <returns>Enumerable of rules for the property.</returns>
        public IEnumerable<ValidationRule> GetHandlers(string componentName, string version, string content)
        {
            // componentName must not be null, since Equals is called on it. The switch is the if's
            // only statement, so a matched component with an unlisted version falls out of it to
            // the empty result at the end.
            if (componentName.Equals(Actions.VCardComponentBase.ComponentName, StringComparison.InvariantCultureIgnoreCase))
            switch (version)
            {
                // The switch compares version strings exactly and case-sensitively, so " 4.0" or
                // "4" match no case.
                case "4.0":
                    return GetHandlersFor(version40Handlers, content);
                case "3.0":
                    return GetHandlersFor(version30Handlers, content);
                case "2.1":
                    return GetHandlersFor(version21Handlers, content);
            }
            else if (componentName.Equals(Actions.VCalendarComponent.ComponentName, StringComparison.InvariantCultureIgnoreCase))
            switch (version)
            {
                // Calendar components use the same vCard tables, so a calendar property such as
                // PRODID gets the rules listed there.
                case "4.0":
                    return GetHandlersFor(version40Handlers, content);
                case "3.0":
                    return GetHandlersFor(version30Handlers, content);
                case "2.1":
                    return GetHandlersFor(version21Handlers, content);
            }
            // This is reached for unknown component names and for known ones whose version matched
            // no case.
            return Enumerable.Empty<ValidationRule>();
        }

        /// <summary>
        /// Gets mandatory properties per vCard version, see vCard specification.
        /// </summary>
        /// <param name="componentName">Name of the component.</param>
        /// <param name="version">vCard version.</param>
        /// <returns>Enumerable of mandatory properties.</returns>
        public IEnumerable<string> GetAllowedProperties(string componentName, string version)
        {
            // The lists returned here are the mandatory properties named in the summary: 4.0 needs
            // FN, 3.0 needs N and FN, and 2.1 needs N, each together with VERSION.
            if (componentName.Equals(Actions.VCardComponentBase.ComponentName, StringComparison.InvariantCultureIgnoreCase))
            {
                switch (version)
                {
                    case "4.0":
                        return new string[] { "VERSION", "FN" };
                    case "3.0":
                        return new string[] { "VERSION", "N", "FN" };
                    case "2.1":
                        return new string[] { "VERSION", "N" };
                }
            }
            else if (componentName.Equals(Actions.VCalendarComponent.ComponentName, StringComparison.InvariantCultureIgnoreCase))
            {
                // Calendar components get the same list whatever the version.
                return new string[] { "VERSION", "PRODID" };
            }
            return new string[] { "" };
        }

        /// <summary>
        /// All three versions share this method; the dictionary argument is one of the per-version
        /// tables below.
        /// </summary>
        private IEnumerable<ValidationRule> GetHandlersFor(Dictionary<string, IEnumerable<ValidationRule>> deserializers, string propertyName)
        {
            // The lookup uses the dictionary's default comparer, which is ordinal and
            // case-sensitive, so property names must arrive upper-case as the keys are written.
            // For example, "ADR" finds the address validator but "adr" finds nothing.
            if (deserializers.ContainsKey(propertyName))
            {
                return deserializers[propertyName];
            }
            // Unknown property names get an empty sequence, so callers can iterate the result
            // without a null check.
            return Enumerable.Empty<ValidationRule>();
        }

        /// <summary>
        /// Predefined rules per allowed property for vCard 2.1.
        /// </summary>
        Dictionary<string, IEnumerable<ValidationRule>> version21Handlers = new Dictionary<string, IEnumerable<ValidationRule>>()
        {
            {"VERSION", new ValidationRule[] {CreatePreferredPropertyMerger()}},
            {"BEGIN", new ValidationRule[] {CreatePreferredPropertyMerger()}},
            {"END", new ValidationRule[] {CreatePreferredPropertyMerger()}},

            {"N", new ValidationRule[] {CreatePreferredPropertyMerger()}},

            {"BDAY", new ValidationRule[] {CreateAltIdEnforcer()}}, 
            {"ANNIVERSARY", new ValidationRule[] {CreateAltIdEnforcer()}}, 
            {"PRODID", new ValidationRule[] {CreateAltIdEnforcer()}}, 
            {"REV", new ValidationRule[] {CreateAltIdEnforcer()}}, 
            {"UID", new ValidationRule[] {CreateAltIdEnforcer()}},

            {"GEO", new ValidationRule[] { new GeoValidator() } },
            {"ADR", new ValidationRule[] { new AddressComponentValidator(7) }}
        };

        /// <summary>
        /// Predefined rules per allowed property for vCard 3.0.
        /// </summary>
        Dictionary<string, IEnumerable<ValidationRule>> version30Handlers = new Dictionary<string, IEnumerable<ValidationRule>>()
        {
            {"VERSION", new ValidationRule[] {CreatePreferredPropertyMerger()}},
            {"BEGIN", new ValidationRule[] {CreatePreferredPropertyMerger()}},
            {"END", new ValidationRule[] {CreatePreferredPropertyMerger()}},
            {"FN", new ValidationRule[] {CreateMissingPropertyAdder()}},
            {"N", new ValidationRule[] {CreateAltIdEnforcer()}},

            {"BDAY", new ValidationRule[] {CreateAltIdEnforcer()}}, 
            {"ANNIVERSARY", new ValidationRule[] {CreateAltIdEnforcer()}}, 
            {"PRODID", new ValidationRule[] {CreateAltIdEnforcer()}}, 
            {"REV", new ValidationRule[] {CreateAltIdEnforcer()}}, 
            {"UID", new ValidationRule[] {CreateAltIdEnforcer()}},

            {"GEO", new ValidationRule[] { new GeoValidator()} },
            {"ADR", new ValidationRule[] { new AddressComponentValidator(7) }},
        };

        /// <summary>
        /// Predefined rules per allowed property for vCard 4.0.
        /// </summary>
        Dictionary<string, IEnumerable<ValidationRule>> version40Handlers = new Dictionary<string, IEnumerable<ValidationRule>>()
        {
            {"VERSION", new ValidationRule[] {CreatePreferredPropertyMerger()}}, 
            {"BEGIN", new ValidationRule[] {CreatePreferredPropertyMerger()}},
            {"END", new ValidationRule[] {CreatePreferredPropertyMerger()}},
            
            {"FN", new ValidationRule[] {CreateMissingPropertyAdder()}},
            {"KIND", new ValidationRule[] {CreateAltIdEnforcer()}},
            {"N", new ValidationRule[] {CreateAltIdEnforcer()}}, 
            
            {"BDAY", new ValidationRule[] {CreateAltIdEnforcer() }}, 
            {"ANNIVERSARY", new ValidationRule[] {CreateAltIdEnforcer()}},
            {"GENDER", new ValidationRule[] {CreateAltIdEnforcer()}},

            {"PRODID", new ValidationRule[] {CreateAltIdEnforcer()}}, 
            {"REV", new ValidationRule[] {CreateAltIdEnforcer()}}, 
            {"UID", new ValidationRule[] {CreateAltIdEnforcer()}},
            
            {"GEO", new ValidationRule[] { new GeoValidator()} },
            {"ADR", new ValidationRule[] { new AddressComponentValidator(7) }}, 
        };
    }
}
