using System.Collections.Concurrent;
using System.Threading;

namespace GalsaZa.WebDav.VSCode.SampleGenerator
{
    /// <summary>
    /// Thread safe storage.
    /// </summary>
    /// <seealso cref="System.Runtime.Remoting.Messaging.CallContext"/>
    public static class CallContext
    {
        /// <summary>
        /// One AsyncLocal per name; the dictionary is shared, but each value flows only with its
        /// own async context.
        /// </summary>
        private static readonly ConcurrentDictionary<string, AsyncLocal<object>> state = new ConcurrentDictionary<string, AsyncLocal<object>>();

        /// <summary>
        /// Sets an object in the call context associated with the current thread. 
        /// </summary>
        /// <param name="name">The name with which to associate the object.</param>
        /// <param name="data">The object to store in the call context.</param>
        public static void SetData(string name, object data)
        {
            // Setting a value is seen by this flow and flows started after it, not by unrelated
            // threads.
            state.GetOrAdd(name, _ => new AsyncLocal<object>()).Value = data;
        }

        /// <summary>
        /// Gets an object from the call context associated with the current thread.
        /// </summary>
        /// <param name="name">The name of the item in the call context.</param>
        /// <returns>The object in the call context associated with the specified name.</returns>
        public static object GetData(string name)
        {
            // An unknown name, or a name never set on this flow, gives null.
            return state.TryGetValue(name, out AsyncLocal<object> data) ? data.Value : null;
        }
    }
}
