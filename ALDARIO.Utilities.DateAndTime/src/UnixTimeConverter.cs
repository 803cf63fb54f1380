// Missing vendor code (ALDARIO.Utilities.DateAndTime), written for part 110: Unix time of a parameter value.
using System;

namespace ALDARIO.Utilities.DateAndTime
{
    /// <summary>Seconds since 1970-01-01 00:00 (UTC) to a date and back.</summary>
    public static class UnixTimeConverter
    {
        static readonly DateTime s_epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static DateTime ConvertFromUnixTime(uint seconds)
        {
            return s_epoch.AddSeconds(seconds);
        }

        /// <summary>The date is taken as UTC, whatever its kind; whole seconds only.</summary>
        public static uint ConvertToUnixTime(DateTime date)
        {
            return checked((uint)Math.Floor((DateTime.SpecifyKind(date, DateTimeKind.Utc) - s_epoch).TotalSeconds));
        }
    }
}
