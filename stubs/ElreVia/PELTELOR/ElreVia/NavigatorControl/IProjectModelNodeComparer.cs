// Stand-in of the host (IDE core) type IProjectModelNodeComparer: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.NavigatorControl
{
    /// <summary>The order of sibling nodes in a navigator.</summary>
    public interface IProjectModelNodeComparer : IComparer<IProjectModelNode>
    {
        bool SortByType { get; set; }

        bool SortAscending { get; set; }
    }
}
