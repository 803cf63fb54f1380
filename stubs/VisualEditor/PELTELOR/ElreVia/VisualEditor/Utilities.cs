// Stand-in half of the host's visual editor plug-in (type Utilities): compiled into part 138 beside its
// fragment files, a plain replacement so the part compiles and runs; not the real host.
using System.Collections.Generic;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>Helpers of the visual editor over visualizations.</summary>
    internal static class Utilities
    {
        /// <summary>The elements of the visualization (the stand-in's elements hold no groups: the list is flat).</summary>
        public static IEnumerable<IVisualElem> GetElementListFlatIfPossible(IVisualObject visualObject)
        {
            return visualObject.VisualElemList;
        }
    }
}
