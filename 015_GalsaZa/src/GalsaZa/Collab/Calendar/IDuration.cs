/*
 * A text property whose value is read and written as a nullable TimeSpan.
 */
using System;

namespace GalsaZa.Collab.Calendar
{
    public interface IDuration : ITextProperty, IProperty
    {
        TimeSpan? Value { get; set; }
    }
}
