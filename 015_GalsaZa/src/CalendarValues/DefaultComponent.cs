using System;
using GalsaZa.Collab;

namespace CalendarValues
{
    /// <summary>
    /// A component of a name no factory knows; it keeps its properties and children as read.
    /// </summary>
    internal class DefaultComponent : Actions.ComponentBase
    {
        public DefaultComponent(string name)
            : base(name)
        {
        }

        public override IRawProperty CreateRawProperty()
        {
            return new Actions.DefaultEscapedRawProperty();
        }
    }
}
