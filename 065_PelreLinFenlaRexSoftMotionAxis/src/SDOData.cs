/*
 * Holds one SDO entry's object address, value and access rights; Utility.GetSdo picks entries by
 * exact, case-sensitive SDOName.
 */
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.SoftMotionAxis {
	public class SDOData {
		public ushort Index { get; set; }

		public byte SubIndex { get; set; }

		public bool ExistInDrive { get; set; }

		public string SDOName { get; set; }

		public uint SDOValue { get; set; }

		public AccessRight OnlineStatus { get; set; }

		public AccessRight OfflineStatus { get; set; }
	}
}
