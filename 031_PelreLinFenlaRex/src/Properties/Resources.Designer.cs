#pragma warning disable 1591

namespace PelreLin.FenlaRex.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PelreLin.FenlaRex.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string AdditionalFolderDoesNotExist {
            get {
                return ResourceManager.GetString("AdditionalFolderDoesNotExist", resourceCulture);
            }
        }
        
        internal static string BugReport_CrashReport_Zip {
            get {
                return ResourceManager.GetString("BugReport_CrashReport_Zip", resourceCulture);
            }
        }
        
        internal static string BugReport_DateFormat {
            get {
                return ResourceManager.GetString("BugReport_DateFormat", resourceCulture);
            }
        }
        
        internal static string BugReport_MsgBox_Cap_Error {
            get {
                return ResourceManager.GetString("BugReport_MsgBox_Cap_Error", resourceCulture);
            }
        }
        
        internal static string BUGREPORT_POPUP_FAILED {
            get {
                return ResourceManager.GetString("BUGREPORT_POPUP_FAILED", resourceCulture);
            }
        }
        
        internal static string BUGREPORT_SAVE_FAILED {
            get {
                return ResourceManager.GetString("BUGREPORT_SAVE_FAILED", resourceCulture);
            }
        }
        
        internal static string BugReport_SaveFileDialog_Filter {
            get {
                return ResourceManager.GetString("BugReport_SaveFileDialog_Filter", resourceCulture);
            }
        }
        
        internal static string BugReport_SaveFileDialog_Title {
            get {
                return ResourceManager.GetString("BugReport_SaveFileDialog_Title", resourceCulture);
            }
        }
        
        internal static string BUGREPORT_SEND_FAILDE {
            get {
                return ResourceManager.GetString("BUGREPORT_SEND_FAILDE", resourceCulture);
            }
        }
        
        internal static string CheckingLicenses {
            get {
                return ResourceManager.GetString("CheckingLicenses", resourceCulture);
            }
        }
        
        internal static string ClearDeferred {
            get {
                return ResourceManager.GetString("ClearDeferred", resourceCulture);
            }
        }
        
        internal static string ElreViaOptionCulture_Description {
            get {
                return ResourceManager.GetString("ElreViaOptionCulture_Description", resourceCulture);
            }
        }
        
        internal static string ElreViaOptionProfile_Description {
            get {
                return ResourceManager.GetString("ElreViaOptionProfile_Description", resourceCulture);
            }
        }
        
        internal static string ElreViaSwitchNoUI_Description {
            get {
                return ResourceManager.GetString("ElreViaSwitchNoUI_Description", resourceCulture);
            }
        }
        
        internal static string ElreViaSwitchsSkipUnlicensedPlugins_Description {
            get {
                return ResourceManager.GetString("ElreViaSwitchsSkipUnlicensedPlugins_Description", resourceCulture);
            }
        }
        
        internal static string CompleteDeferredInstallFailed {
            get {
                return ResourceManager.GetString("CompleteDeferredInstallFailed", resourceCulture);
            }
        }
        
        internal static string EnterToContinue {
            get {
                return ResourceManager.GetString("EnterToContinue", resourceCulture);
            }
        }
        
        internal static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        
        internal static string FrameInstantiationFailed {
            get {
                return ResourceManager.GetString("FrameInstantiationFailed", resourceCulture);
            }
        }
        
        internal static string Help_Cancel {
            get {
                return ResourceManager.GetString("Help_Cancel", resourceCulture);
            }
        }
        
        internal static string Help_No {
            get {
                return ResourceManager.GetString("Help_No", resourceCulture);
            }
        }
        
        internal static string Help_OK {
            get {
                return ResourceManager.GetString("Help_OK", resourceCulture);
            }
        }
        
        internal static string Help_Retry {
            get {
                return ResourceManager.GetString("Help_Retry", resourceCulture);
            }
        }
        
        internal static string Help_Yes {
            get {
                return ResourceManager.GetString("Help_Yes", resourceCulture);
            }
        }
        
        internal static string Hint_For_Translator {
            get {
                return ResourceManager.GetString("Hint_For_Translator", resourceCulture);
            }
        }
        
        internal static string Inforrmation {
            get {
                return ResourceManager.GetString("Inforrmation", resourceCulture);
            }
        }
        
        internal static string Initialize {
            get {
                return ResourceManager.GetString("Initialize", resourceCulture);
            }
        }
        
        internal static string InstallationCorruptedCaption {
            get {
                return ResourceManager.GetString("InstallationCorruptedCaption", resourceCulture);
            }
        }
        
        internal static string InstallationCorruptedMessage {
            get {
                return ResourceManager.GetString("InstallationCorruptedMessage", resourceCulture);
            }
        }
        
        internal static string InvalidProfile {
            get {
                return ResourceManager.GetString("InvalidProfile", resourceCulture);
            }
        }
        
        internal static string Key_Cancel {
            get {
                return ResourceManager.GetString("Key_Cancel", resourceCulture);
            }
        }
        
        internal static string Key_No {
            get {
                return ResourceManager.GetString("Key_No", resourceCulture);
            }
        }
        
        internal static string Key_OK {
            get {
                return ResourceManager.GetString("Key_OK", resourceCulture);
            }
        }
        
        internal static string Key_Retry {
            get {
                return ResourceManager.GetString("Key_Retry", resourceCulture);
            }
        }
        
        internal static string Key_Yes {
            get {
                return ResourceManager.GetString("Key_Yes", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Logo_128 {
            get {
                object obj = ResourceManager.GetObject("Logo_128", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Icon Logo_1281 {
            get {
                object obj = ResourceManager.GetObject("Logo_1281", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Logo_32 {
            get {
                object obj = ResourceManager.GetObject("Logo_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Icon Logo_321 {
            get {
                object obj = ResourceManager.GetObject("Logo_321", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Logo_48 {
            get {
                object obj = ResourceManager.GetObject("Logo_48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Icon Logo_481 {
            get {
                object obj = ResourceManager.GetObject("Logo_481", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static string MultipleChoicePromptHeader {
            get {
                return ResourceManager.GetString("MultipleChoicePromptHeader", resourceCulture);
            }
        }
        
        internal static string MultiSelectHeader {
            get {
                return ResourceManager.GetString("MultiSelectHeader", resourceCulture);
            }
        }
        
        internal static string MultiSelectHeaderCancellable {
            get {
                return ResourceManager.GetString("MultiSelectHeaderCancellable", resourceCulture);
            }
        }
        
        internal static string NoScriptEngine {
            get {
                return ResourceManager.GetString("NoScriptEngine", resourceCulture);
            }
        }
        
        internal static string Option_Abort {
            get {
                return ResourceManager.GetString("Option_Abort", resourceCulture);
            }
        }
        
        internal static string Option_Cancel {
            get {
                return ResourceManager.GetString("Option_Cancel", resourceCulture);
            }
        }
        
        internal static string Option_Ignore {
            get {
                return ResourceManager.GetString("Option_Ignore", resourceCulture);
            }
        }
        
        internal static string Option_No {
            get {
                return ResourceManager.GetString("Option_No", resourceCulture);
            }
        }
        
        internal static string Option_OK {
            get {
                return ResourceManager.GetString("Option_OK", resourceCulture);
            }
        }
        
        internal static string Option_Retry {
            get {
                return ResourceManager.GetString("Option_Retry", resourceCulture);
            }
        }
        
        internal static string Option_Yes {
            get {
                return ResourceManager.GetString("Option_Yes", resourceCulture);
            }
        }
        
        internal static string OptionHandleUrlCanOnlyBeTheLastCmdLineArgument {
            get {
                return ResourceManager.GetString("OptionHandleUrlCanOnlyBeTheLastCmdLineArgument", resourceCulture);
            }
        }
        
        internal static string PendingDeferredInstallationsFound {
            get {
                return ResourceManager.GetString("PendingDeferredInstallationsFound", resourceCulture);
            }
        }
        
        internal static string PendingDeferredInstallationsFoundWithProcessesRunning {
            get {
                return ResourceManager.GetString("PendingDeferredInstallationsFoundWithProcessesRunning", resourceCulture);
            }
        }
        
        internal static string PleaseSpecifyAProfile {
            get {
                return ResourceManager.GetString("PleaseSpecifyAProfile", resourceCulture);
            }
        }
        
        internal static string PromptCancelHeader {
            get {
                return ResourceManager.GetString("PromptCancelHeader", resourceCulture);
            }
        }
        
        internal static string PromptInvalidInput {
            get {
                return ResourceManager.GetString("PromptInvalidInput", resourceCulture);
            }
        }
        
        internal static System.Drawing.Icon Spin0 {
            get {
                object obj = ResourceManager.GetObject("Spin0", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon Spin1 {
            get {
                object obj = ResourceManager.GetObject("Spin1", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon Spin2 {
            get {
                object obj = ResourceManager.GetObject("Spin2", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon Spin3 {
            get {
                object obj = ResourceManager.GetObject("Spin3", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon Spin4 {
            get {
                object obj = ResourceManager.GetObject("Spin4", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon Spin5 {
            get {
                object obj = ResourceManager.GetObject("Spin5", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon Spin6 {
            get {
                object obj = ResourceManager.GetObject("Spin6", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon Spin7 {
            get {
                object obj = ResourceManager.GetObject("Spin7", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Splash {
            get {
                object obj = ResourceManager.GetObject("Splash", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string START_PROCESS_FAILED {
            get {
                return ResourceManager.GetString("START_PROCESS_FAILED", resourceCulture);
            }
        }
        
        internal static string SystemInstantiationFailed {
            get {
                return ResourceManager.GetString("SystemInstantiationFailed", resourceCulture);
            }
        }
        
        internal static string UnknownLicenseSchemeX0 {
            get {
                return ResourceManager.GetString("UnknownLicenseSchemeX0", resourceCulture);
            }
        }
        
        internal static string Warning {
            get {
                return ResourceManager.GetString("Warning", resourceCulture);
            }
        }
    }
}
