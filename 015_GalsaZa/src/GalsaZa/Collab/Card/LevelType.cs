namespace GalsaZa.Collab.Card
{
	using System.ComponentModel;

	/// <summary>
	/// Indicates the level of a particular value.
	/// </summary>
	public class LevelType : ExtendibleEnum
	{
		[EditorBrowsable(EditorBrowsableState.Never)]
		public LevelType() { }

		/// <summary>
		/// The number defaults to -1 for names that have no predefined value.
		/// </summary>
		public LevelType(string name, int number = -1) : base(name, number) { }
	
		/// <summary>
		/// A high level of interest, quality, preferences, etc.
		/// </summary>
		[Values("HIGH", 1)]
		public static LevelType High
		{
			// Each access returns a new instance. The numbers 1, 2 and 3 run in sequence, so they
			// do not combine as bits.
			get { return new LevelType("HIGH", 1); }
		}

		/// <summary>
		/// A medium level of interest, quality, preferences, etc.
		/// </summary>
		[Values("MEDIUM", 2)]
		public static LevelType Medium
		{
			get { return new LevelType("MEDIUM", 2); }
		}

		/// <summary>
		/// A low level of interest, quality, preferences, etc.
		/// </summary>
		[Values("LOW", 3)]
		public static LevelType Low
		{
			get { return new LevelType("LOW", 3); }
		}
	}
}
