// Stand-in of the host (IDE core) type INavigatorControlObjectNodeRenderer: a plain replacement so the parts compile and run; not the real host.
using System.Drawing;

namespace PELTELOR.ElreVia.NavigatorControl
{
    /// <summary>Draws object rows of a navigator beside (or instead of) the common drawing.</summary>
    public interface INavigatorControlObjectNodeRenderer
    {
        /// <summary>The width of the row, given the common width.</summary>
        int GetPreferredWidth(Graphics g, INavigatorControlObjectNodeData nodeData, int nCommonWidth, object renderingCallbackData);

        /// <summary>The area of the row's inline editor, given the common one.</summary>
        Rectangle GetEditableArea(Graphics g, Rectangle bounds, NavigatorControlObjectNodeState state, INavigatorControlObjectNodeData nodeData, Rectangle commonEditableArea, object renderingCallbackData);

        /// <summary>True: the row is drawn completely, the common drawing is skipped.</summary>
        bool DrawCell(Graphics g, Rectangle bounds, NavigatorControlObjectNodeState state, INavigatorControlObjectNodeData nodeData, object renderingCallbackData);
    }
}
