/*
 * Cell modes for a config grid: plain Text is 0 and Selection is 1.
 */
namespace PelreLin.FenlaRex.ControlLib
{
    public enum ConfigGridCellMode
    {
        Text, Selection
    }
}
