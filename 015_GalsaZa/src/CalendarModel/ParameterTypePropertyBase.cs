using System;
using System.Collections.Generic;
using System.Linq;
using GalsaZa.Collab;
using GalsaZa.Collab.Card;

namespace CalendarModel
{
    /// <summary>
    /// Property that contains list of values (such as phone numbers, texts, image e.t.c).
    /// </summary>
    /// <typeparam name="T">An extendable enum.</typeparam>
    /// <seealso cref="GalsaZa.Collab.IProperty" />
    /// <seealso cref="GalsaZa.Collab.Card.ICardMultiProperty" />
    /// <seealso cref="GalsaZa.Collab.ITextProperty" />
    /// <seealso cref="GalsaZa.Collab.Card.ITypedProperty{T}" />
    /// <seealso cref="GalsaZa.Collab.Card.IFormattedName2" />
    /// <seealso cref="GalsaZa.Collab.Card.IFormattedName" />
    /// <seealso cref="GalsaZa.Collab.Card.ITextMultiProperty" />
    /// <seealso cref="GalsaZa.Collab.Card.INote2" />
    /// <seealso cref="GalsaZa.Collab.Card.INote" />
    /// <seealso cref="GalsaZa.Collab.Card.ITimeZone2" />
    /// <seealso cref="GalsaZa.Collab.Card.ITimeZone" />
    /// <seealso cref="GalsaZa.Collab.ILanguage" />
    /// <seealso cref="GalsaZa.Collab.Card.IGeo2" />
    /// <seealso cref="GalsaZa.Collab.Card.IGeo" />
    /// <seealso cref="GalsaZa.Collab.Card.ITitle2" />
    /// <seealso cref="GalsaZa.Collab.Card.ITitle" />
    /// <seealso cref="GalsaZa.Collab.Card.IRole2" />
    /// <seealso cref="GalsaZa.Collab.Card.IRole" />
    /// <seealso cref="GalsaZa.Collab.Card.IMailer2" />
    /// <seealso cref="GalsaZa.Collab.Card.IProfile2" />
    /// <seealso cref="GalsaZa.Collab.Card.ITextProperty2" />
    internal class ParameterTypePropertyBase<T> : TypedPropertyBase<T>, ICardMultiProperty3, ICardMultiProperty, IProperty, ICardProperty3, ILanguage, IFormattedName3, IFormattedName, ITextMultiProperty, ITextProperty, INote3, INote, ITimeZone3, ITimeZone, IGeo3, IGeo, ITitle3, ITitle, IRole3, IRole, IClass3, IMailer3, ISourceName3, IProfile3, ITextProperty3, IInstantMessenger3
        where T : ExtendibleEnum, new()
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterTypePropertyBase{T}"/> class
        /// </summary>
        /// <param name="prop">Raw property that this typed wrapper points to.</param>
        protected ParameterTypePropertyBase(IRawProperty prop) : base(prop)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterTypePropertyBase{T}" /> class
        /// </summary>
        /// <param name="prop">Raw property that this typed wrapper points to.</param>
        /// <param name="defaultTypesList">The default types list, that will be used if property doesn't declare any TYPE.</param>
        protected ParameterTypePropertyBase(IRawProperty prop, params T[] defaultTypesList) : base(prop, defaultTypesList)
        {
        }

        /// <summary>
        /// Creates a new instance of this class and returns it from an existing raw property.
        /// </summary>
        /// <param name="prop">Raw property that this typed wrapper points to.</param>
        /// <returns></returns>
        public static new ParameterTypePropertyBase<T> Create(IRawProperty prop)
        {
            // A null raw property gives a null wrapper instead of the exception the constructor
            // would throw.
            return prop == null ? null : new ParameterTypePropertyBase<T>(prop);
        }

        /// <summary>
        /// Creates a new instance of this class and returns it from an existing raw property.
        /// </summary>
        /// <param name="prop">Raw property that this typed wrapper points to.</param>
        /// <param name="container">The component this property belongs to.</param>
        /// <returns></returns>
        public static new ParameterTypePropertyBase<T> CreateWithContainer(IRawProperty prop, IComponent container)
        {
            if (prop == null) return null;
            // Creates this subclass rather than the base type, so the TYPE-based overrides below
            // take effect.
            ParameterTypePropertyBase<T> m = new ParameterTypePropertyBase<T>(prop);
            m.Container = container;
            return m;
        }

        /// <summary>
        /// Creates a new instance of this class, returns it from an existing raw property, sets default types.
        /// </summary>
        /// <param name="prop">Raw property that this typed wrapper points to.</param>
        /// <param name="defaultTypesList">The default types list.</param>
        /// <returns></returns>
        public static new ParameterTypePropertyBase<T> CreateWithDefaults(IRawProperty prop, T[] defaultTypesList)
        {
            // A null property or a null default list throws ArgumentNullException.
            return new ParameterTypePropertyBase<T>(prop, defaultTypesList);
        }

        /// <summary>
        /// Indicates that this is a prefered property.
        /// If the same property has only one (e.g. one phone number) instance, this method should return true.
        /// </summary>
        public override bool IsPrefered
        {
            get
            {
                // In this format the flag is kept as a TYPE value, for example TYPE=HOME,PREF,
                // rather than as a bare nameless parameter.
                IList<string> types = this.RawProperty.Parameters["TYPE"].ToList(); // Take TYPE parameter list.
                foreach (string type in types)
                {
                    if (type.Equals("PREF", StringComparison.InvariantCultureIgnoreCase)) return true;
                }
                return false;
            }
            set
            {
                // Works on a list copy; nothing reaches the raw property until the assignment at
                // the end of the setter.
                IList<string> types = this.RawProperty.Parameters["TYPE"].ToList(); // Take TYPE parameter list.
                // Remove PREF-parameter from parameter list.
                foreach(string type in types)
                {
                    if (type.Equals("PREF", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Returning here skips ClearOtherPreferred when the flag is already set.
                        if (value == true)
                        {
                            // Do not add if already exists.
                            return;
                        }
                        else
                        {
                            // Remove if exists
                            types.Remove(type);
                            // Removes only the first PREF; the break also stops the foreach from
                            // continuing over a list it has just changed.
                            break;
                        }
                    }
                }

                // Add PREF-parameter to parameter list (if this is a primary property).
                if (value == true)
                {
                    types.Add("PREF");
                    // Preference stays exclusive among the other properties held in the same
                    // container lists.
                    ClearOtherPreferred();
                }

                // Save changes.
                this.RawProperty.Parameters["TYPE"] = types;
            }
        }

        /// <summary>
        /// Gets or sets type parameter of the property.
        /// </summary>
	    public override T[] Types
        {
            get
            {
                // Convert string value to a list of enum values.
                IList<T> types = new List<T>();

                // PREF may be stored among the TYPE values, we need to ignore it.
                IList<string> typeList = this.RawProperty.Parameters["TYPE"].ToList(); // Take TYPE parameter list.

                foreach(string type in typeList)
                {
                    // PREF is filtered out so it is not turned into a type value.
                    if (type.Equals("PREF", StringComparison.InvariantCultureIgnoreCase)) continue;

                    T t = new T();
                    t.Name = type;
                    types.Add(t);
                }

                // With no non-PREF types the shared default array is returned, and it is null for
                // a wrapper built without defaults.
                if (types.Count == 0)
                {
                    return this.defaultTypes;
                }
                else
                {
                    return types.ToArray();
                }
            }
            set
            {
                // Convert enum list to delimited string.
                IList<string> typesList = new List<string>();

                // PREF may be stored among the TYPE values,
                // we need to preserver this parameter.
                if (IsPrefered) typesList.Add("PREF");

                foreach (T type in value)
                {
                    typesList.Add(type.Name);
                }
                this.RawProperty.Parameters["TYPE"] = typesList;
            }
        }
        /// <summary>
        /// Gets or sets the language of the contact.
        /// https://tools.ietf.org/search/rfc2425#section-5.8.1.1 (language [RFC 2425, Section 5.8.1])
        /// https://tools.ietf.org/html/rfc6868 (parameter values for use in the Vcard specification as style-guide for parameter values [RFC6868]).
        /// https://tools.ietf.org/html/rfc1766 (alpha-2 code [ISO-639]).
        /// </summary>
        /// <value>The language.</value>
        public override string Language
        {
            get
            {
                // Unlike the base class, there is no en-US fallback, so a missing LANGUAGE
                // parameter reads as null.
                return this.RawProperty.Parameters["LANGUAGE"].FirstOrDefault();
            }
            set
            {
                this.RawProperty.Parameters["LANGUAGE"] = new string[] { value };
            }
        }
    }
}
