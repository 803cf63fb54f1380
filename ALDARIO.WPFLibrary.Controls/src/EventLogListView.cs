// Missing vendor code (ALDARIO.WPFLibrary.Controls), written for part 086: a list of log lines.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace ALDARIO.WPFLibrary.Controls
{
    /// <summary>A list of log lines, the newest last.</summary>
    public class EventLogListView : ListView
    {
        /// <summary>The lines of the log.</summary>
        public new IEnumerable<EventLogEntry> Items
        {
            get { return base.Items.Cast<EventLogEntry>(); }
        }

        /// <summary>Adds a line; <paramref name="scrollIntoView"/> shows it.</summary>
        public void WriteLog(LogLevel logLevel, string message, bool scrollIntoView)
        {
            var entry = new EventLogEntry(logLevel, message);
            base.Items.Add(entry);
            if (scrollIntoView)
                ScrollIntoView(entry);
        }

        public void ClearLog()
        {
            base.Items.Clear();
        }
    }
}
