/*
 * Declares an output mode setting with its tooltip, plus load and save calls.
 */
namespace PelreLin.FenlaRex.SoftMotionAxis
{
    public interface IModeConfig
    {
        OutputModeType PoModeType { get; set; }

        string PoModeTypeTooltip { get; }

        void LoadData();

        void Save();
    }
}
