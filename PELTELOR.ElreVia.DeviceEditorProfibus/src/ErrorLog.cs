// Written for this build: part of the PROFIBUS device editor's code that was not shipped with 092 (the log of problems found while reading GSD files).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
    /// <summary>The problems the GSD reader met (file, line and text), in the order met; reading goes on after each.</summary>
    public class ErrorLog
    {
        readonly List<string> _entries = new List<string>();

        public IList<string> Entries
        {
            get { lock (_entries) return _entries.ToArray(); }
        }

        public void Add(string stFile, int nLine, string stText)
        {
            lock (_entries)
                _entries.Add(string.Format("{0}({1}): {2}", stFile, nLine, stText));
        }
    }
}
