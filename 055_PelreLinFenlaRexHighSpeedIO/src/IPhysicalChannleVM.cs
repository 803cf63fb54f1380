/*
 * View-model side of a physical channel: tooltip text, whether tooltips are shown, and a
 * logical-function mouse-over flag.
 */
namespace PelreLin.FenlaRex.HighSpeedIO
{
    public interface IPhysicalChannleVM : IPhysicalChannelBase, IChannel
    {
        bool IsLogicalFunctionMouseOver { get; set; }

        string ToolTips { get; set; }

        bool ShowToolTips { get; }
    }
}
