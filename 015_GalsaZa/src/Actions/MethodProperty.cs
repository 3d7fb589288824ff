/*
 * Wraps a raw property whose text is a method name, reading it as a MethodType and writing the
 * name back; an empty name reads as no method.
 */
using GalsaZa.Collab;
using GalsaZa.Collab.Calendar;

namespace Actions
{
	/// <inheritdoc />
	internal class MethodProperty : BaseProperty, IMethod, ITextProperty, IProperty
	{

		private MethodProperty(IRawProperty prop) : base(prop)
		{}

		/// <exclude />
		public static MethodProperty Create(IRawProperty prop)
        {
			if(prop is null)
            {
				return null;
            }
			return new MethodProperty(prop);
        }

		MethodType IMethod.Method { get { return GetMethod(); } set { SetMethod(value); } }

		public MethodType GetMethod()
		{
			if(string.IsNullOrEmpty(Raw.RawValue)) return null;
			return new MethodType(Raw.RawValue, -1);
		}

		public void SetMethod(MethodType method)
		{
			// A null method is stored as an empty string, which GetMethod then reads back as null.
			Raw.RawValue = method?.Name ?? string.Empty;
		}
	}
}
