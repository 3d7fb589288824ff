/*
 * A COMMENT property that relies on ParameterizedProperty for its text and parameters; Create
 * returns null when it is given a null raw property.
 */
namespace CalendarModel
{
	using Actions;
	using GalsaZa.Collab;
	using GalsaZa.Collab.Calendar;
	
	/// <summary>
	/// Represents iTip COMMENT property.
	/// </summary>
	internal class CommentProperty : ParameterizedProperty, IComment, IAltRepParam, ILanguage, IProperty, ITextProperty
	{
		private IRawProperty m_prop;

		private CommentProperty(IRawProperty prop) : base(prop)
		{
			m_prop = prop;
		}

		public static CommentProperty Create(IRawProperty prop)
		{
			return prop == null ? null : new CommentProperty(prop);
		}
	}
}
