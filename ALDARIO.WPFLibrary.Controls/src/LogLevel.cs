// Missing vendor code (ALDARIO.WPFLibrary.Controls), written for part 086: the level of a log line.
namespace ALDARIO.WPFLibrary.Controls
{
    /// <summary>The level of a log line; the graver the level, the lower its value (Warning and graver are &lt;= Warning).</summary>
    public enum LogLevel
    {
        FatalError = 0,
        Fatal = FatalError,
        Error = 1,
        Warning = 2,
        Warn = Warning,
        Information = 3,
        Info = Information,
        Verbose = 4,
        Debug = 5
    }
}
