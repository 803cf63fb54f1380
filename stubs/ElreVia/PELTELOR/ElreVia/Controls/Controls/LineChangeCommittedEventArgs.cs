// Stand-in of the host (IDE core) type LineChangeCommittedEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>The line the user changed and then left (the change is complete).</summary>
    public class LineChangeCommittedEventArgs : EventArgs
    {
        public LineChangeCommittedEventArgs(int nLine)
        {
            Line = nLine;
        }

        public int Line { get; }
    }
}
