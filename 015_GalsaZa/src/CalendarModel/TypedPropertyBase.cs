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
    internal class TypedPropertyBase<T> : ICardMultiProperty2, ICardMultiProperty, IProperty, ICardProperty2, ILanguage, ITextProperty, ITypedProperty<T>, IFormattedName2, IFormattedName, ITextMultiProperty, INote2, INote, ITimeZone2, ITimeZone, IGeo2, IGeo, ITitle2, ITitle, IRole2, IRole, IMailer2, IProfile2, ITextProperty2
        where T : ExtendibleEnum, new()
    {
        /// <summary>
        /// The wrapper holds a reference to the raw property, so every read and write below goes
        /// straight to the card's own parameter store rather than to a copy.
        /// </summary>
        protected IRawProperty rawProperty;
        /// <summary>
        /// Stays null when the single-argument constructor is used, so Types then returns null for
        /// a property with no declared types.
        /// </summary>
        protected T[] defaultTypes;
        
	    /// <summary>
		/// Gets or sets dav component that this property belongs to.
		/// This is set automatically when you add a property to component.
	    /// </summary>
		public IComponent Container { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="TypedPropertyBase{T}"/> class
        /// </summary>
        /// <param name="prop">Raw property that this typed wrapper points to.</param>
        protected TypedPropertyBase(IRawProperty prop)
        {
            if (prop == null) throw new System.ArgumentNullException("prop");
            this.rawProperty = prop;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TypedPropertyBase{T}" /> class
        /// </summary>
        /// <param name="prop">Raw property that this typed wrapper points to.</param>
        /// <param name="defaultTypesList">The default types list, that will be used if property doesn't declare any TYPE.</param>
        protected TypedPropertyBase(IRawProperty prop, params T[] defaultTypesList)
        {
            if (prop == null) throw new System.ArgumentNullException("prop");
            this.rawProperty = prop;

            if (defaultTypesList == null) throw new System.ArgumentNullException("defaultTypesList");
            this.defaultTypes = defaultTypesList;
        }



        /// <summary>
		/// Removes property from DAV component.
		/// </summary>
        /// <exception cref="InvalidOperationException">This property has no parent to be deleted from.</exception>
        public virtual void Remove()
        {
            if (this.Container == null) throw new InvalidOperationException("This property has no parent to be deleted from");

            // First throws InvalidOperationException if no entry of the container holds this raw
            // property, for example when the wrapper was given a container it was never added to.
            KeyValuePair<string, IList<IRawProperty>> p = this.Container.Properties.First(c => true == Equals(c));

            p.Value.Remove(this.RawProperty);
            // A name whose last value was just removed is dropped from the container entirely, so
            // the component never keeps an empty list under a property name.
            if (p.Value.Count == 0)
            {
                this.Container.Properties.Remove(p.Key);
            }
        }


        /// <summary>
        /// Raw property that this typed wrapper points to.
        /// </summary>
        /// <value>The raw property.</value>
        public virtual IRawProperty RawProperty { get { return rawProperty; } }

        public IRawProperty GetRawProperty() { return RawProperty; }

        public T[] GetTypes() { return Types; }

        public void SetTypes(T[] types) { Types = types; }

        public IComponent GetContainer() { return Container; }

        public void SetContainer(IComponent container) { Container = container; }


        /// <summary>
        /// Creates a new instance of this class and returns it from an existing raw property.
        /// </summary>
        /// <param name="prop">Raw property that this typed wrapper points to.</param>
        /// <returns></returns>
		public static TypedPropertyBase<T> Create(IRawProperty prop)
        {
            // A null raw property gives a null wrapper instead of the exception the constructor
            // would throw.
            return prop == null ? null : new TypedPropertyBase<T>(prop);
        }


        /// <summary>
        /// Creates a new instance of this class and returns it from an existing raw property.
        /// </summary>
        /// <param name="prop">Raw property that this typed wrapper points to.</param>
        /// <param name="container">The component this property belongs to.</param>
        /// <returns></returns>
		public static TypedPropertyBase<T> CreateWithContainer(IRawProperty prop, IComponent container)
        {
            if (prop == null) return null;
            TypedPropertyBase<T> m = new TypedPropertyBase<T>(prop);
            m.Container = container;
            return m;
        }

        /// <summary>
        /// Creates a new instance of this class, returns it from an existing raw property, sets default types.
        /// </summary>
        /// <param name="prop">Raw property that this typed wrapper points to.</param>
        /// <param name="defaultTypesList">The default types list.</param>
        /// <returns></returns>
		public static TypedPropertyBase<T> CreateWithDefaults(IRawProperty prop, T[] defaultTypesList)
        {
            // Unlike Create, this passes null straight through, so a null property or a null
            // default list throws ArgumentNullException.
            return new TypedPropertyBase<T>(prop, defaultTypesList);
        }


        /// <summary>
        /// Initializes the object after a new instance is created (when the object is created from
        /// <see cref="Create(IRawProperty)" /> method).
        /// </summary>
        public void Init()
        {
            // No need to initialize anything for multi property.
        }


        /// <summary>
        /// Indicates that this is a prefered property.
        /// If the same property has only one (e.g. one phone number) instance, this method should return true.
        /// </summary>
        public virtual bool IsPrefered
        {
            get
            {
                // The nameless parameter holds bare values such as PREF that were written without
                // a parameter name; PREF is matched case-insensitively.
                IList<string> types = this.RawProperty.Parameters[""].ToList(); // Take parameter list without name.
                foreach (string type in types)
                    if (type.Equals("PREF", StringComparison.InvariantCultureIgnoreCase)) return true;

                return false;
            }
            set
            {
                // Works on a list copy; nothing reaches the raw property until the assignment at
                // the end of the setter.
                IList<string> types = this.RawProperty.Parameters[""].ToList(); // Take parameter list without name.
                // Remove PREF-parameter from parameter list.
                foreach (string type in types)
                {
                    if (type.Equals("PREF", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Returning here leaves the parameters untouched and skips
                        // ClearOtherPreferred, so setting true twice does not clear the other
                        // properties again.
                        if (value == true)
                        {
                            // Do not add if already exists.
                            return;
                        }
                        else
                        {
                            // Remove if exists
                            types.Remove(type);
                            // Only the first PREF is removed; the break is also required because
                            // removing from a list while a foreach walks it would throw on the
                            // next step.
                            break;
                        }
                    }
                }

                // Add PREF-parameter to parameter list (if this is a primary property).
                if (value == true)
                {
                    types.Add("PREF");
                    // Preference is exclusive: every other property of this card that shares a
                    // container list loses its PREF parameter.
                    ClearOtherPreferred();
                }

                // Save changes.
                this.RawProperty.Parameters[""] = types;
            }
        }

        /// <summary>
        /// Gets or sets text value of the property
        /// </summary>
	    string ITextProperty.Text { get { return TextValue; } set { TextValue = value; } }

	    public virtual string TextValue
	    {
		    get { return this.RawProperty.TextValue; }
		    set 
		    {
                if (value == null)
                {
                    // Assigning null deletes the whole property from its container, and throws
                    // InvalidOperationException when there is no container.
                    this.Remove();
                }
                else
                {
                    this.RawProperty.TextValue = value;
                }
		    }
	    }

        /// <summary>
        /// Gets or sets type parameter of the property.
        /// </summary>
		public virtual T[] Types
        {
            get
            {
                // Convert string value to a list of enum values.
                IList<T> types = new List<T>();

                // Some properties may have parameter ""=PREF, e.g: text-multi.
                // In this case an empty string is returned as type, we need to ignore it.
                List<string> typeList = this.RawProperty.Parameters[""].ToList(); // Take parameter list without name.

                // TYPE values are appended after the nameless ones, so the returned array lists
                // the bare types first.
                IEnumerable<string> typeParameter = this.RawProperty.Parameters["TYPE"];
                if (typeParameter != null)
                {
                    typeList.AddRange(typeParameter);
                }
                
                foreach (string type in typeList)
                {
                    // PREF is a flag rather than a type, so it never shows up in the returned
                    // array.
                    if (type.Equals("PREF", StringComparison.InvariantCultureIgnoreCase)) continue;

                    T t = new T();
                    t.Name = type;
                    types.Add(t);
                }
                // With no real types the default array itself is returned, not a copy, so a caller
                // who changes it changes the defaults of this wrapper.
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

                // Some properties may have parameter ""=PREF, e.g: text-multi,
                // we need to preserver this parameter.
                if (IsPrefered) typesList.Add("PREF");

                foreach (T type in value)
                {
                    typesList.Add(type.Name);
                }
                // Only the nameless parameter is rewritten; any existing TYPE parameter is left as
                // it is, so the getter may still return those values alongside the new ones.
                this.RawProperty.Parameters[""] = typesList;
            }
        }


        /// <summary>
        /// Gets or sets the language of the contact.
        /// https://tools.ietf.org/search/rfc2425#section-5.8.1.1 (language [RFC 2425, Section 5.8.1])
        /// https://tools.ietf.org/html/rfc6868 (parameter values for use in the Vcard specification as style-guide for parameter values [RFC6868]).
        /// https://tools.ietf.org/html/rfc1766 (alpha-2 code [ISO-639]).
        /// </summary>
        /// <value>The language.</value>
        public virtual string Language
        {
            get
            {
                string language = this.RawProperty.Parameters["LANGUAGE"].FirstOrDefault();
                // A missing or empty LANGUAGE parameter reads as en-US, so this getter never
                // returns null or an empty string.
                if (string.IsNullOrEmpty(language)) return "en-US";
                else return language;
            }
            set
            {
                // A null value is stored as a one-element array holding null rather than removing
                // the parameter.
                this.RawProperty.Parameters["LANGUAGE"] = new string[] { value };
            }
        }
        
        /// <summary>
        /// Removes parameter PREF from property that do not represent the prefered property.
        /// </summary>
        protected void ClearOtherPreferred()
        {
            // A property that is not in any component has no other properties to clear.
            if (this.Container == null) return;

            // Collects the raw properties of every container list that holds this property, which
            // is usually just the list for this property's name.
            IEnumerable<IRawProperty> otherProperties = this.Container.Properties
                .Where(current => true == Contains(current))
                .SelectMany(current => current.Value)
                .ToList<IRawProperty>();

            foreach (IRawProperty p in otherProperties)
            {
                // Reference comparison keeps this property's own PREF in place.
                if (p == this.RawProperty) continue;
                // This removes a parameter named PREF, and also PREF stored as a value of the
                // nameless parameter (as the setter above writes it) or of TYPE (as
                // ParameterTypePropertyBase writes it); a parameter left without values goes.
                p.Parameters.Remove("PREF");
                foreach (string name in new[] { "", "TYPE" })
                {
                    IList<string> values = p.Parameters[name];
                    if (!values.Any(v => "PREF".Equals(v, StringComparison.InvariantCultureIgnoreCase))) continue;
                    List<string> rest = values.Where(v => !"PREF".Equals(v, StringComparison.InvariantCultureIgnoreCase)).ToList();
                    if (rest.Count == 0) p.Parameters.Remove(name);
                    else p.Parameters[name] = rest;
                }
            }
        }

        /// <summary>
        /// Indicates whether the first matching element of the dictionary entry is this property.
        /// </summary>
        /// <param name="current">The current element.</param>
        /// <returns></returns>
        private bool Equals(KeyValuePair<string, IList<IRawProperty>> current)
        {
            // True only when this raw property is the first reference-equal match in the entry,
            // which holds for any entry that contains it.
            return current.Value.FirstOrDefault(c => IsItemFromDictionary(c)) == this.RawProperty;
        }

        /// <summary>
        /// Indicates elements from the list.
        /// </summary>
        /// <param name="c">The element in the list.</param>
        /// <returns></returns>
        private bool IsItemFromDictionary(IRawProperty c)
        {
            return c == this.RawProperty;
        }

        /// <summary>
        /// Indicates items the dictionary.
        /// </summary>
        /// <param name="current">The current item.</param>
        /// <returns></returns>
        private bool Contains(KeyValuePair<string, IList<IRawProperty>> current)
        {
            return current.Value.Contains(this.RawProperty);
        }
    }
}
