using System;
using System.Linq;
using System.Reflection;

namespace GalsaZa.Collab
{
    /// <summary>
    /// Base of the enum-like type classes. Predefined members are static properties marked with
    /// <see cref="ValuesAttribute"/>; any other name makes an extension value.
    /// </summary>
    public class ExtendibleEnum
    {
        private string name;
        private int number = -1;

        public ExtendibleEnum()
        {
        }

        public ExtendibleEnum(string name, int number = -1)
        {
            this.name = name;
            this.number = number;
        }

        /// <summary>
        /// Gets the text form of the value.
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Gets the number of a predefined value, or -1.
        /// </summary>
        public int Number
        {
            get { return number; }
        }

        /// <summary>
        /// Finds the predefined member of T with the given number.
        /// </summary>
        public static T FromInt<T>(int number) where T : ExtendibleEnum, new()
        {
            ValuesAttribute values = GetValues(typeof(T)).FirstOrDefault(v => v.IntVal == number);
            if (values == null)
                throw new ArgumentOutOfRangeException("number");
            return Create<T>(values.StrVal, values.IntVal);
        }

        /// <summary>
        /// Finds the predefined member of T with the given name, ignoring case.
        /// </summary>
        public static bool TryFromString<T>(string name, out T value) where T : ExtendibleEnum, new()
        {
            ValuesAttribute values = GetValues(typeof(T)).FirstOrDefault(v => string.Equals(v.StrVal, name, StringComparison.OrdinalIgnoreCase));
            value = values == null ? null : Create<T>(values.StrVal, values.IntVal);
            return values != null;
        }

        private static T Create<T>(string name, int number) where T : ExtendibleEnum, new()
        {
            T value = new T();
            value.name = name;
            value.number = number;
            return value;
        }

        private static System.Collections.Generic.IEnumerable<ValuesAttribute> GetValues(Type type)
        {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy)
                .Select(p => p.GetCustomAttribute<ValuesAttribute>())
                .Where(a => a != null);
        }

        public override bool Equals(object obj)
        {
            ExtendibleEnum other = obj as ExtendibleEnum;
            return other != null && string.Equals(name, other.name, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return name == null ? 0 : name.ToUpperInvariant().GetHashCode();
        }

        public override string ToString()
        {
            return name;
        }
    }
}
