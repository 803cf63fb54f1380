/*
 * Declares the entry points of a native variable-browsing library and a set of numbered result
 * codes. Create yields a session handle that Configure, SetLogFile, Connect, Disconnect,
 * UploadFile, BrowseStart and Destroy take. BrowseStart returns a second handle for one browse
 * result, which the count, variable, variable-info and application calls read and BrowseFinish
 * ends. Variable details come back in SymbolInfo records whose names stay as native pointers.
 */
using System;
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.DataSourcesProviderSymbolic.IecVarAccessBrowse
{
	/// <summary>
	/// Every member has an explicit value, so inserting or reordering members does not shift the
	/// numbers of the others.
	/// </summary>
	internal enum IecVarAccessErrorCodes
	{
		/// <summary>
		/// Zero is also the enum's default value, so an unassigned field of this type reads as Ok.
		/// </summary>
		Ok					= 0,
		Failed				= 1,
		Parameter			= 2,
		Moredata			= 3,
		Internal			= 4,
		PLC_Not_Connected	= 5,
		PLC_Login_Failed	= 6,
		PLC_No_Cyclic_List_Defined = 7,
		PLCHandler_Inactive	= 8,
		Loading_Symbols_Failed	= 9,
		Comm_Fatal					= 10,
		No_Configuration			= 11,
		Exception					= 12,
		Timeout						= 13,
		Still_Connected				= 14,
		Reconnectthread_Still_Active	= 15,
		PLC_Not_Connected_Symbols_Loaded = 16,
		No_Update					= 17,
		Targetid_Mismatch			= 18,
		No_Object					= 19,
		Busy						= 20,
		Invalid_Symbol				= 21,
		No_Project					= 22,
		File_Error					= 23,
		Retain_Mismatch				= 24,
		No_Access_Rights			= 25,
		Duplicate_PLC_Name			= 26,
		Size_Mismatch				= 27,
	}

	/// <summary>
	/// All imports use the same library and Cdecl, and with ExactSpelling false the runtime may
	/// also look for an ANSI-suffixed export name.
	/// </summary>
	internal static class PInvoke
	{
		[DllImport("IecVarAccessBrowsing.dll", EntryPoint="IecVarAccBrowsingCreate", CallingConvention=CallingConvention.Cdecl, ExactSpelling=false)]
		internal static extern IntPtr Create();

		[DllImport("IecVarAccessBrowsing.dll", EntryPoint="IecVarAccBrowsingDestroy", CallingConvention=CallingConvention.Cdecl, ExactSpelling=false)]
		internal static extern Int32 Destroy(IntPtr hBrowsing);

		/// <summary>
		/// The managed string is converted to a null-terminated ANSI copy for the call only.
		/// </summary>
		[DllImport("IecVarAccessBrowsing.dll", EntryPoint="IecVarAccBrowsingConfigure", CallingConvention=CallingConvention.Cdecl, ExactSpelling=false)]
		internal static extern Int32 Configure(IntPtr hBrowsing, [MarshalAs(UnmanagedType.LPStr)] string iniContent);

		[DllImport("IecVarAccessBrowsing.dll", EntryPoint="IecVarAccBrowsingSetLogFile", CallingConvention=CallingConvention.Cdecl, ExactSpelling=false)]
		internal static extern Int32 SetLogFile(IntPtr hBrowsing, [MarshalAs(UnmanagedType.LPStr)] string path);

		[DllImport("IecVarAccessBrowsing.dll", EntryPoint="IecVarAccBrowsingConnect", CallingConvention=CallingConvention.Cdecl, ExactSpelling=false)]
		internal static extern Int32 Connect(IntPtr hBrowsing);

		[DllImport("IecVarAccessBrowsing.dll", EntryPoint="IecVarAccBrowsingDisconnect", CallingConvention=CallingConvention.Cdecl, ExactSpelling=false)]
		internal static extern Int32 Disconnect(IntPtr hBrowsing);

		/// <summary>
		/// The returned handle is distinct from hBrowsing and belongs to this one browse.
		/// </summary>
		[DllImport("IecVarAccessBrowsing.dll", EntryPoint="IecVarAccBrowsingStartBrowseVariables", CallingConvention=CallingConvention.Cdecl, ExactSpelling=false)]
		internal static extern IntPtr BrowseStart(IntPtr hBrowsing);

		[DllImport("IecVarAccessBrowsing.dll", EntryPoint="IecVarAccBrowsingFinishBrowseVariables", CallingConvention=CallingConvention.Cdecl, ExactSpelling=false)]
		internal static extern Int32	BrowseFinish(IntPtr hBrowseResult);

		/// <summary>
		/// Being ref, numVars must be assigned before the call, and the native side writes the
		/// count back into it.
		/// </summary>
		[DllImport("IecVarAccessBrowsing.dll", EntryPoint="IecVarAccBrowsingBrowseVariablesGetCount", CallingConvention=CallingConvention.Cdecl, ExactSpelling=false)]
		internal static extern Int32	BrowseGetCount(IntPtr hBrowseResult, ref UInt32 numVars);

		/// <summary>
		/// startOffset and numEntries select a window, e.g. offset 100 with 50 entries for items
		/// 100 to 149, so the array should hold at least numEntries slots.
		/// </summary>
		[DllImport("IecVarAccessBrowsing.dll", EntryPoint="IecVarAccBrowsingBrowseVariablesGetVariables", CallingConvention=CallingConvention.Cdecl, ExactSpelling=false)]
		internal static extern Int32 BrowseGetVariables(IntPtr hBrowseResult, UInt32 startOffset, UInt32 numEntries, 
			[MarshalAs(UnmanagedType.LPArray)] IntPtr[] resultingValues);

		/// <summary>
		/// SymbolInfo is not blittable because of its Ansi char, so without Out the filled records
		/// would not be copied back.
		/// </summary>
		[DllImport("IecVarAccessBrowsing.dll", EntryPoint="IecVarAccBrowsingBrowseVariablesGetVariablesInfo", CallingConvention=CallingConvention.Cdecl, ExactSpelling=false)]
		internal static extern Int32 BrowseGetVariableInfo(IntPtr hBrowseResult, UInt32 startOffset, UInt32 numEntries,
			[In, Out] SymbolInfo[] resultingValues);

		[DllImport("IecVarAccessBrowsing.dll", EntryPoint="IecVarAccBrowsingUploadFile", CallingConvention=CallingConvention.Cdecl, ExactSpelling=false)]
		internal static extern Int32 UploadFile(IntPtr hBrowsing, [MarshalAs(UnmanagedType.LPStr)] string sFileNamePlc, [MarshalAs(UnmanagedType.LPStr)] string sFileNameHost);

		[DllImport("IecVarAccessBrowsing.dll", EntryPoint="IecVarAccBrowsingGetApplicationCount", CallingConvention=CallingConvention.Cdecl, ExactSpelling=false)]
		internal static extern Int32 BrowseGetApplicationCount(IntPtr hBrowseResult, ref UInt32 uiCountApplications);

		/// <summary>
		/// The name arrives as a raw native pointer, not a marshaled string.
		/// </summary>
		[DllImport("IecVarAccessBrowsing.dll", EntryPoint="IecVarAccBrowsingGetApplicationName", CallingConvention=CallingConvention.Cdecl, ExactSpelling=false)]
		internal static extern Int32 BrowseGetApplicationName(IntPtr hBrowseResult, UInt32 uiIndex, 
			ref IntPtr applicationName);

		/// <summary>
		/// Sequential layout keeps the native field order, and CharSet Ansi makes Access marshal as
		/// a single byte.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi)]
		internal struct SymbolInfo
		{
			/// <summary>
			/// Kept as pointers so the marshaler neither copies nor frees the native name strings.
			/// </summary>
			internal IntPtr	SymbolNamePtr;
			internal IntPtr	TypeNamePtr;
			internal UInt32	TypeId;
			internal UInt32	Size;
			internal Char	Access;
		};
	}
}
