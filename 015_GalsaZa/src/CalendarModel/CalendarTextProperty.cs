/*
 * A text property whose value and parameters come entirely from ParameterizedProperty and
 * BaseProperty; it adds only construction.
 */
namespace CalendarModel
{
	using Actions;
	using GalsaZa.Collab;
	using GalsaZa.Collab.Calendar;
	
	/// <summary>
	/// Represents an iTip text property.
	/// </summary>
	internal class CalendarTextProperty : ParameterizedProperty, ICalText, IAltRepParam, ILanguage, IProperty, ITextProperty
	{
		/// <summary>
		/// This leaves the raw property unset, so Init must run before Raw is read.
		/// </summary>
		public CalendarTextProperty()
		{
		}

		protected CalendarTextProperty(IRawProperty prop) : base(prop)
		{
		}

		public static CalendarTextProperty Create(IRawProperty prop)
		{
			return prop == null ? null : new CalendarTextProperty(prop);
		}
	}
}
