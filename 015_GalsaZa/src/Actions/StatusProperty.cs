/*
 * Maps a raw STATUS property's text to a StatusType and back; Create returns null for a null raw
 * property.
 */
namespace Actions
{
	using GalsaZa.Collab;
	using GalsaZa.Collab.Calendar;

	/// <summary>
	/// Represents an iTip STATUS property.
	/// </summary>
	internal class StatusProperty : BaseProperty, IStatus, ITextProperty, IProperty
	{
		protected StatusProperty(IRawProperty prop) : base(prop)
		{
		}

		public static StatusProperty Create(IRawProperty prop)
		{
			return prop == null ? null : new StatusProperty(prop);
		}

		#region IStatusType Members

		/// <summary>
		/// Access event's status.
		/// </summary>
		StatusType IStatus.Value { get { return Status; } set { Status = value; } }

		public StatusType Status
		{
			get
			{
				// Null or empty text reads as null, and a null StatusType is written as an empty
				// string, so both directions agree on the absent case.
				if (string.IsNullOrEmpty(this.Raw.RawValue))
					return null;
				else
					return new StatusType(this.Raw.RawValue, -1);
			}
			set
			{
				this.Raw.RawValue = value != null ? value.Name : string.Empty;
			}
		}

		#endregion
	}
}
