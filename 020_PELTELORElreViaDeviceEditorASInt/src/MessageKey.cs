/*
 * Holds string constants used as message keys. The class is static with no instance state, and
 * every constant is internal to the assembly.
 */
using System;

namespace PELTELOR.ElreVia.DeviceEditorASInterface
{
	static class MessageKey
	{
		internal const string Exception = "Exception";


		internal const string ScanErrorConnect = "Scan.ErrorConnect";

		internal const string WarningScanConfigMismatch = "WarningScanConfigMismatch";
        internal const string ErrorApplicationNotLoggedIn = "ErrorApplicationNotLoggedIn";

        internal const string ErrorUnknownCommand = "ErrorUnknownCommand";
        internal const string ErrorDeviceConnection = "ErrorDeviceConnection";
	}
}
