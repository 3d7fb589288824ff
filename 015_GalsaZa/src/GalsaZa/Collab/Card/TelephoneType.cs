namespace GalsaZa.Collab.Card
{
	using System.ComponentModel;

	/// <summary>
	/// Types of telephone numbers
	/// </summary>
	public class TelephoneType : ExtendibleEnum
	{
		[EditorBrowsable(EditorBrowsableState.Never)]
		public TelephoneType() { }

		/// <summary>
		/// The number defaults to -1 for names that have no predefined value.
		/// </summary>
		public TelephoneType(string name, int number = -1) : base(name, number) { }
	
		/// <summary>
		/// Relates to the private/home telephone number
		/// </summary>
		[Values("HOME", 1)]
		public static TelephoneType Home
		{
			// The numbers are distinct powers of two from 1 to 16384. For example, Home (1) plus
			// Cell (256) sums to 257. Each access returns a new instance.
			get { return new TelephoneType("HOME", 1); }
		}

		/// <summary>
		/// Related to the work telephone number
		/// </summary>
		[Values("WORK", 2)]
		public static TelephoneType Work
		{
			get { return new TelephoneType("WORK", 2); }
		}

		/// <summary>
		/// A telephone number that has the capability to receive sms text messages.
		/// </summary>
		[Values("TEXT", 4)]
		public static TelephoneType Text
		{
			get { return new TelephoneType("TEXT", 4); }
		}

		/// <summary>
		/// A telecommunications device for people with hearing or speech difficulties.
		/// </summary>
		[Values("TEXTPHONE", 8)]
		public static TelephoneType TextPhone
		{
			get { return new TelephoneType("TEXTPHONE", 8); }
		}

		/// <summary>
		/// A personal communication services telephone number.
		/// </summary>
		[Values("PCS", 16)]
		public static TelephoneType Pcs
		{
			get { return new TelephoneType("PCS", 16); }
		}

		/// <summary>
		/// Voice enabled telephone number 
		/// </summary>
		[Values("VOICE", 32)]
		public static TelephoneType Voice
		{
			get { return new TelephoneType("VOICE", 32); }
		}

		/// <summary>
		/// This telephone number supports fax transmissions.
		/// </summary>
		[Values("FAX", 64)]
		public static TelephoneType Fax
		{
			get { return new TelephoneType("FAX", 64); }
		}

		/// <summary>
		/// The telephone number has voice messaging support.
		/// </summary>
		[Values("MSG", 128)]
		public static TelephoneType VoiceMsg
		{
			// The wire name is MSG, while the property is named VoiceMsg.
			get { return new TelephoneType("MSG", 128); }
		}

		/// <summary>
		/// A mobile telephone.
		/// </summary>
		[Values("CELL", 256)]
		public static TelephoneType Cell
		{
			get { return new TelephoneType("CELL", 256); }
		}

		/// <summary>
		/// A pager number. A person can be reached by passing their caller with a page and the caller may be expected 
		/// to respond to their return message via some other means. A page can be sent with voice or by text. The 
		/// nature of a pager depends on the service provider being utilized.
		/// </summary>
		[Values("PAGER", 512)]
		public static TelephoneType Pager
		{
			get { return new TelephoneType("PAGER", 512); }
		}

		/// <summary>
		/// Telephone number for Bulletin Board service.
		/// </summary>
		[Values("BBS", 1024)]
		public static TelephoneType Bbs
		{
			get { return new TelephoneType("BBS", 1024); }
		}

		/// <summary>
		/// This telephone number is the one to use if calling the target by modem is wanted.
		/// </summary>
		[Values("MODEM", 2048)]
		public static TelephoneType Modem
		{
			get { return new TelephoneType("MODEM", 2048); }
		}

		/// <summary>
		/// The telephone number is one that can be called from a car phone.
		/// </summary>
		[Values("CAR", 4096)]
		public static TelephoneType Car
		{
			get { return new TelephoneType("CAR", 4096); }
		}

		/// <summary>
		/// Integrated Services Digital Network.
		/// </summary>
		[Values("ISDN", 8192)]
		public static TelephoneType Isdn
		{
			get { return new TelephoneType("ISDN", 8192); }
		}

		/// <summary>
		/// This telephone number is for video phone.
		/// </summary>
		[Values("VIDEO", 16384)]
		public static TelephoneType Video
		{
			// 16384 is 2 to the 14th, the highest bit used here.
			get { return new TelephoneType("VIDEO", 16384); }
		}
	}
}
