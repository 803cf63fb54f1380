// Missing vendor code (ALDARIO.Utilities.DateAndTime), written for part 110: date and time as a parameter value shows it.
using System;
using System.Globalization;

namespace ALDARIO.Utilities.DateAndTime
{
    /// <summary>
    /// Date and time text in the current culture's short date form and the 24-hour clock, text
    /// that DateTime.Parse reads back, e.g. "05/17/2021 13:45:10.12" (2 ms places).
    /// </summary>
    public static class DateTimeFomatter
    {
        /// <summary>The date in the short date pattern of the culture (written for part 091).</summary>
        public static string ToShortDateString(DateTime dateTime, CultureInfo culture)
        {
            return dateTime.ToString((culture ?? CultureInfo.CurrentCulture).DateTimeFormat.ShortDatePattern, culture ?? CultureInfo.CurrentCulture);
        }

        public static string ToString(DateTime dateTime, bool includeDate, bool includeTime, bool includeMs, int maxMsPlaces)
        {
            string format = includeDate ? CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern : string.Empty;
            if (includeTime)
            {
                format += (format.Length > 0 ? " " : string.Empty) + "HH:mm:ss";
                if (includeMs && maxMsPlaces > 0)
                    format += "." + new string('f', Math.Min(7, maxMsPlaces));
            }
            return dateTime.ToString(format, CultureInfo.CurrentCulture);
        }
    }
}
