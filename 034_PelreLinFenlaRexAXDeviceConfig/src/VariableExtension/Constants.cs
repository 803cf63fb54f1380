namespace PelreLin.FenlaRex.AXDeviceConfig.VariableExtension
{
    using System;

    /// <summary>
    /// Define some constants
    /// </summary>
    static class Constants
    {
        /// <summary>
        /// XML's HIDE attribute name.
        /// </summary>
        public const string ATTR_HIDE = "hide";

        /// <summary>
        /// The state is in GOOD or not
        /// </summary>
        public const string STATE_GOOD = "Good";

        /// <summary>
        /// The state is in MonitoringSuspended or not
        /// </summary>
        public const string STATE_MONITORING_SUSPENDED = "MonitoringSuspended";

        /// <summary>
        /// Default number of monitored variables.
        /// </summary>
        public const int DEFAULT_MONITOR_NUMS = 50;

        /// <summary>
        /// Maximum number of variables monitored simultaneously.
        /// </summary>
        public const int MAX_MONITOR_NUMS = 80;

        /// <summary>
        /// Wait Time : 5 seconds
        /// </summary>
        public const int TIME_TO_SLEEP = 5;

        /// <summary>
        /// Time-out : 0 seconds -&gt; No-Time-Out
        /// </summary>
        public const int TIME_OUT_NO_TIME_OUT = 0;

        /// <summary>
        /// Time-out : 30 seconds
        /// </summary>
        public const int TIME_OUT_BEFORE_WARTCH = 30;

        /// <summary>
        /// Time-out : 10 seconds
        /// </summary>
        public const int TIME_OUT_EXPORT = 10;

        /// <summary>
        /// Number of items handled per batch when importing.
        /// </summary>
        public const int IMPORT_RECYLE_SIZE = 1000;

        /// <summary>
        /// The TIME_OUT_BEFORE_WATCH_SPAN
        /// </summary>
        internal static readonly TimeSpan TIME_OUT_BEFORE_WATCH_SPAN = new(0, 0, TIME_OUT_BEFORE_WARTCH);

        /// <summary>
        /// The TIME_OUT_EXPORT_SPAN
        /// </summary>
        internal static readonly TimeSpan TIME_OUT_EXPORT_SPAN = new(0, 0, TIME_OUT_EXPORT);
    }
}
