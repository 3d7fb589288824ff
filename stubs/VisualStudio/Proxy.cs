// Part of the Visual Studio stand-in (Visual Studio can't be had here). Builds objects that
// implement the EnvDTE / shell interfaces the callers hold, handing each call to the member of the
// same name on a plain class of this stand-in; a member that class does not have throws
// NotSupportedException, so only what the callers use is written.
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Castle.DynamicProxy;

namespace VisualStudio.StandIn
{
    public static class Proxy
    {
        static readonly ProxyGenerator generator = new ProxyGenerator();

        /// <summary>An object implementing T (and the other interfaces) whose calls go to target.</summary>
        public static T Of<T>(object target, params Type[] more)
        {
            return (T)generator.CreateInterfaceProxyWithoutTarget(typeof(T), more, new Forwarder(target));
        }

        /// <summary>The plain object behind a proxy made by <see cref="Of"/> (null for other objects).</summary>
        public static object Target(object proxy)
        {
            IProxyTargetAccessor accessor = proxy as IProxyTargetAccessor;
            Forwarder forwarder = accessor == null ? null : accessor.GetInterceptors().OfType<Forwarder>().FirstOrDefault();
            return forwarder == null ? null : forwarder.Target;
        }

        class Forwarder : IInterceptor
        {
            public readonly object Target;

            public Forwarder(object target)
            {
                Target = target;
            }

            public void Intercept(IInvocation invocation)
            {
                MethodInfo called = invocation.Method;
                object[] args = invocation.Arguments;
                MethodInfo method = Target.GetType().GetMethods().FirstOrDefault(m => m.Name == called.Name && Fits(m, called));
                if (method == null && (called.Name.StartsWith("get_") || called.Name.StartsWith("set_")) && args.Length <= 1)
                {
                    // a property of the interface: the property of the same name
                    PropertyInfo property = Target.GetType().GetProperty(called.Name.Substring(4));
                    method = property == null ? null : called.Name.StartsWith("get_") ? property.GetGetMethod() : property.GetSetMethod();
                }
                if (method != null && method.IsGenericMethodDefinition)
                    method = method.MakeGenericMethod(called.GetGenericArguments());
                if (method == null)
                    throw new NotSupportedException(called.DeclaringType.Name + "." + called.Name + " is not part of the Visual Studio stand-in.");
                try
                {
                    invocation.ReturnValue = method.Invoke(Target, args);
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }

            static bool Fits(MethodInfo method, MethodInfo called)
            {
                ParameterInfo[] have = method.GetParameters(), want = called.GetParameters();
                return have.Length == want.Length && method.IsGenericMethodDefinition == called.IsGenericMethod
                    && (method.IsGenericMethodDefinition || have.Zip(want, (h, w) => h.ParameterType.IsAssignableFrom(w.ParameterType)).All(b => b));
            }
        }
    }
}
