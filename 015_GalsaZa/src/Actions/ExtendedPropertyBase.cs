using System;
using System.Collections.Generic;
using System.Linq;
using GalsaZa.Collab;
using GalsaZa.Collab.Card;

namespace Actions
{
    /// <summary>
    /// Represents a multi-property with vCard 4.0 parameters.
    /// </summary>
    /// <typeparam name="T">An extendable enum.</typeparam>
    /// <seealso cref="GalsaZa.Collab.IProperty" />
    /// <seealso cref="GalsaZa.Collab.Card.ICardMultiProperty" />
    /// <seealso cref="GalsaZa.Collab.ITextProperty" />
    /// <seealso cref="GalsaZa.Collab.Card.ICardPropertyExpertiseLevelParam" />
    /// <seealso cref="GalsaZa.Collab.Card.ICardPropertyLevelParam" />
    /// <seealso cref="GalsaZa.Collab.Card.ICardPropertyIndexParam" />
    /// <seealso cref="GalsaZa.Collab.Card.ITextProperty4" />
    internal abstract class ExtendedPropertyBase<T> : CalendarModel.ParameterTypePropertyBase<T>, ICardMultiProperty4, ICardMultiProperty, IProperty, ICardPropertyExpertiseLevelParam, ICardPropertyLevelParam, ICardPropertyIndexParam, ITextProperty4, ITextProperty, ICardProperty4
        where T : ExtendibleEnum, new()
    {
        protected ExtendedPropertyBase(IRawProperty prop) : base(prop)
        { }
        protected ExtendedPropertyBase(IRawProperty prop, T[] defaultTypesList) : base(prop, defaultTypesList)
        { }
        /// <summary>
        /// Gets or sets the property preference level.
        /// </summary>
        /// <value>
        /// The property preference level.
        /// </value>
        public uint? PreferenceLevel
        {
            get
            {
                // In this form PREF is a named parameter holding a rank such as PREF=1; lower
                // numbers mean more preferred.
                string p = this.RawProperty.Parameters["PREF"].FirstOrDefault();

                uint pref = 0;
                // A missing, empty or non-numeric value, or one above uint.MaxValue, reads as null
                // instead of throwing.
                if (!uint.TryParse(p, out pref)) return null;

                return pref;
            }
            set
            {
                // Setting null keeps the parameter with an empty value rather than removing it, so
                // the getter returns null for it again.
                this.RawProperty.Parameters["PREF"] = new string[] { value.HasValue ? value.ToString() : string.Empty };
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [is set prefered].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [is set prefered]; otherwise, <c>false</c>.
        /// </value>
        [Obsolete("Use PreferenceLevel instead.")]
        public override bool IsPrefered
        {
            get
            {
                string p = this.RawProperty.Parameters["PREF"].FirstOrDefault();

                uint pref = 0;
                // A failed parse leaves pref at 0, so an unreadable rank counts as not preferred.
                uint.TryParse(p, out pref);

                // Only rank 1 counts as preferred; PREF=2 returns false here even though
                // PreferenceLevel reads it as 2.
                return pref == 1; // True if PREF=1
            }
            set
            {
                if (value)
                {
                    // Setting true overwrites any existing rank with 1.
                    this.RawProperty.Parameters["PREF"] = new string[] { "1" };
                    ClearOtherPreferred();
                }
                else
                {
                    // Setting false removes the rank completely, so PreferenceLevel then reads
                    // null.
                    this.RawProperty.Parameters.Remove("PREF");
                }
            }

        }


        /// <summary>
        /// Gets or sets type parameter of the property.
        /// </summary>
        public override T[] Types
        {
            get
            {
                // Every TYPE value, including any PREF, is converted; nothing is filtered here
                // because preference lives in its own parameter in this format.
                string[] types = this.RawProperty.Parameters["TYPE"].ToArray();

                T[] loctyps = new T[types.Length];
                for(int j = 0; j < types.Length; j++)
                {
                    loctyps[j] = new T() { Name = types[j] };
                }
                
                // An empty TYPE list gives the shared default array; loctyps is copied once more
                // by ToArray before being returned.
                if (loctyps.Length == 0) return defaultTypes;
                else return loctyps.ToArray();
            }
            set
            {
                // Replaces the whole TYPE list, so no PREF value is carried over; preference is
                // kept in the separate PREF parameter.
                String[] types = new string[value.Length];
                for(int i = 0; i < value.Length; i++)
                {
                    types[i] = value[i].Name;
                }
                this.RawProperty.Parameters["TYPE"] = types;
            }
        }


        /// <summary>
        /// Gets or sets the property id. This parameter MUST be used to mark equivalent properties.
        /// </summary>
        /// <value>
        /// The property id.
        /// </value>
        public string PropertyId
        {
            get
            {
                return this.RawProperty.Parameters["PID"].FirstOrDefault();
            }
            set
            {
                this.RawProperty.Parameters["PID"] = new string[] { value };
            }
        }

        /// <summary>
        /// Gets or sets the alternative id used to group properties that MUST be presented
        /// together, such as first name and last name.
        /// </summary>
        /// <value>
        /// The alternative id.
        /// </value>
        public string AlternativeId
        {
            get
            {
                return this.RawProperty.Parameters["ALTID"].FirstOrDefault();
            }
            set
            {
                this.RawProperty.Parameters["ALTID"] = new string[] { value };
            }
        }

        /// <summary>
        /// Gets or sets the media type.
        /// </summary>
        /// <value>
        /// The media type.
        /// </value>
        public string MediaType
        {
            get
            {
                return this.RawProperty.Parameters["MEDIATYPE"].FirstOrDefault();
            }
            set
            {
                this.RawProperty.Parameters["MEDIATYPE"] = new string[] { value };
            }
        }

        /// <summary>
        /// Gets or sets the phonetic transcription of the property (e.g. SORT-AS="Stravinskyj, Igor" for
        /// SURNAME="Strawinsky").
        /// </summary>
        /// <value>
        /// The property phonetic transcription.
        /// </value>
        public string PhoneticTranscription
        {
            get
            {
                return this.RawProperty.Parameters["SORT-AS"].FirstOrDefault();
            }
            set
            {
                this.RawProperty.Parameters["SORT-AS"] = new string[] { value };
            }
        }

        /// <summary>
        /// Gets or sets the value of level parameter.
        /// </summary>
        /// <value>
        /// The value of level parameter.
        /// </value>
        public LevelType VCardLevel
        {
            get
            {
                // Unknown is a valid value.
                // When joined a result is "" (empty string), e.g. LEVEL=;GEO="geo:48.85299,2.36885";
                return new LevelType(this.RawProperty.Parameters["LEVEL"].FirstOrDefault(), -1);
            }
            set
            {
                // A null level is written as an empty value instead of removing the parameter.
                this.RawProperty.Parameters["LEVEL"] = new string[] { value != null ? value.Name : string.Empty };
            }
        }

        /// <summary>
        /// Gets or sets the value of level parameter.
        /// </summary>
        /// <value>
        /// The value of level parameter.
        /// </value>
        public ExpertiseLevelType VCardExpertiseLevel
        {
            get
            {
                // Unknown is a valid value.
                // When joined a result is "" (empty string), e.g. LEVEL=;GEO="geo:48.85299,2.36885";
                return new ExpertiseLevelType(this.RawProperty.Parameters["LEVEL"].FirstOrDefault(), -1);
            }
            set
            {
                this.RawProperty.Parameters["LEVEL"] = new string[] { value != null ? value.Name : string.Empty };
            }
        }

        /// <summary>
        /// Gets or sets the index parameter.
        /// </summary>
        /// <value>
        /// The index parameter.
        /// </value>
        public uint Index
        {
            get
            {
                // Convert.ToUInt32 turns a missing parameter (null) into 0, but throws on text
                // that is not a number or is out of range.
                return Convert.ToUInt32(this.RawProperty.Parameters["INDEX"].FirstOrDefault());
            }
            set
            {
                // Assigning 0 is ignored rather than clearing the parameter, so an existing INDEX
                // keeps its value.
                if (value != 0) this.RawProperty.Parameters["INDEX"] = new string[] { value.ToString() }; 
            }
        }
    }
}
