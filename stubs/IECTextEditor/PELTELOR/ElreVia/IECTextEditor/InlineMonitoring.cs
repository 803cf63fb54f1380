// Stand-in half of the host's IEC text editor plug-in (type InlineMonitoring): compiled into part 178 beside its files,
// a plain replacement so the part compiles and runs; not the real host.
using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.TextDocument;

namespace PELTELOR.ElreVia.IECTextEditor
{
    /// <summary>
    /// The inline monitoring of a text editor: for which object, online state and document values
    /// are shown, and on which lines. The stand-in makes no watch boxes: their values come from
    /// watches on a compiled application, which the stand-in host does not download; so the text
    /// shows no inline values.
    /// </summary>
    public class InlineMonitoring : IDisposable
    {
        readonly List<int> _monitoredLines = new List<int>();
        Guid _objectGuid;
        OnlineState _onlineState;
        ITextDocument _document;

        /// <summary>A line (or the size of watch boxes) changed.</summary>
        public event InlineMonitoringEventHandler Changed;

        /// <summary>Shows the values of that object in that online state (no values while offline or without a document).</summary>
        public void Refill(Guid objectGuid, OnlineState onlineState, ITextDocument document, bool bForce)
        {
            bool bChanged = bForce || objectGuid != _objectGuid || !onlineState.Equals(_onlineState) || !ReferenceEquals(document, _document);
            _objectGuid = objectGuid;
            _onlineState = onlineState;
            _document = document;
            if (bChanged)
                Changed?.Invoke(this, new InlineMonitoringEventArgs(-1, true));
        }

        /// <summary>The lines (physical line numbers) whose values are read.</summary>
        public void SetMonitoringLines(ICollection lines)
        {
            _monitoredLines.Clear();
            if (lines != null)
                foreach (object line in lines)
                    if (line is int)
                        _monitoredLines.Add((int)line);
        }

        /// <summary>The watch box of a token of a monitored line; null where none is shown.</summary>
        public WatchBox GetWatchBox(ITextDocument document, int nLine, int nLineOffset, int nLength)
        {
            return null;
        }

        public void Dispose()
        {
            _monitoredLines.Clear();
            _document = null;
        }
    }
}
