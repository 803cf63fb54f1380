/*
 * Holds numeric EtherCAT command and service tag identifiers, with each value and its underlying
 * integer size fixed explicitly.
 */
namespace PELTELOR.ElreVia.Redundancy {
	internal enum EtcCommands : ushort {
		GetMasterDeviceAddr = 119
	}

	internal enum EtcServiceTagIds : uint {
		TAG_ETC_MASTERLIST = 129,
		TAG_ETC_MASTERNAME = 2,
		TAG_ETC_MASTERDESC = 3,
		TAG_ETC_MASTERMAC = 4
	}
}
