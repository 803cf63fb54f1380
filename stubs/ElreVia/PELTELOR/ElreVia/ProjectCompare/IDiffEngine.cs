// Stand-in of the host (IDE core) type IDiffEngine: a plain replacement so the parts compile and run; not the real host.
using System.Collections;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>Compares two lists item by item.</summary>
    public interface IDiffEngine
    {
        IDiffItem[] Compare(IList leftList, IList rightList, IDiffComparer diffComparer, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, bool bOpposeChanges);
    }
}
