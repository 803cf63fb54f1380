// Stand-in of the host (IDE core) type IDiffGenericListModificationAdapter: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>The list of an object, as the list modification algorithm reads and writes it.</summary>
    public interface IDiffGenericListModificationAdapter
    {
        /// <summary>The content of the original member (to be assigned back).</summary>
        object MapOriginalListMemberToContent(IDiffGenericListMemberNode memberNode);

        /// <summary>Sets the list's new content, in order: original contents and inserted members.</summary>
        void AssignListContent(IEnumerable<IDiffGenericListModificationAssignmentBase> content);
    }
}
