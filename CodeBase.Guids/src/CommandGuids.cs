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
		/// The IEC 61850 editor's batch command that exports the server's configuration file: arguments file, server object
		/// guid (part 170, ExportFromExternCommand; asked by 166's configuration file sending).
		/// </summary>
		public static readonly Guid Iec61850ExportCommand = new Guid("{D879BB1A-E736-4E9F-AB7B-9049CCADD9D1}");

		/// <summary>
		/// The host's command that logs in to the active application (the guid part 034 watches too).
		/// </summary>
		public static readonly Guid LoginActiveApplicationCommandGuid = new Guid("{C7A2DCEA-D175-45b1-A85B-4D589BCDBCBE}");

		/// <summary>
		/// The host's command that opens a project file (argument: the path); 194 runs it for "--file" (this build's guid).
		/// </summary>
		/// <summary>The build menu's clean-all command (013's helper runs it).</summary>
		public static readonly Guid CleanAllCommandGuid = new Guid("{7A4E2C95-1D83-4B6F-9E27-C5A1F8D3B640}");

		/// <summary>The edit menu's copy and paste commands (014's device grid serves them).</summary>
		public static readonly Guid EditCopyCommandGuid = new Guid("{2B9E5F13-6C47-4A81-B0D5-8E3F1A7C2D96}");

		public static readonly Guid PasteCommandGuid = new Guid("{C4D81A6E-0F35-4B92-97AE-5D2B6C8F1E03}");

		public static readonly Guid OpenCommandGuid = new Guid("{3E6B0F7A-2C41-4D8E-9A15-7B2C9D0E4F61}");

		/// <summary>The host's commands that 213's object-modification guard disables for protected objects (this build's guids):
		/// refactoring rename, add folder, add object, add object (list), edit cut, delete.</summary>
		public static readonly Guid RefactorRenameCommand = new Guid("{A3FAE870-7373-4369-A02A-7BEE298E2066}");

		public static readonly Guid AddFolderCommand = new Guid("{4932899C-322E-4D26-8A19-A8E0D4BED896}");

		public static readonly Guid AddObjectCommand = new Guid("{F1DF7486-3CBE-4CB3-A184-CA83E2EE113E}");

		public static readonly Guid AddObjectListCommandGuid = new Guid("{B82F95A2-5603-40E4-B55E-62D2F23A87E8}");

		public static readonly Guid EditCutCommandGuid = new Guid("{48F5BFC7-8776-450D-ACC4-BC4FCE47889C}");

		public static readonly Guid DeleteCommandGuid = new Guid("{D190AA45-69FE-45F0-AE27-3E4E0B7C7706}");
	}
}
