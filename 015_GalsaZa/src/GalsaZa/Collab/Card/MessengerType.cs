namespace GalsaZa.Collab.Card
{
	using System.ComponentModel;

	/// <summary>
	/// Type of instant messaging and presence protocol
	/// </summary>
	public class MessengerType : ExtendibleEnum
	{
		[EditorBrowsable(EditorBrowsableState.Never)]
		public MessengerType() { }

		/// <summary>
		/// The number defaults to -1 for names that have no predefined value.
		/// </summary>
		public MessengerType(string name, int number = -1) : base(name, number) { }
	
		/// <summary>
		/// Relates to the private/home network for that particular uri
		/// </summary>
		[Values("HOME", 1)]
		public static MessengerType Home
		{
			// The numbers are distinct powers of two. For example, Work (2) plus Mobile (16) sums
			// to 18 without clashing with any single value.
			get { return new MessengerType("HOME", 1); }
		}

		/// <summary>
		/// Related to the work network for that particular uri
		/// </summary>
		[Values("WORK", 2)]
		public static MessengerType Work
		{
			get { return new MessengerType("WORK", 2); }
		}

		/// <summary>
		/// Used for personal use
		/// </summary>
		[Values("PERSONAL", 4)]
		public static MessengerType Personal
		{
			get { return new MessengerType("PERSONAL", 4); }
		}

		/// <summary>
		/// Used for business use
		/// </summary>
		[Values("BUSINESS", 8)]
		public static MessengerType Business
		{
			get { return new MessengerType("BUSINESS", 8); }
		}

		/// <summary>
		/// Used in connection with a mobile device
		/// </summary>
		[Values("MOBILE", 16)]
		public static MessengerType Mobile
		{
			get { return new MessengerType("MOBILE", 16); }
		}
	}
}
