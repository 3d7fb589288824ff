/*
 * Calendar object contract with a METHOD property, time zone generation, and factory methods that
 * build typed properties from .NET values.
 */
using System;

namespace GalsaZa.Collab.Calendar
{
    public interface ICalendar2 : ICollabObject, IComponent
    {
        IMethod Method { get; set; }

        /// <summary>
        /// When set, serializing the calendar first adds a VTIMEZONE for every TZID it uses.
        /// </summary>
        bool AutoGenerateTimeZones { get; set; }

        void GenerateTimeZones();

        /// <summary>
        /// Date properties take an instant, a time zone id and an all-day flag. The list and
        /// recurrence variants take arrays of instants that share one zone and flag.
        /// </summary>
        ICalDate CreateCalDateProp(Nullable<DateTime> dateTime, string timeZoneId, bool allDay);

        ICalDateList CreateCalDateListProp(DateTime[] dateTimes, string timeZoneId, bool allDay);

        IRecurrenceList CreateRecurrenceListProp(DateTime[] dateTimes, string timeZoneId, bool allDay);

        IRecurrenceId CreateRecurrenceIdProp(Nullable<DateTime> dateTime, string timeZoneId, bool allDay, bool isThisAndFuture);

        /// <summary>
        /// Takes a DateTimeKind instead of a time zone id.
        /// </summary>
        IDate CreateDateProp(Nullable<DateTime> dateTime, Nullable<DateTimeKind> kind);

        ICalText CreateCalTextProp(string value, string language = null);

        ICalAddress CreateCalAddressProp(string uri, string commonName = null, string sentBy = null, string dirEntryRef = null, string language = null);

        /// <summary>
        /// The duration is given as a nullable tick count.
        /// </summary>
        IDuration CreateDurationProp(Nullable<long> ticks);

        IInteger CreateIntegerProp(Nullable<int> value);

        ITransparency CreateTransparencyProp(Nullable<bool> value);

        /// <summary>
        /// Classification, status, action and method properties each have three overloads: from the
        /// enum, from a nullable int or from a string.
        /// </summary>
        IClassification CreateClassProp(ClassificationType value);

        IClassification CreateClassProp(Nullable<int> value);

        IClassification CreateClassProp(string value);

        IStatus CreateStatusProp(StatusType value);

        IStatus CreateStatusProp(Nullable<int> value);

        IStatus CreateStatusProp(string value);

        IAction CreateActionProp(ActionType value);

        IAction CreateActionProp(Nullable<int> value);

        IAction CreateActionProp(string value);

        IMethod CreateMethodProp(MethodType value);

        IMethod CreateMethodProp(Nullable<int> value);

        IMethod CreateMethodProp(string value);
    }
}
