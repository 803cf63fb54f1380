// Stand-in of the host (IDE core) type IFindReplace: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IFindReplace
    {
        /// <summary>The texts of the object that a search looks through.</summary>
        SearchableTextBlock[] GetSearchableTextBlocks();

        /// <summary>Replaces the text at the position (packed line id and offset) and length.</summary>
        void Replace(long nPosition, int nLength, string stReplacement);
    }
}
