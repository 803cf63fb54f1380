/*
 * Tracks which tree table node is hovered and lets it be replaced.
 */
namespace PELTELOR.ElreVia.NavigatorControl
{
    internal interface IHoveredNodeTracker
    { 
        PELTELOR.ElreVia.Controls.Controls.ITreeTableNode HoveredNode { get; }
        bool SetHoveredNode(PELTELOR.ElreVia.Controls.Controls.ITreeTableNode hoveredNode);
    }
}
