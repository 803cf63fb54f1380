// Stand-in of the host (IDE core) type LogPageService: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    /// <summary>
    /// The log page of the device communication editor: every tick of its timer reads the log
    /// entries of the device again.
    /// </summary>
    public class LogPageService
    {
        readonly Func<IList<string>> _readLogEntries;
        readonly Timer _timer = new Timer { Interval = 1000 };

        /// <param name="readLogEntries">Reads the log of the device (throws when the device can't be read).</param>
        public LogPageService(Func<IList<string>> readLogEntries)
        {
            _readLogEntries = readLogEntries;
            _timer.Tick += _timer_Tick;
        }

        /// <summary>The entries read last.</summary>
        public IList<string> LogEntries { get; private set; } = new string[0];

        public void Start()
        {
            _timer.Start();
        }

        public void Stop()
        {
            _timer.Stop();
        }

        void RefreshLogEntries()
        {
            LogEntries = _readLogEntries();
        }

        void _timer_Tick(object sender, EventArgs e)
        {
            try
            {
                RefreshLogEntries();
            }
            catch (InvalidOperationException)
            {
                // The device went offline meanwhile: the entries stay, the next tick reads again.
            }
        }
    }
}
