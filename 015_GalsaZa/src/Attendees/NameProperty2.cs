/*
 * Exposes a structured name property whose raw value is a compound of five components, each an
 * array of strings. The multi-valued getters and setters read or replace one component by index
 * through the raw property. The single-valued ones wrap them, taking the first element or passing
 * a one-element array. The plural setters reject null arrays through ValidateArray, while SetName
 * writes all five components at once without that check. Instances are built by
 * CreateWithContainer, which attaches the owning component.
 */
namespace Attendees
{
    using System.Linq;
    using Actions;
    using GalsaZa.Collab;
    using global::GalsaZa.Collab.Card;

    internal class NameProperty2 : ExtendedPropertyBase<ExtendibleEnum>,
        IName4, IName, ICardMultiProperty, IProperty, ITextProperty, ICardMultiProperty4, ILanguage, ISortAs4,
        IName3, ICardMultiProperty3, ICardProperty3, IName2, ICardMultiProperty2, ICardProperty2
    {
        protected NameProperty2(IRawProperty p)
            : base(p)
        {
        }

        public static NameProperty2 CreateWithContainer(IRawProperty rawProperty, IComponent component)
        {
            // A null raw property yields null rather than an empty wrapper, so callers must check
            // the result.
            if (rawProperty == null) return null;
            NameProperty2 prop = new NameProperty2(rawProperty);
            // The container is attached here, not in the constructor, which takes only the raw
            // property.
            prop.SetContainer(component);
            return prop;
        }

        public void Init()
        {
            // Four semicolons separate five empty components, giving a blank value with one slot
            // for each index 0 to 4 that the accessors below use.
            GetRawProperty().RawValue = new string(';', 4);
        }

        public void SetName(string givenName, string familyName, string additionalName, string prefix, string suffix)
        {
            // Each single string becomes a one-element array, so a null argument becomes an array
            // holding null rather than an empty component.
            SetName(new string[] { givenName }, new string[] { familyName }, new string[] { additionalName }, new string[] { prefix }, new string[] { suffix });
        }

        public void SetName(string[] givenNames, string[] familyNames, string[] additionalNames, string[] prefixes, string[] suffixes)
        {
            // The arrays are stored in parameter order as components 0 to 4, and the whole
            // compound value is replaced; none of them passes through ValidateArray.
            this.GetRawProperty().CompoundValue = new string[][]
                                                {
                                                    givenNames,
                                                    familyNames,
                                                    additionalNames,
                                                    prefixes,
                                                    suffixes
                                                };
        }

        private void ValidateArray(string[] value, string property)
        {
            // Only a null array is rejected; an empty array or one holding null passes unchanged,
            // and the property name is used only in the message.
            if (value == null)
            {
                throw new System.FormatException("Property \"" + property + "\" can not be set to null");
            }
        }

        public string[] GetFamilyNames()
        {
            return this.GetRawProperty().GetCompoundValueComponent(0);
        }

        public void SetFamilyNames(string[] value)
        {
            ValidateArray(value, "FamilyNames");
            // Validation runs first, so a null array throws FormatException before anything is
            // written.
            this.GetRawProperty().SetCompoundValueComponent(0, value);
        }

        public string[] GetGivenNames()
        {
            return this.GetRawProperty().GetCompoundValueComponent(1);
        }

        public void SetGivenNames(string[] value)
        {
            ValidateArray(value, "GivenNames");
            this.GetRawProperty().SetCompoundValueComponent(1, value);
        }

        public string[] GetAdditionalNames()
        {
            return this.GetRawProperty().GetCompoundValueComponent(2);
        }

        public void SetAdditionalNames(string[] value)
        {
            ValidateArray(value, "AdditionalNames");
            this.GetRawProperty().SetCompoundValueComponent(2, value);
        }

        public string[] GetHonorificPrefixes()
        {
            return this.GetRawProperty().GetCompoundValueComponent(3);
        }

        public void SetHonorificPrefixes(string[] value)
        {
            ValidateArray(value, "HonoroficPrefixes");
            this.GetRawProperty().SetCompoundValueComponent(3, value);
        }

        public string[] GetHonorificSuffixes()
        {
            return this.GetRawProperty().GetCompoundValueComponent(4);
        }

        public void SetHonorificSuffixes(string[] value)
        {
            ValidateArray(value, "HonorificSuffixes");
            this.GetRawProperty().SetCompoundValueComponent(4, value);
        }

        public string GetFamilyName()
        {
            // Returns the first family name, or null when the component is empty.
            return this.GetFamilyNames().FirstOrDefault();
        }

        public void SetFamilyName(string value)
        {
            // A null value is wrapped into a one-element array, so it passes validation instead of
            // throwing.
            this.SetFamilyNames(new string[] { value });
        }

        public string GetGivenName()
        {
            return this.GetGivenNames().FirstOrDefault();
        }

        public void SetGivenName(string value)
        {
            this.SetGivenNames(new string[] { value });
        }

        public string GetAdditionalName()
        {
            return this.GetAdditionalNames().FirstOrDefault();
        }

        public void SetAdditionalName(string value)
        {
            this.SetAdditionalNames(new string[] { value });
        }

        public string GetHonorificPrefix()
        {
            return this.GetHonorificPrefixes().FirstOrDefault();
        }

        public void SetHonorificPrefix(string value)
        {
            this.SetHonorificPrefixes(new string[] { value });
        }

        public string GetHonorificSuffix()
        {
            return this.GetHonorificSuffixes().FirstOrDefault();
        }

        public void SetHonorificSuffix(string value)
        {
            this.SetHonorificSuffixes(new string[] { value });
        }
    }
}
