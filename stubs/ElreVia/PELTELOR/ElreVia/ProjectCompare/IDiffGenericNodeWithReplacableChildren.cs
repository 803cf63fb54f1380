// Stand-in of the host (IDE core) type IDiffGenericNodeWithReplacableChildren: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>A node whose children are compared by position and replaced one by one.</summary>
    public interface IDiffGenericNodeWithReplacableChildren : IDiffGenericNode
    {
        /// <summary>Writes the replacements of children into the object.</summary>
        void AssignChildReplacements(IObject modifiableObject, IEnumerable<IDiffGenericChildReplacement> replacements);
    }
}
