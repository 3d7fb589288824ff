/*
 * Wraps a raw CLASS property so that its text reads and writes as a ClassificationType. The
 * constructor is private, so Create is the only way in, and Create returns null for a null raw
 * property.
 */
namespace Actions
{
    using System;
	using GalsaZa.Collab;
	using GalsaZa.Collab.Calendar;

	/// <summary>
	/// Represents component CLASS.
	/// </summary>
	internal class ClassificationProperty : BaseProperty, IClassification, ITextProperty, IProperty
	{
		private ClassificationProperty(IRawProperty prop) : base(prop)
		{
		}

		public static ClassificationProperty Create(IRawProperty prop)
		{
			return prop == null ? null : new ClassificationProperty(prop);
		}

		#region IClassification Members

		/// <summary>
		/// Access classification of the component.
		/// </summary>
		ClassificationType IClassification.Value { get { return Classification; } set { Classification = value; } }

		public ClassificationType Classification
		{
			get
			{
				// Null or empty text reads as null, and a null value is written back as an empty
				// string, so the absent case survives a round trip.
				if (String.IsNullOrEmpty(this.Raw.RawValue))
					return null;
				else
					return new ClassificationType(this.Raw.RawValue, -1);
			}
			set
			{
				this.Raw.RawValue = value != null ? value.Name : String.Empty;
			}
		}

		#endregion
	}
}
