/*
 * View model over an ILogicalFunction, adding mouse-over and visibility state.
 */
namespace PelreLin.FenlaRex.HighSpeedIO
{
    public interface ILogicalFunctionVM : ILogicalFunctionBase
    {
        ILogicalFunction Model { get; }

        bool IsMouseOver { get; set; }

        bool IsVisible { get; }
    }
}
