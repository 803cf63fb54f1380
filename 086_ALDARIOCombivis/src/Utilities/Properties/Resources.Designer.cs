namespace ALDARIO.Combivis.Utilities.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ALDARIO.Combivis.Utilities.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string AvailableHeader {
            get {
                return ResourceManager.GetString("AvailableHeader", resourceCulture);
            }
        }
        
        internal static string closeButton_Content {
            get {
                return ResourceManager.GetString("closeButton_Content", resourceCulture);
            }
        }
        
        internal static string CouldNotInstallPackageErrorMessage {
            get {
                return ResourceManager.GetString("CouldNotInstallPackageErrorMessage", resourceCulture);
            }
        }
        
        internal static string DetailsHeader {
            get {
                return ResourceManager.GetString("DetailsHeader", resourceCulture);
            }
        }
        
        internal static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        
        internal static string ExtractingPackageStatus {
            get {
                return ResourceManager.GetString("ExtractingPackageStatus", resourceCulture);
            }
        }
        
        internal static string InstallationNotPossibleErrorMessage {
            get {
                return ResourceManager.GetString("InstallationNotPossibleErrorMessage", resourceCulture);
            }
        }
        
        internal static string InstalledHeader {
            get {
                return ResourceManager.GetString("InstalledHeader", resourceCulture);
            }
        }
        
        internal static string InsufficientInstallerVersionInfo {
            get {
                return ResourceManager.GetString("InsufficientInstallerVersionInfo", resourceCulture);
            }
        }
        
        internal static string PackageInstallationInformationText {
            get {
                return ResourceManager.GetString("PackageInstallationInformationText", resourceCulture);
            }
        }
        
        internal static string PackageInstallationLogMessage {
            get {
                return ResourceManager.GetString("PackageInstallationLogMessage", resourceCulture);
            }
        }
        
        internal static string PackageInstallationWindowTitle {
            get {
                return ResourceManager.GetString("PackageInstallationWindowTitle", resourceCulture);
            }
        }
        
        internal static string PackageNameColumnHeader {
            get {
                return ResourceManager.GetString("PackageNameColumnHeader", resourceCulture);
            }
        }
        
        internal static string RenamedObjectInformation {
            get {
                return ResourceManager.GetString("RenamedObjectInformation", resourceCulture);
            }
        }
        
        internal static string RestartRequired {
            get {
                return ResourceManager.GetString("RestartRequired", resourceCulture);
            }
        }
        
        internal static string RestartRequiredInformation {
            get {
                return ResourceManager.GetString("RestartRequiredInformation", resourceCulture);
            }
        }
        
        internal static string rsAddObject_0_ {
            get {
                return ResourceManager.GetString("rsAddObject_0_", resourceCulture);
            }
        }
        
        internal static string rsCoreVersion {
            get {
                return ResourceManager.GetString("rsCoreVersion", resourceCulture);
            }
        }
        
        internal static string rsDeviceNameUnknown {
            get {
                return ResourceManager.GetString("rsDeviceNameUnknown", resourceCulture);
            }
        }
        
        internal static string rsNewDeviceName {
            get {
                return ResourceManager.GetString("rsNewDeviceName", resourceCulture);
            }
        }
        
        internal static string rsNewDeviceReferenceAssigned {
            get {
                return ResourceManager.GetString("rsNewDeviceReferenceAssigned", resourceCulture);
            }
        }
        
        internal static string rsObjectWithNameAlreadyExisting {
            get {
                return ResourceManager.GetString("rsObjectWithNameAlreadyExisting", resourceCulture);
            }
        }
        
        internal static string StartPackageInstallation {
            get {
                return ResourceManager.GetString("StartPackageInstallation", resourceCulture);
            }
        }
        
        internal static string Pending {
            get {
                return ResourceManager.GetString("Pending", resourceCulture);
            }
        }
        
        internal static string Skipped {
            get {
                return ResourceManager.GetString("Skipped", resourceCulture);
            }
        }
        
        internal static string SeeDetailsLogForFurtherInformation {
            get {
                return ResourceManager.GetString("SeeDetailsLogForFurtherInformation", resourceCulture);
            }
        }
        
        internal static string SomeUpdatesCouldNotBeRetrieved {
            get {
                return ResourceManager.GetString("SomeUpdatesCouldNotBeRetrieved", resourceCulture);
            }
        }
        
        internal static string UpdatesCouldNotBeRetrieved {
            get {
                return ResourceManager.GetString("UpdatesCouldNotBeRetrieved", resourceCulture);
            }
        }
        
        internal static string allUpToDate_Text {
            get {
                return ResourceManager.GetString("allUpToDate_Text", resourceCulture);
            }
        }
        
        internal static string finishedMessageBoxFailedComps {
            get {
                return ResourceManager.GetString("finishedMessageBoxFailedComps", resourceCulture);
            }
        }
        
        internal static string finishedMessageBoxStandart {
            get {
                return ResourceManager.GetString("finishedMessageBoxStandart", resourceCulture);
            }
        }
        
        internal static string logOutputFinished {
            get {
                return ResourceManager.GetString("logOutputFinished", resourceCulture);
            }
        }
        
        internal static string logOutputStarting {
            get {
                return ResourceManager.GetString("logOutputStarting", resourceCulture);
            }
        }
        
        internal static string rsAfterUpdateRestartComputerPrompt {
            get {
                return ResourceManager.GetString("rsAfterUpdateRestartComputerPrompt", resourceCulture);
            }
        }
        
        internal static string rsParameterDescriptionReloaded {
            get {
                return ResourceManager.GetString("rsParameterDescriptionReloaded", resourceCulture);
            }
        }
        
        internal static string rsRestartApplicationPrompt {
            get {
                return ResourceManager.GetString("rsRestartApplicationPrompt", resourceCulture);
            }
        }
        
        internal static string rsTerminateApplicationPrompt {
            get {
                return ResourceManager.GetString("rsTerminateApplicationPrompt", resourceCulture);
            }
        }
        
        internal static string rsUpdateAutoCheckNoUpdateAvailable {
            get {
                return ResourceManager.GetString("rsUpdateAutoCheckNoUpdateAvailable", resourceCulture);
            }
        }
        
        internal static string rsUpdateAutoExecuteQuestion {
            get {
                return ResourceManager.GetString("rsUpdateAutoExecuteQuestion", resourceCulture);
            }
        }
        
        internal static string rsUpdateCheckAlreadyInProgress {
            get {
                return ResourceManager.GetString("rsUpdateCheckAlreadyInProgress", resourceCulture);
            }
        }
        
        internal static string rsUpdateCommandDescription {
            get {
                return ResourceManager.GetString("rsUpdateCommandDescription", resourceCulture);
            }
        }
        
        internal static string rsUpdateCommandName {
            get {
                return ResourceManager.GetString("rsUpdateCommandName", resourceCulture);
            }
        }
    }
}
