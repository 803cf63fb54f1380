// Stand-in of the host (IDE core) type IToolBoxItem: a plain replacement so the parts compile and run; not the real host.
using System.Drawing;

namespace PELTELOR.ElreVia.ToolBox
{
    /// <summary>An item of the toolbox view, dragged into an editor.</summary>
    public interface IToolBoxItem
    {
        string Name { get; }

        string Description { get; }

        /// <summary>The category the toolbox lists it under (null: none).</summary>
        IToolBoxCategory Category { get; }

        bool Enabled { get; }

        Icon SmallIcon { get; }
    }
}
