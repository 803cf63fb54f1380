// Stand-in of the host (IDE core) type ExpandedModelNodeDescription: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Controls.Controls.Utilities
{
    /// <summary>An expanded node, named by the labels from its root node down to it.</summary>
    public class ExpandedModelNodeDescription
    {
        public ExpandedModelNodeDescription(IList<string> labelPath)
        {
            LabelPath = labelPath;
        }

        public IList<string> LabelPath { get; }
    }
}
