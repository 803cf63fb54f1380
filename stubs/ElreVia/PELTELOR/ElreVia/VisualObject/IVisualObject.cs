// Stand-in of the host (IDE core) type IVisualObject: a plain replacement so the parts compile and run; not the real host.
using System.Drawing;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>A visualization object of the project. (Members are added as parts need them.)</summary>
    public interface IVisualObject : IObject
    {
        /// <summary>The elements of the visualization, in drawing order.</summary>
        IVisualElemList VisualElemList { get; }

        /// <summary>The size of the visualization's page.</summary>
        Size Size { get; }
    }
}
