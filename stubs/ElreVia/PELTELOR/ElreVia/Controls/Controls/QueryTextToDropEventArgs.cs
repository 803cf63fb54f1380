// Stand-in of the host (IDE core) type QueryTextToDropEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>The text about to be dropped into the text area and where; a handler may replace the text.</summary>
    public class QueryTextToDropEventArgs : EventArgs
    {
        public QueryTextToDropEventArgs(string stTextToDrop, int nOffset)
        {
            TextToDrop = stTextToDrop;
            Offset = nOffset;
        }

        public string TextToDrop { get; set; }

        public int Offset { get; }
    }
}
