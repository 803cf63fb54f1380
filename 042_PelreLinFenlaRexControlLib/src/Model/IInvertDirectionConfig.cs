/*
 * An axis's direction-inversion flag together with its read-only axis name.
 */
namespace PelreLin.FenlaRex.ControlLib.Model
{
    public interface IInvertDirectionConfig
    {
        bool InvertDirection { get; set; }
        string AxisName { get; }
    }
}
