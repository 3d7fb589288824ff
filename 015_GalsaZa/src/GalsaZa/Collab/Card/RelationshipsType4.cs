namespace GalsaZa.Collab.Card
{
	using System.ComponentModel;

	/// <summary>
	/// Describes the relationship of a related person
	/// </summary>
	public class RelationshipsType4 : ExtendibleEnum
	{
		[EditorBrowsable(EditorBrowsableState.Never)]
		public RelationshipsType4() { }

		/// <summary>
		/// The number defaults to -1 for names that have no predefined value.
		/// </summary>
		public RelationshipsType4(string name, int number = -1) : base(name, number) { }
	
		/// <summary>
		/// General, non-specific fall back value for relationship.
		/// </summary>
		[Values("CONTACT", 1)]
		public static RelationshipsType4 Contact
		{
			// Every number below is a distinct power of two, from 1 up to 524288 (2 to the 19th).
			// For example, Friend (4) plus Coworker (16) sums to 20, and no sum of two or more
			// values equals a single value.
			get { return new RelationshipsType4("CONTACT", 1); }
		}

		/// <summary>
		/// Relationship with a casual basis that is lower than "friend" in intimacy.
		/// </summary>
		[Values("ACQUAINTANCE", 2)]
		public static RelationshipsType4 Acquaintance
		{
			get { return new RelationshipsType4("ACQUAINTANCE", 2); }
		}

		/// <summary>
		/// Relationship that is friendly and that is not "sweetheart", "date" or "spouse".
		/// </summary>
		[Values("FRIEND", 4)]
		public static RelationshipsType4 Friend
		{
			get { return new RelationshipsType4("FRIEND", 4); }
		}

		/// <summary>
		/// Relationship of having met the other party before.
		/// </summary>
		[Values("MET", 8)]
		public static RelationshipsType4 Met
		{
			get { return new RelationshipsType4("MET", 8); }
		}

		/// <summary>
		/// Relationship arrising from a common profession.
		/// </summary>
		[Values("CO-WORKER", 16)]
		public static RelationshipsType4 Coworker
		{
			// The name contains a hyphen, so it differs from the property name Coworker.
			get { return new RelationshipsType4("CO-WORKER", 16); }
		}

		/// <summary>
		/// Relationship between two people in a same department within an organization.
		/// </summary>
		[Values("COLLEAGUE", 32)]
		public static RelationshipsType4 Colleague
		{
			get { return new RelationshipsType4("COLLEAGUE", 32); }
		}

		/// <summary>
		/// Relationship between peopple that live at the same place.
		/// </summary>
		[Values("CO-RESIDENT", 64)]
		public static RelationshipsType4 Coresident
		{
			// The name contains a hyphen, so it differs from the property name Coresident.
			get { return new RelationshipsType4("CO-RESIDENT", 64); }
		}

		/// <summary>
		/// Relationship between people in a same neighborhood.
		/// </summary>
		[Values("NEIGHBOR", 128)]
		public static RelationshipsType4 Neighbor
		{
			get { return new RelationshipsType4("NEIGHBOR", 128); }
		}

		/// <summary>
		/// Relation in which the person is the child of the related entity.
		/// </summary>
		[Values("CHILD", 256)]
		public static RelationshipsType4 Child
		{
			get { return new RelationshipsType4("CHILD", 256); }
		}

		/// <summary>
		/// Relation in which the person is the parent of the related entity.
		/// </summary>
		[Values("PARENT", 512)]
		public static RelationshipsType4 Parent
		{
			get { return new RelationshipsType4("PARENT", 512); }
		}

		/// <summary>
		/// Relationship between two siblings.
		/// </summary>
		[Values("SIBLING", 1024)]
		public static RelationshipsType4 Sibling
		{
			get { return new RelationshipsType4("SIBLING", 1024); }
		}

		/// <summary>
		/// Marriage relation between the principal person and the object.
		/// </summary>
		[Values("SPOUSE", 2048)]
		public static RelationshipsType4 Spouse
		{
			get { return new RelationshipsType4("SPOUSE", 2048); }
		}

		/// <summary>
		/// Relationship with a relative.
		/// </summary>
		[Values("KIN", 4096)]
		public static RelationshipsType4 Kin
		{
			get { return new RelationshipsType4("KIN", 4096); }
		}

		/// <summary>
		/// Relationship in which the subject is the muse of the related entity.
		/// </summary>
		[Values("MUSE", 8192)]
		public static RelationshipsType4 Muse
		{
			get { return new RelationshipsType4("MUSE", 8192); }
		}

		/// <summary>
		/// Relationship in which the subject has a crush on the related entity.
		/// It is typically implies romantic undertones.
		/// </summary>
		[Values("CRUSH", 16384)]
		public static RelationshipsType4 Crush
		{
			get { return new RelationshipsType4("CRUSH", 16384); }
		}

		/// <summary>
		/// Relationship between two people in a relatively well defined romantic relation.
		/// </summary>
		[Values("DATE", 32768)]
		public static RelationshipsType4 Date
		{
			get { return new RelationshipsType4("DATE", 32768); }
		}

		/// <summary>
		/// Used to express endearment. (Sweetie, Darling)
		/// </summary>
		[Values("SWEETHEART", 65536)]
		public static RelationshipsType4 Sweetheart
		{
			get { return new RelationshipsType4("SWEETHEART", 65536); }
		}

		/// <summary>
		/// Relationship of a principle user and their URI.
		/// </summary>
		[Values("ME", 131072)]
		public static RelationshipsType4 Me
		{
			// 131072 is 2 to the 17th.
			get { return new RelationshipsType4("ME", 131072); }
		}

		/// <summary>
		/// Relationship in which the subject is the agent for the object, 
		/// such as a talent agent or literary agent;
		/// </summary>
		[Values("AGENT", 262144)]
		public static RelationshipsType4 Agent
		{
			get { return new RelationshipsType4("AGENT", 262144); }
		}

		/// <summary>
		/// Used to imply that the subject is a person to be contacted in case of an emergency involving the object 
		/// (can apply to people or organizations).
		/// </summary>
		[Values("EMERGENCY", 524288)]
		public static RelationshipsType4 Emergency
		{
			// The largest number here is 524288, so every combination stays well within int range.
			get { return new RelationshipsType4("EMERGENCY", 524288); }
		}
	}
}
