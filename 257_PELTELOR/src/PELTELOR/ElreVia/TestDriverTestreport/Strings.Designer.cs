using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.TestDriverTestreport {
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
	[DebuggerNonUserCode]
	internal class Strings {

		private static ResourceManager resourceMan;
		private static CultureInfo resourceCulture;

		internal Strings() {
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager {
			get {
				if (resourceMan == null) {
					resourceMan = new ResourceManager("PELTELOR.ElreVia.TestDriverTestreport.Strings", typeof(Strings).Assembly);
				}
				return resourceMan;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture {
			get {
				return resourceCulture;
			}
			set {
				resourceCulture = value;
			}
		}

		internal static string ADD_FILE_FILE_NOT_ADDED {
			get {
				return ResourceManager.GetString("ADD_FILE_FILE_NOT_ADDED", resourceCulture);
			}
		}

		internal static string ADD_RESULT_INFO_FAILED {
			get {
				return ResourceManager.GetString("ADD_RESULT_INFO_FAILED", resourceCulture);
			}
		}

		internal static string CannotResolveAlternativesForX0 {
			get {
				return ResourceManager.GetString("CannotResolveAlternativesForX0", resourceCulture);
			}
		}

		internal static string Caption_UnknownOS {
			get {
				return ResourceManager.GetString("Caption_UnknownOS", resourceCulture);
			}
		}

		internal static string ComponentManagerNotFoundOnTargetDevice {
			get {
				return ResourceManager.GetString("ComponentManagerNotFoundOnTargetDevice", resourceCulture);
			}
		}

		internal static string DEFAULT_DEVICE_REPOSITORY {
			get {
				return ResourceManager.GetString("DEFAULT_DEVICE_REPOSITORY", resourceCulture);
			}
		}

		internal static string Description_CFG_ALTERNATIVES {
			get {
				return ResourceManager.GetString("Description_CFG_ALTERNATIVES", resourceCulture);
			}
		}

		internal static string Description_CFG_DEPTH {
			get {
				return ResourceManager.GetString("Description_CFG_DEPTH", resourceCulture);
			}
		}

		internal static string Description_CFG_FILE_NAME {
			get {
				return ResourceManager.GetString("Description_CFG_FILE_NAME", resourceCulture);
			}
		}

		internal static string Description_CFG_FLATTEN {
			get {
				return ResourceManager.GetString("Description_CFG_FLATTEN", resourceCulture);
			}
		}

		internal static string Description_CFG_INFORMATION {
			get {
				return ResourceManager.GetString("Description_CFG_INFORMATION", resourceCulture);
			}
		}

		internal static string Description_CFG_LOGPACKAGES {
			get {
				return ResourceManager.GetString("Description_CFG_LOGPACKAGES", resourceCulture);
			}
		}

		internal static string Description_CFG_LOGPLUGINS {
			get {
				return ResourceManager.GetString("Description_CFG_LOGPLUGINS", resourceCulture);
			}
		}

		internal static string Description_CFG_NAME {
			get {
				return ResourceManager.GetString("Description_CFG_NAME", resourceCulture);
			}
		}

		internal static string Description_CFG_OUTPUT_VARIABLE {
			get {
				return ResourceManager.GetString("Description_CFG_OUTPUT_VARIABLE", resourceCulture);
			}
		}

		internal static string Description_CFG_PATH {
			get {
				return ResourceManager.GetString("Description_CFG_PATH", resourceCulture);
			}
		}

		internal static string Description_CFG_PLUGINSFILTER {
			get {
				return ResourceManager.GetString("Description_CFG_PLUGINSFILTER", resourceCulture);
			}
		}

		internal static string Description_CFG_REGEX {
			get {
				return ResourceManager.GetString("Description_CFG_REGEX", resourceCulture);
			}
		}

		internal static string Description_CFG_SELECTED_SCOPE {
			get {
				return ResourceManager.GetString("Description_CFG_SELECTED_SCOPE", resourceCulture);
			}
		}

		internal static string Description_CFG_SEVERITY {
			get {
				return ResourceManager.GetString("Description_CFG_SEVERITY", resourceCulture);
			}
		}

		internal static string Description_CFG_VERSION {
			get {
				return ResourceManager.GetString("Description_CFG_VERSION", resourceCulture);
			}
		}

		internal static string Description_CFG_VERSIONNAME {
			get {
				return ResourceManager.GetString("Description_CFG_VERSIONNAME", resourceCulture);
			}
		}

		internal static string Description_TestDriver {
			get {
				return ResourceManager.GetString("Description_TestDriver", resourceCulture);
			}
		}

		internal static string DEVICE_IS_NOT_ONLINEDEVICE11 {
			get {
				return ResourceManager.GetString("DEVICE_IS_NOT_ONLINEDEVICE11", resourceCulture);
			}
		}

		internal static string DEVICE_REPOSITORY_NEEDED {
			get {
				return ResourceManager.GetString("DEVICE_REPOSITORY_NEEDED", resourceCulture);
			}
		}

		internal static string DEVICE_REPOSITORY_NEEDED1 {
			get {
				return ResourceManager.GetString("DEVICE_REPOSITORY_NEEDED1", resourceCulture);
			}
		}

		internal static string DialogTitle_AddFileToTestReport {
			get {
				return ResourceManager.GetString("DialogTitle_AddFileToTestReport", resourceCulture);
			}
		}

		internal static string Error_ConfigEntry_NullOrEmpty {
			get {
				return ResourceManager.GetString("Error_ConfigEntry_NullOrEmpty", resourceCulture);
			}
		}

		internal static string Error_InvalidScope {
			get {
				return ResourceManager.GetString("Error_InvalidScope", resourceCulture);
			}
		}

		internal static string Error_InvalidSeverity {
			get {
				return ResourceManager.GetString("Error_InvalidSeverity", resourceCulture);
			}
		}

		internal static string ERROR_LIBRARY_NOT_INSTALLED {
			get {
				return ResourceManager.GetString("ERROR_LIBRARY_NOT_INSTALLED", resourceCulture);
			}
		}

		internal static string Error_NotSupported {
			get {
				return ResourceManager.GetString("Error_NotSupported", resourceCulture);
			}
		}

		internal static string ERROR_UNKNOWN_VERSION_FILE0_CORRUPT_ERROR1 {
			get {
				return ResourceManager.GetString("ERROR_UNKNOWN_VERSION_FILE0_CORRUPT_ERROR1", resourceCulture);
			}
		}

		internal static string ERROR_UNKNOWN_VERSION_NONEXISTENCE_FILE0FILE1 {
			get {
				return ResourceManager.GetString("ERROR_UNKNOWN_VERSION_NONEXISTENCE_FILE0FILE1", resourceCulture);
			}
		}

		internal static string ERROR_VERSION_APPADDON_AND_SETUP {
			get {
				return ResourceManager.GetString("ERROR_VERSION_APPADDON_AND_SETUP", resourceCulture);
			}
		}

		internal static string ERROR_VERSION_APPADON_NOT_FOUND0 {
			get {
				return ResourceManager.GetString("ERROR_VERSION_APPADON_NOT_FOUND0", resourceCulture);
			}
		}

		internal static string ERROR_VERSION_SETUP_NOT_FOUND0 {
			get {
				return ResourceManager.GetString("ERROR_VERSION_SETUP_NOT_FOUND0", resourceCulture);
			}
		}

		internal static string FileFilter_AddFile {
			get {
				return ResourceManager.GetString("FileFilter_AddFile", resourceCulture);
			}
		}

		internal static string FILTER_REGEX_NONE {
			get {
				return ResourceManager.GetString("FILTER_REGEX_NONE", resourceCulture);
			}
		}

		internal static string FILTER_REGEX_PRINTED {
			get {
				return ResourceManager.GetString("FILTER_REGEX_PRINTED", resourceCulture);
			}
		}

		internal static string HELPER_PARAM_NOT_FOUND {
			get {
				return ResourceManager.GetString("HELPER_PARAM_NOT_FOUND", resourceCulture);
			}
		}

		internal static string IMANAGED_LIBRARY_MANAGER_NEEDED {
			get {
				return ResourceManager.GetString("IMANAGED_LIBRARY_MANAGER_NEEDED", resourceCulture);
			}
		}

		internal static string NO_DEVICE_PATH {
			get {
				return ResourceManager.GetString("NO_DEVICE_PATH", resourceCulture);
			}
		}

		internal static string NO_LIBMAN_PATH {
			get {
				return ResourceManager.GetString("NO_LIBMAN_PATH", resourceCulture);
			}
		}

		internal static string NO_PRIMARY_PROJECT_LOADED {
			get {
				return ResourceManager.GetString("NO_PRIMARY_PROJECT_LOADED", resourceCulture);
			}
		}

		internal static string NoLoggerEntriesFromComponentManagerFound {
			get {
				return ResourceManager.GetString("NoLoggerEntriesFromComponentManagerFound", resourceCulture);
			}
		}

		internal static string NoLoggerEntriesReceived {
			get {
				return ResourceManager.GetString("NoLoggerEntriesReceived", resourceCulture);
			}
		}

		internal static string OBJECT_MANAGER_8_NEEDED {
			get {
				return ResourceManager.GetString("OBJECT_MANAGER_8_NEEDED", resourceCulture);
			}
		}

		internal static string PACKAGE_HEADER {
			get {
				return ResourceManager.GetString("PACKAGE_HEADER", resourceCulture);
			}
		}

		internal static string RUNTIME_MODULES_DEVICE {
			get {
				return ResourceManager.GetString("RUNTIME_MODULES_DEVICE", resourceCulture);
			}
		}

		internal static string RUNTIME_MODULES_HEADER {
			get {
				return ResourceManager.GetString("RUNTIME_MODULES_HEADER", resourceCulture);
			}
		}

		internal static string RUNTIME_MODULES_MODULES {
			get {
				return ResourceManager.GetString("RUNTIME_MODULES_MODULES", resourceCulture);
			}
		}

		internal static string RUNTIME_MODULES_NODE {
			get {
				return ResourceManager.GetString("RUNTIME_MODULES_NODE", resourceCulture);
			}
		}

		internal static string RUNTIME_MODULES_TARGETID {
			get {
				return ResourceManager.GetString("RUNTIME_MODULES_TARGETID", resourceCulture);
			}
		}

		internal static string RUNTIME_MODULES_TARGETNAME {
			get {
				return ResourceManager.GetString("RUNTIME_MODULES_TARGETNAME", resourceCulture);
			}
		}

		internal static string RUNTIME_MODULES_TARGETTYPE {
			get {
				return ResourceManager.GetString("RUNTIME_MODULES_TARGETTYPE", resourceCulture);
			}
		}

		internal static string RUNTIME_MODULES_TARGETVERSION {
			get {
				return ResourceManager.GetString("RUNTIME_MODULES_TARGETVERSION", resourceCulture);
			}
		}

		internal static string RUNTIME_MODULES_VENDOR {
			get {
				return ResourceManager.GetString("RUNTIME_MODULES_VENDOR", resourceCulture);
			}
		}

		internal static string Scope_TestAction {
			get {
				return ResourceManager.GetString("Scope_TestAction", resourceCulture);
			}
		}

		internal static string Scope_TestCase {
			get {
				return ResourceManager.GetString("Scope_TestCase", resourceCulture);
			}
		}

		internal static string Scope_TestRun {
			get {
				return ResourceManager.GetString("Scope_TestRun", resourceCulture);
			}
		}

		internal static string Scope_TestScript {
			get {
				return ResourceManager.GetString("Scope_TestScript", resourceCulture);
			}
		}

		internal static string Severity_Error {
			get {
				return ResourceManager.GetString("Severity_Error", resourceCulture);
			}
		}

		internal static string Severity_Information {
			get {
				return ResourceManager.GetString("Severity_Information", resourceCulture);
			}
		}

		internal static string Severity_Warning {
			get {
				return ResourceManager.GetString("Severity_Warning", resourceCulture);
			}
		}

		internal static string TextPart_Packages {
			get {
				return ResourceManager.GetString("TextPart_Packages", resourceCulture);
			}
		}

		internal static string TextPart_Platform {
			get {
				return ResourceManager.GetString("TextPart_Platform", resourceCulture);
			}
		}

		internal static string TextPart_PlugIns {
			get {
				return ResourceManager.GetString("TextPart_PlugIns", resourceCulture);
			}
		}

		internal static string TextPart_Slash32bit {
			get {
				return ResourceManager.GetString("TextPart_Slash32bit", resourceCulture);
			}
		}

		internal static string TextPart_Slash64bit {
			get {
				return ResourceManager.GetString("TextPart_Slash64bit", resourceCulture);
			}
		}

		internal static string VERSION_INFO_DEFAULT_RESOLUTION {
			get {
				return ResourceManager.GetString("VERSION_INFO_DEFAULT_RESOLUTION", resourceCulture);
			}
		}

		internal static string VERSION_INFO_DEVICE {
			get {
				return ResourceManager.GetString("VERSION_INFO_DEVICE", resourceCulture);
			}
		}

		internal static string VERSION_INFO_DEVICE_ALTERNATIVE_HEADER {
			get {
				return ResourceManager.GetString("VERSION_INFO_DEVICE_ALTERNATIVE_HEADER", resourceCulture);
			}
		}

		internal static string VERSION_INFO_DEVICE_INFORMATION {
			get {
				return ResourceManager.GetString("VERSION_INFO_DEVICE_INFORMATION", resourceCulture);
			}
		}

		internal static string VERSION_INFO_EFFECTIVE_RESOLUTION {
			get {
				return ResourceManager.GetString("VERSION_INFO_EFFECTIVE_RESOLUTION", resourceCulture);
			}
		}

		internal static string VERSION_INFO_ENGINEERING_INSTALLED_VERSIONS {
			get {
				return ResourceManager.GetString("VERSION_INFO_ENGINEERING_INSTALLED_VERSIONS", resourceCulture);
			}
		}

		internal static string VERSION_INFO_ENGINEERING_MAIN {
			get {
				return ResourceManager.GetString("VERSION_INFO_ENGINEERING_MAIN", resourceCulture);
			}
		}

		internal static string VERSION_INFO_ENGINEERING_PLATFORM {
			get {
				return ResourceManager.GetString("VERSION_INFO_ENGINEERING_PLATFORM", resourceCulture);
			}
		}

		internal static string VERSION_INFO_ENGINEERING_PLUGINS_FILTERED {
			get {
				return ResourceManager.GetString("VERSION_INFO_ENGINEERING_PLUGINS_FILTERED", resourceCulture);
			}
		}

		internal static string VERSION_INFO_ENGINEERING_PLUGINS_NOFILTER {
			get {
				return ResourceManager.GetString("VERSION_INFO_ENGINEERING_PLUGINS_NOFILTER", resourceCulture);
			}
		}

		internal static string VERSION_INFO_FILTER {
			get {
				return ResourceManager.GetString("VERSION_INFO_FILTER", resourceCulture);
			}
		}

		internal static string VERSION_INFO_ID {
			get {
				return ResourceManager.GetString("VERSION_INFO_ID", resourceCulture);
			}
		}

		internal static string VERSION_INFO_LIBRARY_ALTERNATIVE_HEADER {
			get {
				return ResourceManager.GetString("VERSION_INFO_LIBRARY_ALTERNATIVE_HEADER", resourceCulture);
			}
		}

		internal static string VERSION_INFO_LIBRARY_INFORMATION {
			get {
				return ResourceManager.GetString("VERSION_INFO_LIBRARY_INFORMATION", resourceCulture);
			}
		}

		internal static string VERSION_INFO_LIBRARY_MANAGED_SUBHEADER {
			get {
				return ResourceManager.GetString("VERSION_INFO_LIBRARY_MANAGED_SUBHEADER", resourceCulture);
			}
		}

		internal static string VERSION_INFO_LIBRARY_MANAGER {
			get {
				return ResourceManager.GetString("VERSION_INFO_LIBRARY_MANAGER", resourceCulture);
			}
		}

		internal static string VERSION_INFO_LIBRARY_PLACEHOLDERS_SUBHEADER {
			get {
				return ResourceManager.GetString("VERSION_INFO_LIBRARY_PLACEHOLDERS_SUBHEADER", resourceCulture);
			}
		}

		internal static string VERSION_INFO_LIBRARY_SUBHEADER_REFERENCED {
			get {
				return ResourceManager.GetString("VERSION_INFO_LIBRARY_SUBHEADER_REFERENCED", resourceCulture);
			}
		}

		internal static string VERSION_INFO_LIBRARY_UNMANAGED_SUBHEADER {
			get {
				return ResourceManager.GetString("VERSION_INFO_LIBRARY_UNMANAGED_SUBHEADER", resourceCulture);
			}
		}

		internal static string VERSION_INFO_MODULEID {
			get {
				return ResourceManager.GetString("VERSION_INFO_MODULEID", resourceCulture);
			}
		}

		internal static string VERSION_INFO_NAME {
			get {
				return ResourceManager.GetString("VERSION_INFO_NAME", resourceCulture);
			}
		}

		internal static string VERSION_INFO_PROJECT {
			get {
				return ResourceManager.GetString("VERSION_INFO_PROJECT", resourceCulture);
			}
		}

		internal static string VERSION_INFO_REPOSITORY {
			get {
				return ResourceManager.GetString("VERSION_INFO_REPOSITORY", resourceCulture);
			}
		}

		internal static string VERSION_INFO_TYPE {
			get {
				return ResourceManager.GetString("VERSION_INFO_TYPE", resourceCulture);
			}
		}

		internal static string VERSION_INFO_VENDOR {
			get {
				return ResourceManager.GetString("VERSION_INFO_VENDOR", resourceCulture);
			}
		}

		internal static string VERSION_INFO_VERSION {
			get {
				return ResourceManager.GetString("VERSION_INFO_VERSION", resourceCulture);
			}
		}
	}
}
