// Missing vendor code (ALDARIO.ParameterModel.ViewModel.PlainTexts), written for parts 111 and 110: how a parameter value is shown.
namespace ALDARIO.ParameterModel.ViewModel.PlainTexts
{
    public enum SpecialDisplayFormat
    {
        /// <summary>
        /// No special format: the value is shown as a scaled integer.
        /// </summary>
        DEFAULT = 0,
        FLOAT = 1,
        /// <summary>
        /// Milliseconds since midnight, shown as a time of day.
        /// </summary>
        Timer = 2,
        /// <summary>
        /// Seconds since 1970-01-01, shown as a date.
        /// </summary>
        UnixTime = 3,
        /// <summary>
        /// Seconds since 1970-01-01, shown as date and time.
        /// </summary>
        UnixTimeFull = 4,

        // The names part 110 uses for the first two values (the XML model of part 105 stores the
        // same numbers 0 to 4 as DEFAULT, FLOAT, TIME_OF_DAY, DATE, DATE_AND_TIME).
        NONE = DEFAULT,
        IEEE_754 = FLOAT,
    }
}
