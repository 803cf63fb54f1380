namespace PELTELOR.ElreVia.CNCEditor.dxf {

    /// <summary>Log entry type: information, warning or error.</summary>
    public enum LogEntry {
        /// <summary>
        /// Severities in rising order: INFO, WARNING, ERROR.
        /// </summary>
        INFO,
        WARNING,
        ERROR
    }

    /// <summary>Delegate for source code logging.</summary>
    public delegate void Logger(LogEntry type, int iPos, string stMsg);

}
