/*
 * Declares an axis configuration that combines type limits, motion parameters and position-lag
 * settings, with a load call and an axis variable name getter.
 */
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.ControlLib.Model;

namespace PelreLin.FenlaRex.SoftMotionAxis.EtherCATSoftMotionAxis
{
    public interface IAxisGeneralConfig : IAxisTypeLimitsConfig, IMotionParaConfig, IPositionLagConfig
    {
        void LoadConfiguration();

        string GetAxisVarName();
    }

    public interface IPositionLagConfig
    {
        PositionLagType PositionLagType { get; set; }

        double MaxPositionLag { get; set; }

        string MaxPositionLagTooltip { get; }
    }
}
