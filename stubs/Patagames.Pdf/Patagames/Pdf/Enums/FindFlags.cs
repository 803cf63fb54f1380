// Stand-in of the commercial PDF SDK (Patagames.Pdf) for part 130: plain, only what 130 calls; not the real library.
using System;

namespace Patagames.Pdf.Enums
{
    [Flags]
    public enum FindFlags
    {
        None = 0,
        MatchCase = 1,
        MatchWholeWord = 2,
    }
}
