// Stand-in of the host (IDE core) type IFindReplace2: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IFindReplace2 : IFindReplace
    {
        /// <summary>The searchable texts around the position and length.</summary>
        SearchableTextBlock[] GetSearchableTextBlocks(long nPosition, int nLength);
    }
}
