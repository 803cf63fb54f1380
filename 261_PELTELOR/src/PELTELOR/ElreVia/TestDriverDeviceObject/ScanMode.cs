/*
 * Names four scan modes; Invalid comes first, so it is the enum's default value of zero.
 */
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.TestDriverDeviceObject
{
	public enum ScanMode
	{
		Invalid,
		Exist,
		DontExist,
		Match
	}
}
