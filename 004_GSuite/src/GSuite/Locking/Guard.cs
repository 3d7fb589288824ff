using System;

namespace GSuite.Locking
{
    /// <summary>
    /// Provides assertion methods.
    /// </summary>
    internal class Guard
    {
        /// <summary>
        /// Throws <see cref="ArgumentNullException"/> if <see cref="object"/> is <c>null</c>.
        /// </summary>
        /// <param name="obj">Any .net object.</param>
        /// <param name="paramName">Parameter name.</param>
        public static void ThrowIfNull(object obj, string paramName)
        {
            // The parameter name is passed as the exception's paramName, and the text " can not be
            // null." is appended to it.
            if(obj == null)
                throw new ArgumentNullException(paramName + " can not be null.");
        }

        /// <summary>
        /// Throws <see cref="ArgumentException"/> if the condition is <c>false</c>.
        /// </summary>
        /// <param name="condition">Condition to check.</param>
        /// <param name="message">Exception message.</param>
        public static void ThrowIfFalse(bool condition, string message)
        {
            // Always throws ArgumentException when the condition is false, whatever the caller is
            // checking, so callers cannot tell argument faults apart by exception type.
            if(!condition)
            {
                throw new ArgumentException(message);
            }
        }
    }
}
