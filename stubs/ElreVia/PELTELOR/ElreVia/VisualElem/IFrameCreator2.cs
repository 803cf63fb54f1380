// Stand-in of the host (IDE core) type IFrameCreator2: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>Creates frame elements (elements that show another visualization).</summary>
    public interface IFrameCreator2 : IVisualElemCreator2
    {
        /// <summary>The rectangle of the frames created.</summary>
        Rectangle Rectangle { get; set; }

        /// <summary>
        /// The visualization the frames show and the assignments of its interface variables (variable, expression); a
        /// frame keeps each assignment as its member "ReferenceAssignments.&lt;variable&gt;".
        /// </summary>
        void SetContainedVisu(string stVisualization, IDictionary<string, string> assignments);
    }
}
