/*
 * Models an iCalendar document. The constructor stamps VERSION 2.0, and the event, to-do, journal,
 * free/busy and time zone lists are rebuilt from the underlying component map each time they are
 * read. A family of Create...Prop helpers turns plain .NET values into typed property wrappers,
 * each starting as a raw property from CreateRawProperty that CreateProperty wraps according to
 * the requested interface. GenerateTimeZones walks the component tree for TZID parameters. For
 * each id that has no VTIMEZONE, it adds a definition from the IANA database or, failing that,
 * builds one from the operating system's time zone data as yearly STANDARD and DAYLIGHT rules.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GalsaZa.Collab;
using GalsaZa.Collab.Calendar;
using Actions;
using Attendees;

namespace CalendarModel
{
    /// <summary>
    /// Represents iCalendar (RFC5545)
    /// https://tools.ietf.org/html/rfc5545
    /// </summary>
    internal class CalendarDocument : VCalendarComponent, ICalendar2
    {
        #region Constants

        /// <summary>
        /// Text written into the VERSION property of each document the constructor creates.
        /// </summary>
        public static readonly string Version = "2.0";

        #endregion

        #region Fields

        /// <summary>
        /// This field is only accessible within this class. External code should use IsInitialized getter and setter.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool isInitialized;

        #endregion
        
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the Calendar class
        /// </summary>
        public CalendarDocument()
        {
            // VERSION is made through this class's CreateProperty override, so it is a text
            // wrapper over a raw property from CreateRawProperty. It has to be set before
            // GetVersion can return it for the text assignment on the next line.
            SetVersion(CreateProperty<ITextProperty>());
            GetVersion().Text = Version;
            // Set last, after VERSION is already in place.
            IsInitialized = true;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Creates new raw property.
        /// </summary>
        /// <returns>Raw property.</returns>
        public override IRawProperty CreateRawProperty()
        {
            // Every property built by CreateProperty below starts from this raw type, so changing
            // it changes how all properties made by this document are stored.
            return new EscapedRawProperty();
        }

        #endregion
        
        #region ICalendar Members

        IMethod ICalendar2.Method
        {
            // Only the first METHOD property is wrapped, and any further METHOD entries are
            // ignored by this getter.
            get { return MethodProperty.Create(GetFirstProperty("METHOD")); }
            set { SetProperty("METHOD", value); }
        }

        public IComponentList<IFreeBusy> FreeBusyList
        {
            // Like the other list getters, this returns a new list object on each read, built from
            // the component map by GetComponentList.
            get { return GetComponentList<IFreeBusy, FreeBusy>(FreeBusy.ComponentName); }
        }
            
        public IComponentList<IEvent> EventList
        {
            get
            {
                // Unlike the other lists, events have Parent set to this document every time the
                // list is read, so each event returned here points back to this calendar.
                IComponentList<IEvent> list = GetComponentList<IEvent, EventComponent>(EventComponent.ComponentName3);
                foreach (IEvent evt in list)
                {
                    evt.Parent = this;
                }
                return list;
            }
        }

        public IComponentList<IToDo> ToDoList
        {
            get { return GetComponentList<IToDo, ToDoComponent>(ToDoComponent.ComponentName4); }
        }

        public IComponentList<IJournal> JournalList
        {
            get { return GetComponentList<IJournal, Journal>(Journal.ComponentName); }
        }
        
        public IComponentList<ITimeZone> TimeZoneList
        {
            get { return GetComponentList<ITimeZone, TimeZoneComponent>(TimeZoneComponent.ComponentName); }
        }

        /// <summary>
        /// Only stored here; GenerateTimeZones does not check it and runs whenever it is called.
        /// </summary>
        public bool AutoGenerateTimeZones { get; set; }

        /// <summary>
        /// Plain wrapper over isInitialized with no extra logic; the constructor sets it to true.
        /// </summary>
        public bool IsInitialized
        {
            get
            {
                return isInitialized;
            }
            set
            {
                isInitialized = value;
            }
        }

        /// <summary>
        /// Generates time zone definitions for properties with a TZID parameter whose values
        /// exist in the IANA database or on the operating system. Used to automatically resolve 
        /// incorrect time zone offsets in third-party Calendar files which contain only references 
        /// to time zones, but do not include full definitions.
        /// </summary>
        /// <remarks>
        /// For example, a third party application may send an incomplete  Calendar file 
        /// with one TZID=EST parameter and TZID=EDT parameter with DATE values and no TIMEZONE 
        /// objects. RFC 5545 requires the clients to assume UTC for missing timezones.
        /// In this case this method will look up EST and EDT values in internal IANA database
        /// and insert complete VTIMEZONE definitions for the US/Eastern time zone.
        /// </remarks>
        public void GenerateTimeZones()
        {
            // Get all TZID parameters used in Calendar file.
            IEnumerable<string> params_tzids = GetParameters(this).Select(p => p.FirstValue);

            // Get all TZID used in time zone components
            IEnumerable<string> timezone_tzids = TimeZoneList.Select(tz => tz.TimeZoneId.Text);

            // Get list of time zones which have no time zone component.
            // For example reference to TZID=EDT exists, but time zone EDT is not defined.
            IEnumerable<string> zones_to_add = params_tzids
                                .Where(ts => !timezone_tzids.Contains(ts))
                                .Distinct();


            // Get time zone components for references to missing components from IANA time zone database
            foreach (string tzid in zones_to_add)
            {
                // The IANA database is tried first, and the system lookup runs only when it
                // returns null. An id known to neither yields null twice, and nothing is added for
                // it.
                ITimeZone tz = GalsaZa.Collab.TimeZoneDb.IanaDatabase.GetTimeZone(tzid);
                if (tz == null)
                {
                    tz = CreateTimeZoneComponentFromSystemTimeZone(tzid);
                }
                if (tz != null)
                {
                    // Each id reaches this point at most once because zones_to_add is Distinct, so
                    // two events that both use the same TZID add a single VTIMEZONE.
                    TimeZoneList.Add(tz);
                }
            }
        }

        /// <summary>
        /// Builds a VTIMEZONE from TimeZoneInfo data, or returns null when the system lookup
        /// throws. The catch below swallows any exception. Example: base offset -05:00 with a rule
        /// whose DaylightDelta is one hour gives STANDARD from -04:00 to -05:00 and DAYLIGHT from
        /// -05:00 to -04:00.
        /// </summary>
        private ITimeZone CreateTimeZoneComponentFromSystemTimeZone(string tzid)
        {
            TimeZoneInfo tzInfo;
            try
            {
                tzInfo = TimeZoneInfo.FindSystemTimeZoneById(tzid);
            }
            catch
            {
                return null;
            }

            // The component is only created through TimeZoneList here, not added.
            // GenerateTimeZones adds it after this method returns a non-null value.
            ITimeZone tz = TimeZoneList.CreateComponent();
            tz.TimeZoneId = CreateProperty<ITextProperty>();
            tz.TimeZoneId.Text = tzid;

            // Each adjustment rule becomes one STANDARD and one DAYLIGHT subcomponent, so a zone
            // with three rules gets six rule components.
            TimeZoneInfo.AdjustmentRule[] rules = tzInfo.GetAdjustmentRules();

            // if no adjustments for zones that don't use daylight saving rules
            // we need the base offsets for the current period
            if (!rules.Any())
            {
                // A zone with no adjustment rules gets a single STANDARD entry starting at
                // DateTime.MinValue. Its from and to offsets are both BaseUtcOffset, so no offset
                // change ever happens. Its recurrence rule is created but left unset, and the name
                // is taken from the zone's Id rather than its StandardName.
                ITimeZoneRule standardrule = tz.StandardRules.CreateComponent();

                ICalText stznam = standardrule.TimeZoneNames.CreateProperty();
                stznam.Text = tzInfo.Id;
                standardrule.TimeZoneNames.Add(stznam);

                standardrule.Start = CreateProperty<GalsaZa.Collab.IDate>();
                standardrule.Start.Value = new GalsaZa.Collab.Date(DateTime.MinValue, DateComponents.DateAndTime);

                standardrule.TimeZoneOffsetFrom = CreateProperty<ITimeOffset>();
                standardrule.TimeZoneOffsetFrom.UtcOffset = tzInfo.BaseUtcOffset;

                standardrule.TimeZoneOffsetTo = CreateProperty<ITimeOffset>();
                standardrule.TimeZoneOffsetTo.UtcOffset = tzInfo.BaseUtcOffset;

                standardrule.RecurrenceRule = CreateProperty<IRecurrenceRule>();

                tz.StandardRules.Add(standardrule);
            }

            for (int j = 0; j < rules.Length; ++j)
            {
                TimeZoneInfo.AdjustmentRule adjustment = rules[j];
                ITimeZoneRule standardrule = tz.StandardRules.CreateComponent();

                ICalText stznam = standardrule.TimeZoneNames.CreateProperty();
                // The zone's one StandardName is used for every STANDARD rule, whatever period
                // that rule covers.
                stznam.Text = tzInfo.StandardName;
                standardrule.TimeZoneNames.Add(stznam);

                standardrule.Start = CreateProperty<GalsaZa.Collab.IDate>();
                standardrule.Start.Value = new GalsaZa.Collab.Date(adjustment.DateStart, DateComponents.DateAndTime);

                standardrule.TimeZoneOffsetFrom = CreateProperty<ITimeOffset>();
                // Entering standard time means leaving daylight time: the offset goes from base
                // plus delta back to base.
                standardrule.TimeZoneOffsetFrom.UtcOffset = tzInfo.BaseUtcOffset + adjustment.DaylightDelta;

                standardrule.TimeZoneOffsetTo = CreateProperty<ITimeOffset>();
                standardrule.TimeZoneOffsetTo.UtcOffset = tzInfo.BaseUtcOffset;

                standardrule.RecurrenceRule = CreateProperty<IRecurrenceRule>();
                // Standard time begins where daylight saving ends. The week arithmetic uses
                // DateEnd.Year, and UNTIL is the next rule's start. For the last rule
                // DateTime.MaxValue is passed, which leaves the rule open-ended.
                SetRecurrenceRuleFromTransitionTime(
                    standardrule.RecurrenceRule,
                    adjustment.DaylightTransitionEnd,
                    adjustment.DateEnd.Year,
                    j < rules.Length - 1 ? rules[j + 1].DateStart : DateTime.MaxValue);

                tz.StandardRules.Add(standardrule);

                ITimeZoneRule daylightrule = tz.DaylightRules.CreateComponent();

                ICalText dstznam = daylightrule.TimeZoneNames.CreateProperty();
                dstznam.Text = tzInfo.DaylightName;
                daylightrule.TimeZoneNames.Add(dstznam);

                daylightrule.Start = CreateProperty<GalsaZa.Collab.IDate>();
                daylightrule.Start.Value = new GalsaZa.Collab.Date(adjustment.DateStart, DateComponents.DateAndTime);

                daylightrule.TimeZoneOffsetFrom = CreateProperty<ITimeOffset>();
                daylightrule.TimeZoneOffsetFrom.UtcOffset = tzInfo.BaseUtcOffset;

                daylightrule.TimeZoneOffsetTo = CreateProperty<ITimeOffset>();
                // The mirror of the standard entry: the offset goes from base to base plus delta.
                daylightrule.TimeZoneOffsetTo.UtcOffset = adjustment.DaylightDelta + tzInfo.BaseUtcOffset;

                daylightrule.RecurrenceRule = CreateProperty<IRecurrenceRule>();
                // Daylight time begins at DaylightTransitionStart. The week arithmetic uses the
                // rule's first year, and UNTIL is the rule's own DateEnd, which gives no UNTIL
                // when DateEnd falls in year 9999.
                SetRecurrenceRuleFromTransitionTime(
                    daylightrule.RecurrenceRule,
                    adjustment.DaylightTransitionStart,
                    adjustment.DateStart.Year,
                    adjustment.DateEnd);

                tz.DaylightRules.Add(daylightrule);
            }

            return tz;
        }

        // Makes recurrence rule based on TimeTransition which iCalendar can understand.
        private void SetRecurrenceRuleFromTransitionTime(IRecurrenceRule rule, TimeZoneInfo.TransitionTime transitionTime, int year, DateTime until)
        {
            // The invariant culture's calendar is Gregorian, so month lengths do not depend on the
            // current culture.
            var calendar = System.Globalization.CultureInfo.InvariantCulture.Calendar;

            // Every transition recurs yearly in one month at the transition's hour and minute; any
            // seconds in TimeOfDay are dropped.
            rule.Frequency = FrequencyType.Yearly;
            rule.ByMonth = new ushort[] { (ushort)transitionTime.Month };
            rule.ByHour = new ushort[] { (ushort)transitionTime.TimeOfDay.Hour };
            rule.ByMinute = new ushort[] { (ushort)transitionTime.TimeOfDay.Minute };

            // Year 9999, the year of DateTime.MaxValue, marks no end, so any until in that year
            // sets no UNTIL. Otherwise the value is relabelled as UTC without converting its clock
            // time.
            if (until.Year != DateTime.MaxValue.Year)
            {
                rule.Until = new GalsaZa.Collab.Date(DateTime.SpecifyKind(until, DateTimeKind.Utc));
            }

            // A fixed-date rule maps directly to one month day; for example, Day 15 gives
            // BYMONTHDAY=15.
            if (transitionTime.IsFixedDateRule)
            {
                // should fall on the same calendar day-of-month every year
                rule.ByMonthDay = new short[] { (short)transitionTime.Day };
            }
            else
            {
                // should fall on x occurrence of day-of-week every year
                rule.ByDay = new DayRule[] { new DayRule(transitionTime.DayOfWeek, null) };

                // A floating rule is encoded as BYDAY for the weekday plus a seven-day BYMONTHDAY
                // window in which that weekday occurs exactly once. The month length comes from
                // year, so a February window depends on whether that year is a leap year.
                short daysInMonth = (short)calendar.GetDaysInMonth(year, transitionTime.Month);
                // Week runs from 1 to 5, where 5 means the last occurrence, and week n's window
                // starts after (n-1)*7 days. For example, Week 2 gives 7, so the window is days 8
                // to 14.
                short daysAdded = (short)(transitionTime.Week * 7 - 7);
                // Keeps the window inside the month. Week 5 in a 31-day March gives 28; since 35 >
                // 31 it becomes 24, so the window is days 25 to 31, which holds the last Sunday.
                // In a 28-day February it becomes 21, giving days 22 to 28.
                if (daysAdded + 7 > daysInMonth)
                {
                    daysAdded = (short)(daysInMonth - 7);
                }

                List<short> daysToAdd = new List<short>();
                for (short d = 1; d <= 7; d++)
                {
                    // The sum only passes through the DayOfWeek cast as a number and keeps its
                    // value, so this is simply day d + daysAdded of the month.
                    var day = (DayOfWeek)(d + daysAdded);
                    // With Week between 1 and 5, the clamp above already keeps the largest value,
                    // daysAdded + 7, within the month.
                    if ((short)day > daysInMonth)
                    {
                        break;
                    }

                    daysToAdd.Add((short)day);
                }

                // Together with BYDAY, this seven-day list selects the single matching weekday
                // inside the window.
                rule.ByMonthDay = daysToAdd.ToArray();
            }
        }

        /// <summary>
        /// Recursively collects every TZID parameter, matching the name case-insensitively, from
        /// the component's properties and from all its descendants. VTIMEZONE children are skipped,
        /// so ids that appear only inside time zone definitions do not count as uses. Duplicates
        /// are kept, and the caller removes them with Distinct.
        /// </summary>
        private List<Parameter> GetParameters(IComponent component)
        {
            List<Parameter> parameters = new List<Parameter>();

            // Get TZID parameters stored in DTSTART, RRULE, DUE parameters
            IEnumerable<IRawProperty> raw_properties = component.Properties.SelectMany(kvp => kvp.Value);
            foreach(IRawProperty raw_prop in raw_properties)
            {
                foreach(Parameter param in raw_prop.Parameters)
                {
                    if (param.Name.Equals("TZID", StringComparison.OrdinalIgnoreCase))
                    {
                        parameters.Add(param);
                    }
                }
            }
            
            // Get parameters of all child components recursively
            IEnumerable<IComponent> child_components = component.Components
                .Where(kvp => !kvp.Key.Equals("VTIMEZONE", StringComparison.OrdinalIgnoreCase))
                .SelectMany(kvp => kvp.Value);
            foreach (IComponent child in child_components)
            {
                parameters.AddRange(GetParameters(child));
            }

            return parameters;
        }

        /// <summary>
        /// Builds a new typed list bound to this document and fills it with the components stored
        /// under component_name that implement TInterface. A missing name gives an empty list
        /// instead of an error, and entries of other types are dropped by OfType.
        /// </summary>
        private IComponentList<TInterface> GetComponentList<TInterface, TComponent>(string component_name)
            where TInterface: class, IComponent
            where TComponent: TInterface, new()
        {
            ComponentList<TInterface, TComponent> list = new ComponentList<TInterface, TComponent>();
            list.Container = this;

            IList<IComponent> raw_list;
            if (!Components.TryGetValue(component_name, out raw_list))
            {
                raw_list = new List<IComponent>();
            }
            list.AddRange(raw_list.OfType<TInterface>());

            return list;
        }

        /// <summary>
        /// Matches the requested interface by exact type, not by assignability, and wraps a new raw
        /// property in the matching implementation. Unlisted types fall through to the base class.
        /// IDate and ICalDate share CalendarDate, and ICalText and ITextProperty share
        /// CalendarTextProperty.
        /// </summary>
        public override T CreateProperty<T>()
        {
            IRawProperty raw_prop = CreateRawProperty();

            Type type = typeof(T);

            if (type == typeof(IDuration)) { return (T)(IProperty)DurationProperty.Create(raw_prop); }
            else if (type == typeof(IGeo)) { return (T)(IProperty)GeoProperty.Create(raw_prop); }
            else if (type == typeof(ITransparency)) { return (T)(IProperty)TransparencyProperty.IsThisProperty(raw_prop); }
            else if (type == typeof(ITrigger)) { return (T)(IProperty)TriggerProperty.IsThisProperty(raw_prop); }
            else if (type == typeof(ICalText)) { return (T)(IProperty)CalendarTextProperty.Create(raw_prop); }
            else if (type == typeof(IInteger)) { return (T)(IProperty)IntegerProperty.Create(raw_prop); }
            else if (type == typeof(IAction)) { return (T)(IProperty)ActionProperty.Wrap(raw_prop); }

            else if (type == typeof(IDate)) { return (T)(IProperty)CalendarDate.Wrap(raw_prop); }
            else if (type == typeof(ICalDate)) { return (T)(IProperty)CalendarDate.Wrap(raw_prop); }
            else if (type == typeof(ICalDateList)) { return (T)(IProperty)CalendarDateList.Wrap(raw_prop); }
            else if (type == typeof(IRecurrenceList)) { return (T)(IProperty)RecurrenceList.Create(raw_prop); }
            else if (type == typeof(IClassification)) { return (T)(IProperty)ClassificationProperty.Create(raw_prop); }
            else if (type == typeof(ICalAddress)) { return (T)(IProperty)CalendarAddress.Wrap(raw_prop); }
            else if (type == typeof(IRecurrenceId)) { return (T)(IProperty)RecurrenceId.Create(raw_prop); }
            else if (type == typeof(IStatus)) { return (T)(IProperty)StatusProperty.Create(raw_prop); }
            else if (type == typeof(IUriProperty)) { return (T)(IProperty)UriPropertyFactory.IsThisProperty(raw_prop); }
            else if (type == typeof(IRecurrenceRule)) { return (T)(IProperty)RecurrenceRule.Create(raw_prop); }
            else if (type == typeof(ITextProperty)) { return (T)(IProperty)CalendarTextProperty.Create(raw_prop); }
            else if (type == typeof(ITimeOffset)) { return (T)(IProperty)TimeOffsetProperty.IsThisProperty(raw_prop); }
            else if (type == typeof(IMethod)) { return (T)(IProperty)MethodProperty.Create(raw_prop); }
            else if (type == typeof(IMedia)) { return (T)(IProperty)Attachment.Create(raw_prop); }

            return base.CreateProperty<T>();
        }

        public ICalDate CreateCalDateProp(DateTime? date, string tzid, bool isDateOnly)
        {
            // A null date gives null, so callers can pass optional values straight through.
            if (date == null)
                return null;

            var prop = CreateProperty<ICalDate>();
            SetCalDateProp(prop, date, tzid, isDateOnly);
            return prop;
        }

        public IRecurrenceId CreateRecurrenceIdProp(DateTime? date, string tzid, bool isDateOnly, bool isThisAndFuture)
        {
            if (date == null)
                return null;

            var prop = CreateProperty<IRecurrenceId>();
            // IRecurrenceId is accepted where SetCalDateProp expects an ICalDate, so it follows
            // the same tzid rules. The this-and-future flag is added afterwards.
            SetCalDateProp(prop, date, tzid, isDateOnly);
            prop.IsThisAndFuture = isThisAndFuture;
            return prop;
        }

        /// <summary>
        /// Picks the DateTime kind from tzid: null means Local, and an id equal to
        /// TimeZoneInfo.Utc.Id ignoring case means Utc with no TZID stored. Any other id is stored
        /// as the TZID with Unspecified kind; for example, Europe/Berlin keeps the clock time as
        /// given. SpecifyKind changes only the kind, never the ticks.
        /// </summary>
        private static void SetCalDateProp(ICalDate prop, DateTime? date, string tzid, bool isDateOnly)
        {
            if (date == null)
                return;

            DateTimeKind kind = DateTimeKind.Unspecified;
            if (tzid == null)
                kind = DateTimeKind.Local;
            else if (tzid.Equals(TimeZoneInfo.Utc.Id, StringComparison.InvariantCultureIgnoreCase))
                kind = DateTimeKind.Utc;
            else
                prop.TimeZoneId = tzid;
            // When isDateOnly is set, only the date component is kept, as for all-day values.
            prop.Value = new GalsaZa.Collab.Date(DateTime.SpecifyKind(date.Value, kind), isDateOnly ? DateComponents.Date : DateComponents.DateAndTime);
        }

        /// <summary>
        /// Applies the same tzid rules as SetCalDateProp once for the whole array, so all dates
        /// share one TZID and kind. Dates are appended to any already in the list. An empty array
        /// adds no dates, but a named tzid is still stored.
        /// </summary>
        private static void SetCalDateListProp(ICalDateList prop, DateTime[] dates, string tzid, bool isDateOnly)
        {
            if (dates == null)
                return;

            DateTimeKind kind = DateTimeKind.Unspecified;
            if (tzid == null)
                kind = DateTimeKind.Local;
            else if (tzid.Equals(TimeZoneInfo.Utc.Id, StringComparison.InvariantCultureIgnoreCase))
                kind = DateTimeKind.Utc;
            else
                prop.TimeZoneId = tzid;

            foreach (DateTime date in dates)
            {
                prop.Dates.Add(new GalsaZa.Collab.Date(DateTime.SpecifyKind(date, kind), isDateOnly ? DateComponents.Date : DateComponents.DateAndTime));
            }
        }


        public ICalDateList CreateCalDateListProp(DateTime[] dates, string tzid, bool isDateOnly)
        {
            if (dates == null)
                return null;
            var prop = CreateProperty<ICalDateList>();
            SetCalDateListProp(prop, dates, tzid, isDateOnly);
            return prop;
        }

        public IRecurrenceList CreateRecurrenceListProp(DateTime[] dates, string tzid, bool isDateOnly)
        {
            if (dates == null)
                return null;
            var prop = CreateProperty<IRecurrenceList>();
            // IRecurrenceList is accepted as an ICalDateList, so recurrence date lists follow the
            // same tzid and date-only rules.
            SetCalDateListProp(prop, dates, tzid, isDateOnly);
            return prop;
        }

        public IDate CreateDateProp(DateTime? date, DateTimeKind? kind)
        {
            if (date == null)
                return null;
            var prop = CreateProperty<IDate>();
            // A null kind becomes Unspecified, and no TZID is stored in this form.
            prop.Value = new GalsaZa.Collab.Date(DateTime.SpecifyKind(date.Value, kind ?? DateTimeKind.Unspecified));
            return prop;
        }

        /// <summary>
        /// Returns an ICalText-backed wrapper, so plain text properties made here also carry the
        /// Language member that CreateCalTextProp sets.
        /// </summary>
        public override ITextProperty CreateTextProp(string text)
        {
            if (text == null)
                return null;
            var prop = CreateProperty<ICalText>();
            prop.Text = text;
            return prop;
        }

        public ICalText CreateCalTextProp(string text, string language = null)
        {
            if (text == null)
                return null;
            var prop = CreateProperty<ICalText>();
            prop.Text = text;
            // Language is assigned even when it is null.
            prop.Language = language;
            return prop;
        }

        public ICalAddress CreateCalAddressProp(string uri, string commonName = null, string sentBy = null, string dir = null, string language = null)
        {
            if (uri == null)
                return null;
            var prop = CreateProperty<ICalAddress>();
            // Every optional parameter is assigned, null ones included.
            prop.Uri = uri;
            prop.CommonName = commonName;
            prop.SentBy = sentBy;
            prop.Dir = dir;
            prop.Language = language;
            return prop;
        }

        public IDuration CreateDurationProp(long? ticks)
        {
            if (ticks == null)
                return null;
            var prop = CreateProperty<IDuration>();
            // Ticks are 100-nanosecond units; for example, 36000000000 ticks is one hour.
            prop.Value = new TimeSpan(ticks.Value);
            return prop;
        }

        public IInteger CreateIntegerProp(int? value)
        {
            if (value == null)
                return null;
            var prop = CreateProperty<IInteger>();
            prop.Value = value;
            return prop;
        }

        public ITransparency CreateTransparencyProp(bool? isTransparent)
        {
            if (isTransparent == null)
                return null;
            var prop = CreateProperty<ITransparency>();
            prop.IsTransparent = isTransparent;
            return prop;
        }

        public IClassification CreateClassProp(global::GalsaZa.Collab.Calendar.ClassificationType ctype)
        {
            // Null is the only value rejected here, so any ClassificationType, including custom
            // ones made by the string overload, is stored.
            if (ctype == null)
                return null;
            var prop = CreateProperty<IClassification>();
            prop.Value = ctype;
            return prop;
        }

        public IClassification CreateClassProp(int? value)
        {
            if (value == null)
                return null;
            // Maps the number through ExtendibleEnum.FromInt, then reuses the typed overload for
            // the null check and wrapping.
            return CreateClassProp(ExtendibleEnum.FromInt<ClassificationType>(value.Value));
        }

        public IClassification CreateClassProp(string value)
        {
            if (value == null)
                return null;
            ClassificationType t;
            // Unknown names are not rejected: they become a new custom ClassificationType carrying
            // the given text as is.
            if (!ExtendibleEnum.TryFromString(value, out t))
                t = new ClassificationType(value);
            return CreateClassProp(t);
        }

        public IStatus CreateStatusProp(global::GalsaZa.Collab.Calendar.StatusType stype)
        {
            if (stype == null)
                return null;
            var prop = CreateProperty<IStatus>();
            prop.Value = stype;
            return prop;
        }

        public IStatus CreateStatusProp(int? value)
        {
            if (value == null)
                return null;
            // Same numeric path as CreateClassProp, ending in the typed overload.
            return CreateStatusProp(ExtendibleEnum.FromInt<StatusType>(value.Value));
        }

        public IStatus CreateStatusProp(string value)
        {
            if (value == null)
                return null;
            StatusType t;
            // Unknown status names become a custom StatusType instead of failing.
            if (!ExtendibleEnum.TryFromString(value, out t))
                t = new StatusType(value);
            return CreateStatusProp(t);
        }

        public IAction CreateActionProp(global::GalsaZa.Collab.Calendar.ActionType atype)
        {
            if (atype == null)
                return null;
            var prop = CreateProperty<IAction>();
            prop.Action = atype;
            return prop;
        }


        public IAction CreateActionProp(int? value)
        {
            if (value == null)
                return null;
            // Same numeric path, ending in the typed action overload.
            return CreateActionProp(ExtendibleEnum.FromInt<ActionType>(value.Value));
        }

        public IAction CreateActionProp(string value)
        {
            if (value == null)
                return null;
            global::GalsaZa.Collab.Calendar.ActionType t;
            // Unknown action names become a custom ActionType instead of failing.
            if (!ExtendibleEnum.TryFromString(value, out t))
                t = new global::GalsaZa.Collab.Calendar.ActionType(value);
            return CreateActionProp(t);
        }

        public IMethod CreateMethodProp(global::GalsaZa.Collab.Calendar.MethodType atype)
        {
            if (atype == null)
                return null;
            var prop = CreateProperty<IMethod>();
            prop.Method = atype;
            return prop;
        }

        public IMethod CreateMethodProp(int? value)
        {
            if (value == null)
                return null;
            // Same numeric path, ending in the typed method overload.
            return CreateMethodProp(ExtendibleEnum.FromInt<MethodType>(value.Value));
        }

        public IMethod CreateMethodProp(string value)
        {
            if (value == null)
                return null;
            MethodType t;
            // Unknown method names become a custom MethodType instead of failing.
            if (!ExtendibleEnum.TryFromString(value, out t))
                t = new MethodType(value);
            return CreateMethodProp(t);
        }  
              
        #endregion
    }
}
