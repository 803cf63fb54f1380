// Missing code of parts 146/180 (not shipped): the plug-in's text resource class, written for this build; its texts are in Strings.resx.
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>The texts of the library manager plug-in (also looked up by name through the host's resource manager).</summary>
    internal class Strings
    {
        private static ResourceManager s_resourceManager;

        internal static ResourceManager ResourceManager
        {
            get { return s_resourceManager ?? (s_resourceManager = new ResourceManager("PELTELOR.ElreVia.LibManObject.Strings", typeof(Strings).Assembly)); }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string ConsistencyCheckFailed1 => ResourceManager.GetString("ConsistencyCheckFailed1", Culture);

        internal static string ConsistencyCheckFailed2 => ResourceManager.GetString("ConsistencyCheckFailed2", Culture);

        internal static string CopyingObjectStubsTask => ResourceManager.GetString("CopyingObjectStubsTask", Culture);

        internal static string CopyingObjectStubsUnit => ResourceManager.GetString("CopyingObjectStubsUnit", Culture);

        internal static string CouldNotOpenLibrary => ResourceManager.GetString("CouldNotOpenLibrary", Culture);

        internal static string DocExportFailed => ResourceManager.GetString("DocExportFailed", Culture);

        internal static string DocExportNotAvailable => ResourceManager.GetString("DocExportNotAvailable", Culture);

        internal static string DocScriptingErrorCode => ResourceManager.GetString("DocScriptingErrorCode", Culture);

        internal static string DocScriptingMessageCreatedOK => ResourceManager.GetString("DocScriptingMessageCreatedOK", Culture);

        internal static string DocScriptingNotAvailable => ResourceManager.GetString("DocScriptingNotAvailable", Culture);

        internal static string EnterNewMappingHere => ResourceManager.GetString("EnterNewMappingHere", Culture);

        internal static string FolderDoesNotAppearToBeARepository => ResourceManager.GetString("FolderDoesNotAppearToBeARepository", Culture);

        internal static string GeneratingSearchIndex_Text => ResourceManager.GetString("GeneratingSearchIndex_Text", Culture);

        internal static string GeneratingSearchIndex_Unit => ResourceManager.GetString("GeneratingSearchIndex_Unit", Culture);

        internal static string Ignore => ResourceManager.GetString("Ignore", Culture);

        internal static string LibManObjectDescription => ResourceManager.GetString("LibManObjectDescription", Culture);

        internal static string LibManObjectMessageCategory => ResourceManager.GetString("LibManObjectMessageCategory", Culture);

        internal static string LibManObjectName => ResourceManager.GetString("LibManObjectName", Culture);

        internal static string LibraryAlreadyExists => ResourceManager.GetString("LibraryAlreadyExists", Culture);

        internal static string LibraryIsNotAnInterfaceLibraryAnyMore => ResourceManager.GetString("LibraryIsNotAnInterfaceLibraryAnyMore", Culture);

        internal static string LibraryLicenseProtectionDongleException => ResourceManager.GetString("LibraryLicenseProtectionDongleException", Culture);

        internal static string LibraryLicenseProtectionProviderException => ResourceManager.GetString("LibraryLicenseProtectionProviderException", Culture);

        internal static string LibraryLicenseProtectionProviderException2 => ResourceManager.GetString("LibraryLicenseProtectionProviderException2", Culture);

        internal static string LibraryOptionEditor_Description => ResourceManager.GetString("LibraryOptionEditor_Description", Culture);

        internal static string LibraryOptionEditor_Name => ResourceManager.GetString("LibraryOptionEditor_Name", Culture);

        internal static string LibraryReloaded => ResourceManager.GetString("LibraryReloaded", Culture);

        internal static string LibrarySelectionFilter2 => ResourceManager.GetString("LibrarySelectionFilter2", Culture);

        internal static string LicenseDetailsDongle => ResourceManager.GetString("LicenseDetailsDongle", Culture);

        internal static string LicenseDetailsOEM => ResourceManager.GetString("LicenseDetailsOEM", Culture);

        internal static string LicenseMissingDongle => ResourceManager.GetString("LicenseMissingDongle", Culture);

        internal static string LicenseMissingOEM => ResourceManager.GetString("LicenseMissingOEM", Culture);

        internal static string LoadingLibraries => ResourceManager.GetString("LoadingLibraries", Culture);

        internal static string ManagedLibraryDependencyCycleException => ResourceManager.GetString("ManagedLibraryDependencyCycleException", Culture);

        internal static string ManagedLibraryIncompatibleException => ResourceManager.GetString("ManagedLibraryIncompatibleException", Culture);

        internal static string ManagedLibraryIncompletelyLoadedException => ResourceManager.GetString("ManagedLibraryIncompletelyLoadedException", Culture);

        internal static string ManagedLibraryIsInBlacklistException => ResourceManager.GetString("ManagedLibraryIsInBlacklistException", Culture);

        internal static string ManagedLibraryLoadException => ResourceManager.GetString("ManagedLibraryLoadException", Culture);

        internal static string ManagedLibraryNoCompanyException => ResourceManager.GetString("ManagedLibraryNoCompanyException", Culture);

        internal static string ManagedLibraryNoProjectInfoException => ResourceManager.GetString("ManagedLibraryNoProjectInfoException", Culture);

        internal static string ManagedLibraryNoTitleException => ResourceManager.GetString("ManagedLibraryNoTitleException", Culture);

        internal static string ManagedLibraryNoVersionException => ResourceManager.GetString("ManagedLibraryNoVersionException", Culture);

        internal static string ManagedLibraryNotInstalledException => ResourceManager.GetString("ManagedLibraryNotInstalledException", Culture);

        internal static string ManagedLibraryNotLicensedException => ResourceManager.GetString("ManagedLibraryNotLicensedException", Culture);

        internal static string ManagedLibraryNotVerifiedException => ResourceManager.GetString("ManagedLibraryNotVerifiedException", Culture);

        internal static string ManagedLibraryReferencesUnmanagedLibraryException => ResourceManager.GetString("ManagedLibraryReferencesUnmanagedLibraryException", Culture);

        internal static string ManagedLibraryUnknownLicensingFirmCodeException => ResourceManager.GetString("ManagedLibraryUnknownLicensingFirmCodeException", Culture);

        internal static string ManagedLibraryUnknownLicensingProductCodeException => ResourceManager.GetString("ManagedLibraryUnknownLicensingProductCodeException", Culture);

        internal static string ManagedLibraryWrongExtensionException => ResourceManager.GetString("ManagedLibraryWrongExtensionException", Culture);

        internal static string MissingProjectInfo_Error => ResourceManager.GetString("MissingProjectInfo_Error", Culture);

        internal static string MovingBlacklistLibrariesIntoQuarantineTask => ResourceManager.GetString("MovingBlacklistLibrariesIntoQuarantineTask", Culture);

        internal static string MovingBlacklistLibrariesIntoQuarantineUnit => ResourceManager.GetString("MovingBlacklistLibrariesIntoQuarantineUnit", Culture);

        internal static string NotRequired => ResourceManager.GetString("NotRequired", Culture);

        internal static string NotResolved => ResourceManager.GetString("NotResolved", Culture);

        internal static string PlaceholderLibraryNotResolvedException => ResourceManager.GetString("PlaceholderLibraryNotResolvedException", Culture);

        internal static string ProfileProjectArchiveCategoryDescription => ResourceManager.GetString("ProfileProjectArchiveCategoryDescription", Culture);

        internal static string ProfileProjectArchiveCategoryName => ResourceManager.GetString("ProfileProjectArchiveCategoryName", Culture);

        internal static string ProgressDocCreating => ResourceManager.GetString("ProgressDocCreating", Culture);

        internal static string ProgressDocExporting => ResourceManager.GetString("ProgressDocExporting", Culture);

        internal static string ProgressDocExtracting => ResourceManager.GetString("ProgressDocExtracting", Culture);

        internal static string ProgressDocFailed => ResourceManager.GetString("ProgressDocFailed", Culture);

        internal static string ProjectArchiveCategoryDescription => ResourceManager.GetString("ProjectArchiveCategoryDescription", Culture);

        internal static string ProjectArchiveCategoryName => ResourceManager.GetString("ProjectArchiveCategoryName", Culture);

        internal static string PromptReplaceLibrary => ResourceManager.GetString("PromptReplaceLibrary", Culture);

        internal static string ProvidingLanguageModelForCompiledLibrariesTask => ResourceManager.GetString("ProvidingLanguageModelForCompiledLibrariesTask", Culture);

        internal static string ProvidingLanguageModelForCompiledLibrariesUnit => ResourceManager.GetString("ProvidingLanguageModelForCompiledLibrariesUnit", Culture);

        internal static string RepositoryNotAvailable => ResourceManager.GetString("RepositoryNotAvailable", Culture);

        internal static string ResolutionInfo2ndLevel => ResourceManager.GetString("ResolutionInfo2ndLevel", Culture);

        internal static string ResolutionInfoDefaultLibrary => ResourceManager.GetString("ResolutionInfoDefaultLibrary", Culture);

        internal static string ResolutionInfoDevice => ResourceManager.GetString("ResolutionInfoDevice", Culture);

        internal static string ResolutionInfoLibraryMapping => ResourceManager.GetString("ResolutionInfoLibraryMapping", Culture);

        internal static string ResolutionInfoLibraryProfile => ResourceManager.GetString("ResolutionInfoLibraryProfile", Culture);

        internal static string ResolutionInfoLicense => ResourceManager.GetString("ResolutionInfoLicense", Culture);

        internal static string ResolutionInfoRedirection => ResourceManager.GetString("ResolutionInfoRedirection", Culture);

        internal static string ResolutionInfoSubDevice => ResourceManager.GetString("ResolutionInfoSubDevice", Culture);

        internal static string ResolutionInfoUnknown => ResourceManager.GetString("ResolutionInfoUnknown", Culture);

        internal static string SearchingDependencies => ResourceManager.GetString("SearchingDependencies", Culture);

        internal static string SelectLibrary => ResourceManager.GetString("SelectLibrary", Culture);

        internal static string SourceLibrary => ResourceManager.GetString("SourceLibrary", Culture);

        internal static string SourceLibraryInProjectArchiveAttention => ResourceManager.GetString("SourceLibraryInProjectArchiveAttention", Culture);

        internal static string StoringLanguageModel => ResourceManager.GetString("StoringLanguageModel", Culture);

        internal static string TargetLibrary => ResourceManager.GetString("TargetLibrary", Culture);

        internal static string VersionTooOld_Error => ResourceManager.GetString("VersionTooOld_Error", Culture);

        internal static string WrongExtension => ResourceManager.GetString("WrongExtension", Culture);

        internal static string LibDocMessageCategory => ResourceManager.GetString("LibDocMessageCategory", Culture);

        internal static string DocScriptingNotInstalled => ResourceManager.GetString("DocScriptingNotInstalled", Culture);
    }
}
