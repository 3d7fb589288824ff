namespace Actions
{
	using System;
	using GalsaZa.Collab;
	using GalsaZa.Collab.Calendar;

	/// <summary>
	/// Represent iTIP properties that require integer value.
	/// </summary>
	internal class IntegerProperty : BaseProperty, IInteger, IProperty
	{
		protected IntegerProperty(IRawProperty prop) : base(prop)
		{
		}

		public static IntegerProperty Create(IRawProperty prop)
		{
			return prop == null ? null : new IntegerProperty(prop);
		}

		#region IInteger Members

		/// <summary>
		/// Access the integer value of the property.
		/// </summary>
		int? IInteger.Value { get { return Integer; } set { Integer = value; } }

		public new int? Integer
		{
			get
			{
				int value;
				if (!Int32.TryParse(this.Text, out value))
					return null;
				else
					return value;
			}
			set
			{
				if (value.HasValue)
					this.Raw.RawValue = value.Value.ToString();
				else
					this.Raw.RawValue = String.Empty;
			}
		}
        #endregion
	}
}
