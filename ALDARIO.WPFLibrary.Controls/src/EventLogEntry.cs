// Missing vendor code (ALDARIO.WPFLibrary.Controls), written for part 086: one line of an event log list.
using System;

namespace ALDARIO.WPFLibrary.Controls
{
    /// <summary>One line of an <see cref="EventLogListView"/>.</summary>
    public class EventLogEntry
    {
        public EventLogEntry(LogLevel logLevel, string message)
        {
            Time = DateTime.Now;
            LogLevel = logLevel;
            Message = message;
        }

        public DateTime Time { get; }

        public LogLevel LogLevel { get; }

        public string Message { get; }

        public override string ToString()
        {
            return string.Format("{0:HH:mm:ss}  {1}", Time, Message);
        }
    }
}
