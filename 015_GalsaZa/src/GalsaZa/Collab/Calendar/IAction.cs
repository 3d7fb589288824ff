/*
 * A text property whose value is read and written as an ActionType.
 */
using System;

namespace GalsaZa.Collab.Calendar
{
    public interface IAction : ITextProperty, IProperty
    {
        ActionType Action { get; set; }
    }
}
