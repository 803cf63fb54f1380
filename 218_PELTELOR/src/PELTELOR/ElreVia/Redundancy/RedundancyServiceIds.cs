/*
 * Numbers the redundancy service operations as consecutive ushort identifiers from 1 to 12, so a
 * value of zero matches no named member.
 */
namespace PELTELOR.ElreVia.Redundancy {
	internal enum RedundancyServiceIds : ushort {
		WriteRedundancySettings = 1,
		ReadRedundancySettings = 2,
		ReadEthercatNICSetting = 3,
		ReadRedundancyState = 4,
		Switchover = 5,
		Synchronize = 6,
		SetSimulationMode = 7,
		SwitchToStandalone = 8,
		SwitchToActive = 9,
		SeamlessDownloadStarting = 10,
		SeamlessDownloadFinishing = 11,
		SeamlessDownloadSwitched = 12
	}
}
