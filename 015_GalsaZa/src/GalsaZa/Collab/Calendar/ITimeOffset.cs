/*
 * An offset property; UtcOffset is a nullable TimeSpan.
 */
using System;

namespace GalsaZa.Collab.Calendar
{
    public interface ITimeOffset : IProperty
    {
        TimeSpan? UtcOffset { get; set; }
    }
}
