// Stand-in of the host (IDE core) type ContentChangedEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Where text was inserted into (or removed from) the buffer.</summary>
    public class ContentChangedEventArgs : EventArgs
    {
        public ContentChangedEventArgs(int nOffset, int nLength)
        {
            Offset = nOffset;
            Length = nLength;
        }

        public int Offset { get; }

        public int Length { get; }
    }
}
