/*
 * Holds fixed name strings for the IO mapping global variable list and for the IEC 61850 server's
 * device id, folder, task, program and generated variable list.
 */
namespace CodeBase
{
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.Device;

	public static class CommonConstants
	{
		public const string IOMappingGvlName = "IOCONFIG_GLOBALS_MAPPING";

		public const string Iec61850ServerDeviceId = "160E 0001";

		public const string Iec61850Folder = "IEC61850 Generated POUs";

		public const string Iec61850TaskName = "IEC61850Task";

		public const string Iec61850ProgramName = "IEC61850_ServerPRG";

		public const string Iec61850GvlName = "IEC61850_Generated_GVL";
	}
}
