/*
 * Builds a name-to-handler dictionary by reflection over the assembly that contains
 * HandlerDiscoverer. The scan picks non-abstract classes that carry TAttribute directly, without
 * inheritance, and uses the selector f to derive each key from the first such attribute. One
 * instance of each class is created through its parameterless constructor. If two classes map to
 * the same key, the one enumerated first by GetTypes is kept.
 */
using GalsaZa.WebDAV.Server.Impl.MethodHandlers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace GalsaZa.WebDAV.Server.Impl.Util
{
    internal static class HandlerDiscoverer
    {
        public static Dictionary<TName, THandler> Discover<THandler, TAttribute, TName>
            (Func<TAttribute, TName> f)
            where THandler : class
            where TAttribute : Attribute
        {
            var handlers = new Dictionary<TName, THandler>();

            var types = typeof(HandlerDiscoverer)
                    .GetTypeInfo().Assembly.GetTypes()
                    .Where(t => t.GetTypeInfo().IsClass 
                  && !t.GetTypeInfo().IsAbstract 
                  && t.GetTypeInfo().GetCustomAttributes(typeof(TAttribute), false).Count() > 0);

            foreach (var t in types)
            {
                try
                {
                    // Any failure, whether in the selector, in instance creation or in the cast to
                    // THandler, is rethrown as a plain Exception. Its message is the type's
                    // namespace and name joined without a separator.
                    var name = f((TAttribute)t.GetTypeInfo().GetCustomAttributes(typeof(TAttribute), false).First());
                    if (handlers.ContainsKey(name)) continue;
                    handlers.Add(name, (THandler)Activator.CreateInstance(t));
                }
                catch (Exception)
                {
                    throw new Exception(t.Namespace + t.Name);
                }
            }
            return handlers;
        }
    }
}
