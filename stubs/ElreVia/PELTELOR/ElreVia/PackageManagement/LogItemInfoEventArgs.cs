// Stand-in of the host (IDE core) type LogItemInfoEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.PackageManagement
{
    /// <summary>Information on an item: the item and the pattern it was found by.</summary>
    public class LogItemInfoEventArgs : EventArgs
    {
        public LogItemInfoEventArgs(string item, string pattern)
        {
            Item = item;
            Pattern = pattern;
        }

        public string Item { get; }

        public string Pattern { get; }
    }
}
