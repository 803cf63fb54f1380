// Written for this build: IVisuRedundancySettings, an interface of the redundancy plug-ins (not shipped), with the members its callers use.
using PELTELOR.ElreVia.Redundancy;

namespace PELTELOR.ElreVia.Redundancy.VisuRedundancy
{
    /// <summary>The settings of the visualization redundancy.</summary>
    public interface IVisuRedundancySettings
    {
        IRedundancyObject RedundObj { get; set; }
        bool Enabled { get; set; }
        EVisuRedundancyLine LineType { get; set; }
        byte CmdRepeat { get; set; }
        uint RcvTimeout { get; set; }
        uint TrsTimeout { get; set; }
        uint HeartBeatTime { get; set; }
        uint WebVisuCmdTimeout { get; set; }
        bool UseSeamlessDwn { get; set; }
        IVisuRedundancySettingsTCP TCPSettings { get; set; }

        IVisuRedundancySettingsTCP CreateVisuSettingsTCP();

        bool IsEqual(IVisuRedundancySettings settings);
    }
}
