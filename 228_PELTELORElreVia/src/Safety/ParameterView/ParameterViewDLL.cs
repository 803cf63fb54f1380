/*
 * Declares static P/Invoke bindings to the native control library at a fixed relative path,
 * covering two handle-based groups: a parameter view hosted in a parent window, and a blob opened
 * from description and data files whose parameters can be counted and read. Each create or open
 * call writes a handle through its ref argument, and that handle is what the later calls on the
 * same group take. All strings are marshaled as ANSI, every entry point uses the cdecl convention,
 * and every call returns an SPTResult.
 */
using System;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.Safety.ParameterView
{
	static class ParameterViewDLL
	{
		/// <summary>
		/// Relative path, so the loader resolves it against the process's current directory;
		/// binding happens on the first call, so a missing library or export surfaces then as an
		/// exception rather than when the class is loaded.
		/// </summary>
		internal const string stDLLPATH = ".\\SPTWin32Ctrl.dll";
		internal static readonly string stPARAMETERVIEW_NAME = "Safety Parameter Tool";
		

		/// <summary>
		/// bool is marshaled as a four-byte Win32 BOOL by default; ulHandle must be passed by ref
		/// so the native side can write the new view handle back.
		/// </summary>
		[DllImport((stDLLPATH), EntryPoint = "sptrSCreateParameterView", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
		[System.Security.SuppressUnmanagedCodeSecurity()] 
		public static extern SPTResult sptrSCreateParameterView(IntPtr hwndParent, String stDescriptionFileName, String stDataFileName, string stFacetName, bool bEditMode, ref IntPtr ulHandle);

		[DllImport((stDLLPATH), EntryPoint = "sptrSDestroyParameterView", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
		[System.Security.SuppressUnmanagedCodeSecurity()] 
		public static extern SPTResult sptrSDestroyParameterView(IntPtr ulHandle);

		[DllImport((stDLLPATH), EntryPoint="sptrSSetCurrentLanguage", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.Cdecl)]
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public static extern SPTResult sptrSSetCurrentLanguage(IntPtr ulHandle, string stLanguageKey);
		
		[DllImport((stDLLPATH), EntryPoint = "sptrSParameterViewSetKeyboardFocus", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
		[System.Security.SuppressUnmanagedCodeSecurity()] 	
		public static extern SPTResult sptrSParameterViewSetKeyboardFocus(IntPtr ulHandle);

		/// <summary>
		/// Height comes before width in this signature, so callers must keep that order.
		/// </summary>
		[DllImport((stDLLPATH), EntryPoint = "sptrSParameterViewSizeChanged", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
		[System.Security.SuppressUnmanagedCodeSecurity()] 
		public static extern SPTResult sptrSParameterViewSizeChanged(IntPtr ulHandle, int nHeight, int nWidth);

		[DllImport((stDLLPATH), EntryPoint = "sptrSOpenBlob", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public static extern SPTResult sptrSOpenBlob(String stDescriptionFileName, String stDataFileName, string stFacetName, ref IntPtr ulHandle);

		[DllImport((stDLLPATH), EntryPoint = "sptrSCloseBlob", CharSet=CharSet.Ansi, CallingConvention=CallingConvention.Cdecl)]
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public static extern SPTResult sptrSCloseBlob(IntPtr ulHandle);

		[DllImport((stDLLPATH), EntryPoint = "sptrSGetNumberOfParameters", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public static extern SPTResult sptrSGetNumberOfParameters(IntPtr ulHandle, out UInt32 uNumber);

		/// <summary>
		/// The two StringBuilder buffers are passed by ref and their lengths come back through the
		/// out arguments; nParameterIndex selects which parameter is read.
		/// </summary>
		[DllImport((stDLLPATH), EntryPoint = "sptrSGetParameter", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public static extern SPTResult sptrSGetParameter(IntPtr ulHandle, int nParameterIndex, ref System.Text.StringBuilder sbParamName, ref System.Text.StringBuilder sbParamValue, out UInt32 uLengthName, out UInt32 uLengthValue);

		[DllImport((stDLLPATH), EntryPoint = "sptrSGetAllParametersAsString", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public static extern SPTResult sptrSGetAllParametersAsString(IntPtr ulHandle, ref System.Text.StringBuilder sbParamString, out UInt32 uLength);

		[DllImport((stDLLPATH), EntryPoint = "sptrSCheckFileConsistency", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
		[System.Security.SuppressUnmanagedCodeSecurity()]
		public static extern SPTResult sptrSCheckFileConsistency(string stBlobFilePath, string stValidationFilePath);
	}
}
