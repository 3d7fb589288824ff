/*
 * Exposes a CATEGORIES property as a string array that is passed straight to and from the raw
 * property's ListValue. Parameters such as LANGUAGE are inherited, and Create returns null for a
 * null raw property.
 */
namespace CalendarModel
{
	using Actions;
	using GalsaZa.Collab;
	using GalsaZa.Collab.Calendar;
	
	/// <summary>
	/// Represents iTip CATEGORIES property.
	/// </summary>
	internal class CategoriesProperty : ParameterizedProperty, ICategories, ITextProperty, IProperty, ILanguage
	{
		protected CategoriesProperty(IRawProperty prop) : base(prop)
		{
		}

		public static CategoriesProperty Create(IRawProperty prop)
		{
			return prop == null ? null : new CategoriesProperty(prop);
		}

		/// <summary>
		/// CATEGORIES iTip property.
		/// </summary>
		public string[] Categories
		{
			get
			{
				return this.Raw.ListValue; 
			}
			set
			{
				this.Raw.ListValue = value;
			}
		}
	}
}
