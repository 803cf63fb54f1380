/*
 * Holds unsigned 16-bit constants for a settings request: command group values, a settings
 * command, complex tags for a string-value request and its response, and data tags for component
 * and key.
 */
namespace PelreLin.FenlaRex.CompileInfoReload
{
	public static class CommandGroup
	{
		public static readonly ushort SETTINGS = 6;
		public static readonly ushort SETTINGSREPLAY = 134;
	}

	public static class SettingsCommand
	{
		public static readonly ushort SRV_GET_STRING_VALUE = 0x3;
	}


	public static class ComplexTag
	{
		public static readonly ushort TAG_GET_STRING_VALUE = 0x81;
		public static readonly ushort TAG_GET_STRING_RESPONSE = 0x1;
	}


	public static class DataTag
	{
		public static readonly ushort TAG_COMPONENT = 0x10;
		public static readonly ushort TAG_KEY = 0x11;
	}
}
