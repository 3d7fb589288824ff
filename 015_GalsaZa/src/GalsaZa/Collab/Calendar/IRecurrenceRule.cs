/*
 * A recurrence rule property with frequency, Until and BY arrays. ByMonthDay is short and not
 * ushort, so negative days fit.
 */
namespace GalsaZa.Collab.Calendar
{
    public interface IRecurrenceRule : IProperty
    {
        FrequencyType Frequency { get; set; }

        Date Until { get; set; }

        ushort[] ByMinute { get; set; }

        ushort[] ByHour { get; set; }

        DayRule[] ByDay { get; set; }

        short[] ByMonthDay { get; set; }

        ushort[] ByMonth { get; set; }
    }
}
