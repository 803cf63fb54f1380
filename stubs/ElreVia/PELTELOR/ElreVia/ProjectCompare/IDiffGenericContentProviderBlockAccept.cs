// Stand-in of the host (IDE core) type IDiffGenericContentProviderBlockAccept: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>A content provider that takes over a block of differences at once.</summary>
    public interface IDiffGenericContentProviderBlockAccept
    {
        bool CanAcceptBlock(IDiffGenericNodePair selection);

        /// <summary>Takes the block over (or back); yields each row of the block and whether its children go with it.</summary>
        IEnumerable<KeyValuePair<IDiffGenericNodePair, bool>> AcceptBlock(IDiffGenericNodePair selection);
    }
}
