/*
 * Holds the default alarm CPU usage and the 1 to 99 range that alarm values must fall within.
 */
namespace PelreLin.FenlaRex.ResourceMonitor
{
    class Constants
    {
        public const string DEFAULT_ALARM_CPU_USAGE = "80";

        public const int MIN_ALARM_CPU_USAGE = 1;

        public const int MAX_ALARM_CPU_USAGE = 99;

        protected Constants()
        {
        }
    }
}
