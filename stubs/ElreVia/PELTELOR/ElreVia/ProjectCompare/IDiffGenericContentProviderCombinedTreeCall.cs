// Stand-in of the host (IDE core) type IDiffGenericContentProviderCombinedTreeCall: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>A content provider that makes both trees in one call (left tree as key, right tree as value).</summary>
    public interface IDiffGenericContentProviderCombinedTreeCall : IDiffGenericContentProvider
    {
        KeyValuePair<IDiffGenericNode, IDiffGenericNode> GetTrees();
    }
}
