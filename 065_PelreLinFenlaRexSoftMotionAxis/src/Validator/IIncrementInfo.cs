/*
 * Exposes min, max and offset as strings, plus whether positioning is done by the drive.
 */
namespace PelreLin.FenlaRex.SoftMotionAxis.Validator
{
    public interface IIncrementInfo
    {
        string Min { get; }
        string Max { get; }
        string Offset { get; }
        bool IsPositionedByDrive { get; }
    }
}
