/*
 * Collects shared constants. They are file suffixes for the CompileInfo and boot-info files and
 * their guid lists, a byte-count label, a fixed workspace object guid, a waiting time, a
 * compression level, a percentage multiplier, and the keys the reload commands pass to the message
 * service when they report errors.
 */
using System;

namespace PelreLin.FenlaRex.CompileInfoReload
{
	/// <summary>
	/// A small class with all constants, used in this pluic
	/// </summary>
	public static class Constants
	{
		#region

		public readonly static string SUFFIX_COMPILEINFO = ".compileinfo";
		public readonly static string SUFFIX_COMPILEINFOGUIDS = ".compileinfo_guids";
		public readonly static string SUFFIX_BOOTINFO = ".bootinfo";
		public readonly static string SUFFIX_BOOTINFOGUIDS = ".bootinfo_guids";
		public readonly static string STR_BYTES = " bytes";
		public readonly static Guid GUID_WORKSPACEOBJECT = new Guid("{6470A90F-B7CB-43ac-9AE5-94B2338B4573}");
		public readonly static ushort ASYNC_WAITING_TIME = 10;
		public readonly static int COMPRESS_LEVEL = -1;
		public static readonly ushort PERCENT_MULTIPLE = 100;
		#endregion

		#region Exception Type
		/// <summary>
		/// Each key is passed as the second argument of MessageService.Error by the matching upload
		/// or download command.
		/// </summary>
		public readonly static string EXCEPTION_UPLOADCOMPILEINFOSELECTEDAPP = "ErrorUploadCompileInfoSelectedApp";
		public readonly static string EXCEPTION_UPLOADCOMPILEINFOACTIVEAPP = "ErrorUploadCompileInfoActiveApp";
		public readonly static string EXCEPTION_DOWNLOADCOMPILEINFOSELECTEDAPP = "ErrorDownloadCompileInfoSelectedApp";
		public readonly static string EXCEPTION_DOWNLOADCOMPILEINFOACTIVEAPP = "ErrorDownloadCompileInfoActiveApp";
		#endregion
	}
}
