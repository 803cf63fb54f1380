// Missing vendor code (CodeBase.Guids), written for this build with only the members that the parts in the build use
// (166's IEC 61850 code generation, 194's start); not the vendor's own file. Compiled into 013_CodeBase.
namespace CodeBase.Guids
{
	using System;

	/// <summary>
	/// Type guids of commands that the family runs or watches.
	/// </summary>
	public static class CommandGuids
	{
		/// <summary>
		/// The IEC 61850 editor's command that generates the IEC code of the server (part 170, GenerateCommand).
		/// </summary>
		public static readonly Guid Iec61850GenerateCodeCommand = new Guid("{A77B75B1-BBE3-4961-80DB-C65BF2A3E716}");

		/// <summary>
		/// The host's command that logs in to the active application (the guid part 034 watches too).
		/// </summary>
		public static readonly Guid LoginActiveApplicationCommandGuid = new Guid("{C7A2DCEA-D175-45b1-A85B-4D589BCDBCBE}");

		/// <summary>
		/// The host's command that opens a project file (argument: the path); 194 runs it for "--file" (this build's guid).
		/// </summary>
		public static readonly Guid OpenCommandGuid = new Guid("{3E6B0F7A-2C41-4D8E-9A15-7B2C9D0E4F61}");
	}
}
