using System;
using System.Diagnostics;

namespace GalsaZa.Collab
{
    /// <summary>
    /// Allows to set a member of enum from class code.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class ValuesAttribute : Attribute
    {
        /// <summary>
        /// Hidden from the debugger so each value shows once, through its public property, not
        /// twice with the backing field.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string strVal;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int intVal;

        /// <summary>
        /// Initializes a new instance of the <see cref="ValuesAttribute"/> class.
        /// </summary>
        /// <param name="strVal">String value of enum member.</param>
        /// <param name="intVal">Int value of enum member.</param>
        public ValuesAttribute(string strVal, int intVal)
        {
            // Assigned through the setters, so any logic later added to the properties also
            // applies to values given in the attribute declaration.
            this.StrVal = strVal;
            this.IntVal = intVal;
        }

        /// <summary>
        /// Gets or sets string value of enum member.
        /// </summary>
        public string StrVal { get => this.strVal; set => this.strVal = value; }

        /// <summary>
        /// Gets or sets int value of enum member.
        /// </summary>
        public int IntVal { get => this.intVal; set => this.intVal = value; }
    }
}
