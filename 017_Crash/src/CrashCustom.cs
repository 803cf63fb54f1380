/*
 * Holds static, process-wide settings for crash reporting that the host sets before a crash:
 * product name, logo, assembly, support contact, extra-files provider and the exception types to
 * show as plain messages. CrashDialog, CrashReport and HandleExceptions read them when a crash is
 * handled.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Reflection;

namespace Crash {
	public static class CrashCustom {
		public static string SupportContact 
		{
			get {
				return _supportContact;
			}
			set {
				_supportContact = value;
			}
		}
		public static string ProductName {
			get {
				return _productName;
			}
			set {
				_productName = value;
			}
		}
		public static ICrashExtraFiles CrashExtraFiles {
			get {
				return _crashExtraFiles;
			}
			set {
				_crashExtraFiles = value;
			}
		}
		public static ArrayList TypeExceptions {
			get {
				return _typeExceptions;
			}
		}
		public static Image ProductLogo 
		{
			get {
				return _productLogo;
			}
			set {
				_productLogo = value;
			}
		}

		public static Assembly ProductAssembly 
		{
			get {
				return _productAssembly;
			}
			set {
				_productAssembly = value;
			}
		}

		/// <summary>
		/// Later lookups use Contains on the Type, so only the exact runtime type matches; a
		/// duplicate add is simply kept.
		/// </summary>
		public static void AddShowExceptionAsMessage(Type type) {
			_typeExceptions.Add(type);
		}

		static string _supportContact;
		static string _productName;
		static ICrashExtraFiles _crashExtraFiles;
		static readonly ArrayList _typeExceptions = new ArrayList();
		static Image _productLogo;
		static Assembly _productAssembly;
	}
}
