namespace GalsaZa.Collab.Card
{
	using System.ComponentModel;

	/// <summary>
	/// The type of geographic location.
	/// </summary>
	public class LocationType4 : ExtendibleEnum
	{
		[EditorBrowsable(EditorBrowsableState.Never)]
		public LocationType4() { }

		/// <summary>
		/// The number defaults to -1 for names that have no predefined value.
		/// </summary>
		public LocationType4(string name, int number = -1) : base(name, number) { }
	
		/// <summary>
		/// Private Home Address.
		/// </summary>
		[Values("HOME", 1)]
		public static LocationType4 Home
		{
			// Each access returns a new instance. MediaUriProperty converts generic types into
			// this class by name and number.
			get { return new LocationType4("HOME", 1); }
		}

		/// <summary>
		/// Work-related Address.
		/// </summary>
		[Values("WORK", 2)]
		public static LocationType4 Work
		{
			get { return new LocationType4("WORK", 2); }
		}
	}
}
