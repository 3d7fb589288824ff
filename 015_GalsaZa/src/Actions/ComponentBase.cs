using System;
using System.Collections.Generic;
using System.Linq;
using GalsaZa.Collab;

namespace Actions
{
    /// <summary>
    /// Base of every component: it keeps the raw properties by name and the child components by
    /// delimiter, and wraps raw properties into typed properties.
    /// </summary>
    internal abstract class ComponentBase : ICollabObject, IComponent
    {
        public static readonly string VersionPropertyName = "VERSION";

        private readonly string delimiter;
        private readonly IDictionary<string, IList<IRawProperty>> properties = new Dictionary<string, IList<IRawProperty>>(StringComparer.OrdinalIgnoreCase);
        private readonly IDictionary<string, IList<IComponent>> components = new Dictionary<string, IList<IComponent>>(StringComparer.OrdinalIgnoreCase);

        protected ComponentBase(string delimiter)
        {
            this.delimiter = delimiter;
        }

        /// <summary>
        /// Name written on the BEGIN and END lines.
        /// </summary>
        public string Delimiter
        {
            get { return delimiter; }
        }

        public IDictionary<string, IList<IRawProperty>> Properties
        {
            get { return properties; }
        }

        public IDictionary<string, IList<IComponent>> Components
        {
            get { return components; }
        }

        public abstract IRawProperty CreateRawProperty();

        public virtual IComponent CreateCustomComponent(string delimiter)
        {
            return new CalendarValues.DefaultComponent(delimiter);
        }

        public void AddProperty(string propName, IRawProperty prop)
        {
            a(propName).Add(prop);
        }

        /// <summary>
        /// Wraps a new raw property of this component into a text property.
        /// </summary>
        public virtual TProperty CreateProperty<TProperty>() where TProperty : IProperty
        {
            if (typeof(TProperty) == typeof(ITextProperty))
                return (TProperty)(IProperty)CalendarModel.CalendarTextProperty.Create(CreateRawProperty());
            throw new NotSupportedException(typeof(TProperty).Name + " can not be created by " + delimiter);
        }

        public virtual ITextProperty CreateTextProp(string value)
        {
            ITextProperty prop = CreateProperty<ITextProperty>();
            prop.Text = value;
            return prop;
        }

        public ITextProperty Version
        {
            get { return GetVersion(); }
            set { SetVersion(value); }
        }

        /// <summary>
        /// Gets the VERSION property.
        /// </summary>
        public ITextProperty GetVersion()
        {
            return CalendarModel.CalendarTextProperty.Create(GetFirstProperty(VersionPropertyName));
        }

        /// <summary>
        /// Replaces the VERSION property.
        /// </summary>
        public void SetVersion(ITextProperty value)
        {
            SetProperty(VersionPropertyName, value);
        }

        /// <summary>
        /// Gets the raw property list under the name, adding an empty one when there is none.
        /// </summary>
        internal IList<IRawProperty> a(string name)
        {
            IList<IRawProperty> list;
            if (!properties.TryGetValue(name, out list))
            {
                list = new List<IRawProperty>();
                properties.Add(name, list);
            }
            return list;
        }

        /// <summary>
        /// First raw property under the name, or null.
        /// </summary>
        protected IRawProperty GetFirstProperty(string name)
        {
            IList<IRawProperty> list;
            return properties.TryGetValue(name, out list) ? list.FirstOrDefault() : null;
        }

        protected IRawProperty GetRawProperty(string name)
        {
            return GetFirstProperty(name);
        }

        protected IRawProperty GetSingleProp(string name)
        {
            return GetFirstProperty(name);
        }

        protected void SetProp(string name, IProperty value)
        {
            SetProperty(name, value);
        }

        protected IList<IRawProperty> GetPropertyList(string name)
        {
            return a(name);
        }

        protected void SetSingleProperty(string name, IProperty value)
        {
            SetProperty(name, value);
        }

        /// <summary>
        /// Replaces all properties under the name with this one; null removes them.
        /// </summary>
        protected void SetProperty(string name, IProperty value)
        {
            properties.Remove(name);
            if (value == null) return;
            value.Container = this;
            a(name).Add(value.RawProperty);
        }

        protected string GetPropertyValue(string name)
        {
            IRawProperty raw = GetFirstProperty(name);
            return raw == null ? null : raw.TextValue;
        }

        protected void SetPropertyValue(string name, string value)
        {
            properties.Remove(name);
            if (value == null) return;
            IRawProperty raw = CreateRawProperty();
            raw.TextValue = value;
            a(name).Add(raw);
        }
    }
}
