namespace GalsaZa.Collab.Card
{
	using System.ComponentModel;

	/// <summary>
	/// The kind of object the contact card represents
	/// </summary>
	public class KindsType4 : ExtendibleEnum
	{
		[EditorBrowsable(EditorBrowsableState.Never)]
		public KindsType4() { }

		/// <summary>
		/// The number defaults to -1 for names that have no predefined value.
		/// </summary>
		public KindsType4(string name, int number = -1) : base(name, number) { }
	
		/// <summary>
		/// The contact card represents an individual person.
		/// </summary>
		[Values("INDIVIDUAL", 1)]
		public static KindsType4 Individual
		{
			// Each access builds a new instance, so two reads are never the same reference.
			get { return new KindsType4("INDIVIDUAL", 1); }
		}

		/// <summary>
		/// The contact card represents an organization.
		/// </summary>
		[Values("ORG", 2)]
		public static KindsType4 Organization
		{
			// Numbers 1 to 4 run in sequence rather than as powers of two. Summing them collides:
			// Individual plus Organization gives 3, which is Location.
			get { return new KindsType4("ORG", 2); }
		}

		/// <summary>
		/// The contact card represents a named geographic place.
		/// </summary>
		[Values("LOCATION", 3)]
		public static KindsType4 Location
		{
			get { return new KindsType4("LOCATION", 3); }
		}

		/// <summary>
		/// The contact card represents a group of persons or entities.
		/// </summary>
		[Values("GROUP", 4)]
		public static KindsType4 Group
		{
			get { return new KindsType4("GROUP", 4); }
		}
	}
}
