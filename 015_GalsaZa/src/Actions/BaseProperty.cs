namespace Actions
{
    using System;
    using System.Collections.Generic;
	using System.Linq;
	using GalsaZa.Collab;
	using GalsaZa.Collab.Calendar;

	/// <summary>
	/// Base class for all iTip properties.
	/// </summary>
	internal class BaseProperty : ITextProperty, IProperty, IInteger
	{
		protected IRawProperty RawProperty;

		/// <summary>
		/// Component that holds this property.
		/// </summary>
		public IComponent Component { get; set; }

		IComponent IProperty.Container { get { return Component; } set { Component = value; } }

		IRawProperty IProperty.RawProperty { get { return Raw; } }

		protected BaseProperty()
		{
		}

		protected BaseProperty(IRawProperty prop)
		{
			if(prop == null)
				throw new ArgumentNullException("prop");

			RawProperty = prop;
		}
		
		#region IProperty Members

		/// <summary>
		/// Property object wrapped into icalendar object model.
		/// </summary>
		public virtual IRawProperty Raw
		{
			get
			{
				return RawProperty;
			}
		}

		/// <summary>
		/// Creates this property.
		/// </summary>
		public void Init()
		{
			RawProperty = new DefaultEscapedRawProperty();
		}

		/// <summary>
		/// Removes this property from the parent component.
		/// </summary>
		public virtual void Remove()
		{
            var props = Component.Properties.First(d => d.Value.FirstOrDefault(p => p == Raw) == Raw);
		    props.Value.Remove(Raw);
		    if (props.Value.Count == 0)
		    {
		        Component.Properties.Remove(props.Key);
		    }
		}

		#endregion

		#region ITextProperty Members

		public virtual string Text
		{
			get
			{
				return this.Raw.TextValue;
			}
			set
			{
				this.Raw.TextValue = value;
			}
		}

		#endregion

		#region IInteger Members

		int? IInteger.Value { get { return Integer; } set { Integer = value; } }

		public virtual int? Integer
		{
			get
			{
				int val;
				if (Int32.TryParse(this.Raw.RawValue, out val))
				{
					return val;
				}
				return null;
			}
			set
			{
				this.Raw.RawValue = value.HasValue ? value.Value.ToString() : String.Empty;
			}
		}

		#endregion
	}
}
