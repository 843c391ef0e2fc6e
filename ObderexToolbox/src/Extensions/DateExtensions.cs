/*
 * Formatting and comparison helpers for DateTime and nullable DateTime. The nullable overloads map
 * a missing value to a placeholder or to a fixed equality result, and the comparisons ignore
 * anything finer than whole seconds.
 */
using System;

namespace Obderex.Toolbox.Extensions
{
    public static class DateExtensions
    {

        public static string ToIsoCompliantString(this DateTime me)
        {
            // T and Z are literal characters in this pattern, and the DateTime's Kind is neither
            // checked nor converted, so a local time also gets a trailing Z.
            return me.ToString("yyyy-MM-ddTHH:mm:ss.fffZ");
        }

        public static string ToIsoCompliantString(this DateTime? me)  
        {
            // A null date prints as "--", the same placeholder DigitGrouped uses for zero.
            return me.HasValue ? ToIsoCompliantString(me.Value)  : "--";
        }

        public static string YearMonthDay(this DateTime me)
        {
            // Parts are not zero-padded: month 3 and day 5 give "-3-5", not "-03-05".
            return me.Year + "-" + me.Month + "-" + me.Day;
        }

        public static DateTime OneDayBefore(this DateTime me)
        {
            // Returns the receiver minus one day.
            return me.AddDays(-1);
        }

        public static DateTime? GetDate(this DateTime? me)
        {
            // When IsNull reports no value, me is returned unchanged; otherwise the time of day is
            // cut to midnight.
            return me.IsNull() ? me : new DateTime?(me.Value.Date);
        }

        public static bool AreEqual(this DateTime me, DateTime? other)
        {
            if (!other.HasValue) return false;
            // Only year through second are compared, so values that differ only in milliseconds or
            // ticks count as equal, and Kind is ignored.
            return me.Year == other.Value.Year
                && me.Month == other.Value.Month
                && me.Day == other.Value.Day
                && me.Hour == other.Value.Hour
                && me.Minute == other.Value.Minute
                && me.Second == other.Value.Second;
        }

        public static bool AreEqual(this DateTime? me, DateTime? other)
        {
            // Two nulls are equal; exactly one null is unequal.
            if (!me.HasValue && !other.HasValue) return true;
            if (!me.HasValue || !other.HasValue) return false;
            
            return me.Value.Year == other.Value.Year 
                && me.Value.Month == other.Value.Month 
                && me.Value.Day == other.Value.Day
                && me.Value.Hour == other.Value.Hour
                && me.Value.Minute == other.Value.Minute
                && me.Value.Second == other.Value.Second;
        }
    }
}
