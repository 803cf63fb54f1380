// Written for this build: the service group and command codes of the redundancy service on the controller. The command
// codes are the service numbers of RedundancyServiceIds; the group number is this build's own (the stand-in controller
// answers any group).
namespace PELTELOR.ElreVia.Redundancy
{
    internal static class RedundancyService
    {
        internal const ushort RedundancyBaseSvcId = 0x0120;

        internal const ushort CmdCodeWriteRedundancySettings = (ushort)RedundancyServiceIds.WriteRedundancySettings;
        internal const ushort CmdCodeReadRedundancySettings = (ushort)RedundancyServiceIds.ReadRedundancySettings;
        internal const ushort CmdCodeReadEthercatNICSetting = (ushort)RedundancyServiceIds.ReadEthercatNICSetting;
        internal const ushort CmdCodeReadRedundancyState = (ushort)RedundancyServiceIds.ReadRedundancyState;
        internal const ushort CmdCodeSwitchActive2Standby = (ushort)RedundancyServiceIds.Switchover;
        internal const ushort CmdCodeSynchronize = (ushort)RedundancyServiceIds.Synchronize;
        internal const ushort CmdCodeSwitchPassive2Simulation = (ushort)RedundancyServiceIds.SetSimulationMode;
        internal const ushort CmdCodeSwitchSimulation2Standalone = (ushort)RedundancyServiceIds.SwitchToStandalone;
        internal const ushort CmdCodeSwitchSimulation2Active = (ushort)RedundancyServiceIds.SwitchToActive;
        internal const ushort CmdCodeSeamlessDownloadStarting = (ushort)RedundancyServiceIds.SeamlessDownloadStarting;
        internal const ushort CmdCodeSeamlessDownloadFinishing = (ushort)RedundancyServiceIds.SeamlessDownloadFinishing;
        internal const ushort CmdCodeSeamlessDownloadSwitched = (ushort)RedundancyServiceIds.SeamlessDownloadSwitched;
    }
}
