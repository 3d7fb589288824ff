using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using GalsaZa.Collab;

namespace GalsaZa.Tests.Collab
{
    /// <summary>
    /// Formatters made behind the licence check: the instance is created without running its
    /// constructor, and the fields the constructor would have set are set here.
    /// </summary>
    internal static class Formatters
    {
        public static T Create<T>() where T : Formatter
        {
            return (T)Create(typeof(T));
        }

        public static Formatter Create(Type type)
        {
            Formatter formatter = (Formatter)RuntimeHelpers.GetUninitializedObject(type);
            FieldInfo resolver = typeof(Formatter).GetField("componentFactory", BindingFlags.Instance | BindingFlags.NonPublic);
            resolver.SetValue(formatter, Activator.CreateInstance(resolver.FieldType, true));
            Set(formatter, "NameParts", "family-name", "given-name", "additional-name", "honorific-prefix", "honorific-suffix");
            Set(formatter, "AddressParts", "post-office-box", "extended-address", "street-address", "locality", "region", "postal-code", "country-name");
            Set(formatter, "GeoParts", "latitude", "longitude");
            Set(formatter, "OrgParts", "organization-name", "organization-unit");
            return formatter;
        }

        private static void Set(Formatter formatter, string name, params string[] value)
        {
            typeof(Formatter).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(formatter, value);
        }
    }
}
