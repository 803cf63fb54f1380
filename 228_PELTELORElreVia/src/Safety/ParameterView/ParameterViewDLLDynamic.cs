/*
 * Offers the same native calls as the static bindings, but resolves each entry point at run time
 * from a versioned folder under the common folder, so the library location comes from the profile
 * environment instead of the current directory. Each public wrapper loads the library, looks up
 * its export by name, turns the pointer into a cdecl delegate and invokes it with the caller's
 * arguments. Any exception on that path is reported through the engine's message service and
 * turned into SPTResult.sptrOSEXCEPTION, so callers see failures only as a result code. No module
 * handle or delegate is cached, so every call repeats the lookup.
 */
using System;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.SafetyParameterControl;

namespace PELTELOR.ElreVia.Safety.ParameterView
{
	static class ParameterViewDLLDynamic
	{
		/// <summary>
		/// Each delegate mirrors one native signature and the attribute makes the marshaler call
		/// through the pointer with cdecl; strings use the default ANSI marshaling, and parameter
		/// order, ref and out must match the export exactly or the arguments will be misread.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		private delegate SPTResult CreateParameterViewNativeDelegate(IntPtr hwndParent, String stDescriptionFileName, String stDataFileName, string stFacetName, bool bEditMode, ref IntPtr ulHandle);
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		private delegate SPTResult DestroyParameterViewNativeDelegate(IntPtr ulHandle);
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		private delegate SPTResult SetCurrentLanguageNativeDelegate(IntPtr ulHandle, string stLanguageKey);
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		private delegate SPTResult ParameterViewSetKeyboardFocusNativeDelegate(IntPtr ulHandle);
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		private delegate SPTResult ParameterViewSizeChangedNativeDelegate(IntPtr ulHandle, int nHeight, int nWidth);
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		private delegate SPTResult OpenBlobNativeDelegate(String stDescriptionFileName, String stDataFileName, string stFacetName, ref IntPtr ulHandle);
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		private delegate SPTResult CloseBlobNativeDelegate(IntPtr ulHandle);
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		private delegate SPTResult GetNumberOfParametersNativeDelegate(IntPtr ulHandle, out UInt32 uNumber);
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		private delegate SPTResult GetParameterNativeDelegate(IntPtr ulHandle, int nParameterIndex, ref System.Text.StringBuilder sbParamName, ref System.Text.StringBuilder sbParamValue, out UInt32 uLengthName, out UInt32 uLengthValue);
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		private delegate SPTResult GetAllParametersAsStringNativeDelegate(IntPtr ulHandle, ref System.Text.StringBuilder sbParamString, out UInt32 uLength);
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		private delegate SPTResult CheckFileConsistencyNativeDelegate(string stBlobFilePath, string stValidationFilePath);

		/// <summary>
		/// Export names passed to GetProcAddress; the lookup is exact, so each must match the
		/// library's exported symbol character for character.
		/// </summary>
		static readonly string CREATEPVIEW = "sptrSCreateParameterView";
		static readonly string DESTROYPVIEW = "sptrSDestroyParameterView";
		static readonly string SETLANG = "sptrSSetCurrentLanguage";
		static readonly string SETKEYBFOCUS = "sptrSParameterViewSetKeyboardFocus";
		static readonly string SIZECHANGED = "sptrSParameterViewSizeChanged";
		static readonly string OPENBLOB = "sptrSOpenBlob";
		static readonly string CLOSEBLOB = "sptrSCloseBlob";
		static readonly string GETNUMPARAMS = "sptrSGetNumberOfParameters";
		static readonly string GETPARAM = "sptrSGetParameter";
		static readonly string GETALLPARAMS = "sptrSGetAllParametersAsString";
		static readonly string CHKCONSISTENCY = "sptrSCheckFileConsistency";
				

		/// <summary>
		/// Returns the module handle, or 0 when the library cannot be loaded; loading a module that
		/// is already loaded returns the same handle and raises its reference count.
		/// </summary>
		[DllImport("Kernel32.dll", CharSet=CharSet.Auto)]
		[System.Security.SuppressUnmanagedCodeSecurity()]
		private static extern UInt32 LoadLibrary(string stDllPath);

		/// <summary>
		/// Declared with ANSI strings because GetProcAddress takes only narrow export names; it
		/// returns IntPtr.Zero when the name is not exported.
		/// </summary>
		[DllImport("Kernel32.dll", CharSet=CharSet.Ansi)]
		[System.Security.SuppressUnmanagedCodeSecurity()]
		private static extern IntPtr GetProcAddress(UInt32 uModule, string stFunctionName);

		/// <summary>
		/// Shared by every wrapper: builds the library path, loads it and resolves the named
		/// export. Failures are reported but not thrown, so the method can return IntPtr.Zero; the
		/// caller then gets an exception from Marshal.GetDelegateForFunctionPointer and reports
		/// again.
		/// </summary>
		private static IntPtr GetProcAdressForFunction(string stFunctionName)
		{			
			// The version folder and file name are fixed here and repeated in the entry-point
			// error text below, so both must change together.
			string stPathToDll = ProfileEnvironment.CommonFolder + "\\SafetyNative\\1.0.0.4\\SPTWin32Ctrl.dll";
			UInt32 uModuleHandle = LoadLibrary(stPathToDll);
			// A failed load is only reported; execution continues and GetProcAddress is still
			// called with the zero handle.
			if(0 == uModuleHandle)
			{				
				APEnvironment.Engine.MessageService.Error(string.Format(Safety.ParameterView.Strings.UnableToLoadSPTDll, stPathToDll));
			}
			IntPtr adress = GetProcAddress(uModuleHandle, stFunctionName);
			// Reported here as well, yet the zero pointer is still returned; the delegate
			// conversion in the caller rejects it with an exception, which its catch turns into
			// sptrOSEXCEPTION.
			if(IntPtr.Zero == adress)
			{
				APEnvironment.Engine.MessageService.Error(string.Format(Safety.ParameterView.Strings.CannotFindEntryPoint, stFunctionName, "\\SafetyNative\\1.0.0.4\\SPTWin32Ctrl.dll"));
			}
			return adress;
		}
		
		/// <summary>
		/// Creates the view under hwndParent and writes its handle into ulHandle; on the exception
		/// path ulHandle keeps whatever the caller passed in, so the result must be checked before
		/// the handle is used.
		/// </summary>
		public static SPTResult sptrSCreateParameterView(IntPtr hwndParent, String stDescriptionFileName, String stDataFileName, string stFacetName, bool bEditMode, ref IntPtr ulHandle)
		{
			try
			{
				IntPtr func = GetProcAdressForFunction(CREATEPVIEW);
				CreateParameterViewNativeDelegate fc = (CreateParameterViewNativeDelegate)Marshal.GetDelegateForFunctionPointer(func, typeof(CreateParameterViewNativeDelegate));
				return fc(hwndParent, stDescriptionFileName, stDataFileName, stFacetName, bEditMode, ref ulHandle);
			}
			catch(Exception e)
			{
				// The message joins the exception text and, when present, the inner exception's
				// text after a colon and newline; only one level of inner exception is shown.
				APEnvironment.Engine.MessageService.Error(e.Message + ":\n" + (e.InnerException != null ? e.InnerException.Message : string.Empty));
			}
			// Reached only when the try block threw, since a successful call returns the native
			// result directly.
			return SPTResult.sptrOSEXCEPTION;
		}

		public static SPTResult sptrSDestroyParameterView(IntPtr ulHandle)
		{
			try
			{
				IntPtr func = GetProcAdressForFunction(DESTROYPVIEW);
				DestroyParameterViewNativeDelegate fc = (DestroyParameterViewNativeDelegate)Marshal.GetDelegateForFunctionPointer(func, typeof(DestroyParameterViewNativeDelegate));
				return fc(ulHandle);
			}
			catch(Exception e)
			{
				APEnvironment.Engine.MessageService.Error(e.Message + ":\n" + (e.InnerException != null ? e.InnerException.Message : string.Empty));
			}
			return SPTResult.sptrOSEXCEPTION;
		}

		public static SPTResult sptrSSetCurrentLanguage(IntPtr ulHandle, string stLanguageKey)
		{
			try
			{
				IntPtr func = GetProcAdressForFunction(SETLANG);
				SetCurrentLanguageNativeDelegate fc = (SetCurrentLanguageNativeDelegate)Marshal.GetDelegateForFunctionPointer(func, typeof(SetCurrentLanguageNativeDelegate));
				return fc(ulHandle, stLanguageKey);
			}
			catch(Exception e)
			{
				APEnvironment.Engine.MessageService.Error(e.Message + ":\n" + (e.InnerException != null ? e.InnerException.Message : string.Empty));
			}
			return SPTResult.sptrOSEXCEPTION;
		}
		
		public static SPTResult sptrSParameterViewSetKeyboardFocus(IntPtr ulHandle)
		{
			try
			{
				IntPtr func = GetProcAdressForFunction(SETKEYBFOCUS);
				ParameterViewSetKeyboardFocusNativeDelegate fc = (ParameterViewSetKeyboardFocusNativeDelegate)Marshal.GetDelegateForFunctionPointer(func, typeof(ParameterViewSetKeyboardFocusNativeDelegate));
				return fc(ulHandle);
			}
			catch(Exception e)
			{
				APEnvironment.Engine.MessageService.Error(e.Message + ":\n" + (e.InnerException != null ? e.InnerException.Message : string.Empty));
			}
			return SPTResult.sptrOSEXCEPTION;
		}

		/// <summary>
		/// Forwards height before width, in the same order as the native export.
		/// </summary>
		public static SPTResult sptrSParameterViewSizeChanged(IntPtr ulHandle, int nHeight, int nWidth)
		{
			try
			{
				IntPtr func = GetProcAdressForFunction(SIZECHANGED);
				ParameterViewSizeChangedNativeDelegate fc = (ParameterViewSizeChangedNativeDelegate)Marshal.GetDelegateForFunctionPointer(func, typeof(ParameterViewSizeChangedNativeDelegate));
				return fc(ulHandle, nHeight, nWidth);
			}
			catch(Exception e)
			{
				APEnvironment.Engine.MessageService.Error(e.Message + ":\n" + (e.InnerException != null ? e.InnerException.Message : string.Empty));
			}
			return SPTResult.sptrOSEXCEPTION;
		}
		
		public static SPTResult sptrSOpenBlob(String stDescriptionFileName, String stDataFileName, string stFacetName, ref IntPtr ulHandle)
		{
			try
			{
				IntPtr func = GetProcAdressForFunction(OPENBLOB);
				OpenBlobNativeDelegate fc = (OpenBlobNativeDelegate)Marshal.GetDelegateForFunctionPointer(func, typeof(OpenBlobNativeDelegate));
				return fc(stDescriptionFileName, stDataFileName, stFacetName, ref ulHandle);
			}
			catch(Exception e)
			{
				APEnvironment.Engine.MessageService.Error(e.Message + ":\n" + (e.InnerException != null ? e.InnerException.Message : string.Empty));
			}
			return SPTResult.sptrOSEXCEPTION;
		}

		public static SPTResult sptrSCloseBlob(IntPtr ulHandle)
		{
			try
			{
				IntPtr func = GetProcAdressForFunction(CLOSEBLOB);
				CloseBlobNativeDelegate fc = (CloseBlobNativeDelegate)Marshal.GetDelegateForFunctionPointer(func, typeof(CloseBlobNativeDelegate));
				return fc(ulHandle);
			}
			catch(Exception e)
			{
				APEnvironment.Engine.MessageService.Error(e.Message + ":\n" + (e.InnerException != null ? e.InnerException.Message : string.Empty));
			}
			return SPTResult.sptrOSEXCEPTION;
		}

		public static SPTResult sptrSGetNumberOfParameters(IntPtr ulHandle, out UInt32 uNumber)
		{
			// Preset to 0 so the count is defined when the lookup or the call throws; C# also
			// requires the out value to be set on that path.
			uNumber = 0;
			try
			{
				IntPtr func = GetProcAdressForFunction(GETNUMPARAMS);
				GetNumberOfParametersNativeDelegate fc = (GetNumberOfParametersNativeDelegate)Marshal.GetDelegateForFunctionPointer(func, typeof(GetNumberOfParametersNativeDelegate));
				return fc(ulHandle, out uNumber);
			}
			catch(Exception e)
			{
				APEnvironment.Engine.MessageService.Error(e.Message + ":\n" + (e.InnerException != null ? e.InnerException.Message : string.Empty));
			}
			return SPTResult.sptrOSEXCEPTION;
		}

		public static SPTResult sptrSGetParameter(IntPtr ulHandle, int nParameterIndex, ref System.Text.StringBuilder sbParamName, ref System.Text.StringBuilder sbParamValue, out UInt32 uLengthName, out UInt32 uLengthValue)
		{
			// Both lengths start at 0 for the same reason, and the StringBuilder references are
			// handed on by ref to the native call unchanged.
			uLengthName = 0;
			uLengthValue = 0;
			try
			{
				IntPtr func = GetProcAdressForFunction(GETPARAM);
				GetParameterNativeDelegate fc = (GetParameterNativeDelegate)Marshal.GetDelegateForFunctionPointer(func, typeof(GetParameterNativeDelegate));
				return fc(ulHandle, nParameterIndex, ref sbParamName, ref sbParamValue, out uLengthName, out uLengthValue);
			}
			catch(Exception e)
			{
				APEnvironment.Engine.MessageService.Error(e.Message + ":\n" + (e.InnerException != null ? e.InnerException.Message : string.Empty));
			}
			return SPTResult.sptrOSEXCEPTION;
		}

		public static SPTResult sptrSGetAllParametersAsString(IntPtr ulHandle, ref System.Text.StringBuilder sbParamString, out UInt32 uLength)
		{
			// Set up front so uLength is 0 whenever the result is sptrOSEXCEPTION.
			uLength = 0;
			try
			{
				IntPtr func = GetProcAdressForFunction(GETALLPARAMS);
				GetAllParametersAsStringNativeDelegate fc = (GetAllParametersAsStringNativeDelegate)Marshal.GetDelegateForFunctionPointer(func, typeof(GetAllParametersAsStringNativeDelegate));
				return fc(ulHandle, ref sbParamString, out uLength);
			}
			catch(Exception e)
			{
				APEnvironment.Engine.MessageService.Error(e.Message + ":\n" + (e.InnerException != null ? e.InnerException.Message : string.Empty));
			}
			return SPTResult.sptrOSEXCEPTION;
		}
		
		/// <summary>
		/// Takes two file paths and no handle, so it can run without a view or blob being open.
		/// </summary>
		public static SPTResult sptrSCheckFileConsistency(string stBlobFilePath, string stValidationFilePath)
		{
			try
			{
				IntPtr func = GetProcAdressForFunction(CHKCONSISTENCY);
				CheckFileConsistencyNativeDelegate fc = (CheckFileConsistencyNativeDelegate)Marshal.GetDelegateForFunctionPointer(func, typeof(CheckFileConsistencyNativeDelegate));
				return fc(stBlobFilePath, stValidationFilePath);
			}
			catch(Exception e)
			{
				APEnvironment.Engine.MessageService.Error(e.Message + ":\n" + (e.InnerException != null ? e.InnerException.Message : string.Empty));
			}
			return SPTResult.sptrOSEXCEPTION;
		}
	}
}
