// Stand-in of the host (IDE core) type IVisualObjectSearchAlgorithms2: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>Finds visualizations by the names that frames and other elements give them.</summary>
    public interface IVisualObjectSearchAlgorithms2
    {
        /// <summary>
        /// Finds the visualization named <paramref name="stVisualization"/> as seen from the context object
        /// (Guid.Empty: the whole project); false when there is none.
        /// </summary>
        bool FindVisualization(string stVisualization, int nProjectHandle, Guid contextGuid, out int nFoundProjectHandle, out Guid foundGuid);

        /// <summary>The name by which the visualization is reached from the context object.</summary>
        string GetVisualizationPathWithContext(int nProjectHandle, Guid visualizationGuid, int nContextProjectHandle, Guid contextGuid);
    }
}
