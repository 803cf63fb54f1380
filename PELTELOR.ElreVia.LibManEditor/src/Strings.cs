// Missing code of part 141 (library manager editor), written for this build: the plug-in's texts (Strings.resx) and pictures (blank).
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>The texts of the plug-in, and its pictures (blank placeholders: the plug-in's pictures were not shipped).</summary>
    internal static class Strings
    {
        static ResourceManager s_resourceManager;

        internal static ResourceManager ResourceManager
        {
            get { return s_resourceManager ?? (s_resourceManager = new ResourceManager("PELTELOR.ElreVia.LibManEditor.Strings", typeof(Strings).Assembly)); }
        }

        internal static CultureInfo Culture { get; set; }

        static string Get(string stName)
        {
            return ResourceManager.GetString(stName, Culture);
        }

        static Bitmap Blank()
        {
            return new Bitmap(16, 16);
        }

        internal static string AddManagedLibraryWithoutPlaceholder_Description
        {
            get { return Get("AddManagedLibraryWithoutPlaceholder_Description"); }
        }

        internal static string AddManagedLibraryWithoutPlaceholder_Name
        {
            get { return Get("AddManagedLibraryWithoutPlaceholder_Name"); }
        }

        internal static string AddManagedLibrary_Description
        {
            get { return Get("AddManagedLibrary_Description"); }
        }

        internal static string AddManagedLibrary_Name
        {
            get { return Get("AddManagedLibrary_Name"); }
        }

        internal static string CannotOpenEditor_ExternalObject
        {
            get { return Get("CannotOpenEditor_ExternalObject"); }
        }

        internal static string CertificateIsExpired_Hint
        {
            get { return Get("CertificateIsExpired_Hint"); }
        }

        internal static string ColumnAddress
        {
            get { return Get("ColumnAddress"); }
        }

        internal static string ColumnComment
        {
            get { return Get("ColumnComment"); }
        }

        internal static string ColumnEffectiveVersion
        {
            get { return Get("ColumnEffectiveVersion"); }
        }

        internal static string ColumnInheritedFrom
        {
            get { return Get("ColumnInheritedFrom"); }
        }

        internal static string ColumnInitial
        {
            get { return Get("ColumnInitial"); }
        }

        internal static string ColumnName
        {
            get { return Get("ColumnName"); }
        }

        internal static string ColumnNamespace
        {
            get { return Get("ColumnNamespace"); }
        }

        internal static string ColumnParamValueEditable
        {
            get { return Get("ColumnParamValueEditable"); }
        }

        internal static string ColumnParamValueNotEditable
        {
            get { return Get("ColumnParamValueNotEditable"); }
        }

        internal static string ColumnType
        {
            get { return Get("ColumnType"); }
        }

        internal static string EnableRepositoryDialogFeatureSettingsProvider_Description
        {
            get { return Get("EnableRepositoryDialogFeatureSettingsProvider_Description"); }
        }

        internal static string EnableRepositoryDialogFeatureSettingsProvider_Name
        {
            get { return Get("EnableRepositoryDialogFeatureSettingsProvider_Name"); }
        }

        internal static string EnableSimplifiedLibraryHandlingFeatureSettingProvider_Description
        {
            get { return Get("EnableSimplifiedLibraryHandlingFeatureSettingProvider_Description"); }
        }

        internal static string EnableSimplifiedLibraryHandlingFeatureSettingProvider_Name
        {
            get { return Get("EnableSimplifiedLibraryHandlingFeatureSettingProvider_Name"); }
        }

        internal static string ExpiredTSACertificate_Hint
        {
            get { return Get("ExpiredTSACertificate_Hint"); }
        }

        internal static string ExplicitlyRedirected
        {
            get { return Get("ExplicitlyRedirected"); }
        }

        internal static string ExportLibraryCommand_Description
        {
            get { return Get("ExportLibraryCommand_Description"); }
        }

        internal static string ExportLibraryCommand_Name
        {
            get { return Get("ExportLibraryCommand_Name"); }
        }

        internal static string FeatureGroupProvider_Description
        {
            get { return Get("FeatureGroupProvider_Description"); }
        }

        internal static string FeatureGroupProvider_Name
        {
            get { return Get("FeatureGroupProvider_Name"); }
        }

        internal static string FolderObjectTitle
        {
            get { return Get("FolderObjectTitle"); }
        }

        internal static string HideSystemLibrariesFeatureSettingsProvider_Description
        {
            get { return Get("HideSystemLibrariesFeatureSettingsProvider_Description"); }
        }

        internal static string HideSystemLibrariesFeatureSettingsProvider_Name
        {
            get { return Get("HideSystemLibrariesFeatureSettingsProvider_Name"); }
        }

        internal static string HintWhichLibManApp
        {
            get { return Get("HintWhichLibManApp"); }
        }

        internal static string HintWhichLibManPool
        {
            get { return Get("HintWhichLibManPool"); }
        }

        internal static string IconExplanationNotAvailable
        {
            get { return Get("IconExplanationNotAvailable"); }
        }

        internal static string IconExplanationNotAvailableOptional
        {
            get { return Get("IconExplanationNotAvailableOptional"); }
        }

        internal static string IconExplanationSigned
        {
            get { return Get("IconExplanationSigned"); }
        }

        internal static string IconExplanationSignedAtLeastOneUnsignedDependency
        {
            get { return Get("IconExplanationSignedAtLeastOneUnsignedDependency"); }
        }

        internal static string IconExplanationSignedLegacy
        {
            get { return Get("IconExplanationSignedLegacy"); }
        }

        internal static string IconExplanationTampered
        {
            get { return Get("IconExplanationTampered"); }
        }

        internal static string IconExplanationUnlicensed
        {
            get { return Get("IconExplanationUnlicensed"); }
        }

        internal static string IconExplanationUnsigned
        {
            get { return Get("IconExplanationUnsigned"); }
        }

        internal static string InstallLibraryCommand_Description
        {
            get { return Get("InstallLibraryCommand_Description"); }
        }

        internal static string InstallLibraryCommand_Name
        {
            get { return Get("InstallLibraryCommand_Name"); }
        }

        internal static string Libraries
        {
            get { return Get("Libraries"); }
        }

        internal static string LibraryDocumentationCannotShow
        {
            get { return Get("LibraryDocumentationCannotShow"); }
        }

        internal static string LibraryDocumentationCreating
        {
            get { return Get("LibraryDocumentationCreating"); }
        }

        internal static string LibraryDocumentationMissing
        {
            get { return Get("LibraryDocumentationMissing"); }
        }

        internal static string LibraryDocumentationOnDemand
        {
            get { return Get("LibraryDocumentationOnDemand"); }
        }

        internal static string LibraryInstalledSuccessfully
        {
            get { return Get("LibraryInstalledSuccessfully"); }
        }

        internal static string LibraryManagerCommandCategory_Description
        {
            get { return Get("LibraryManagerCommandCategory_Description"); }
        }

        internal static string LibraryManagerCommandCategory_Name
        {
            get { return Get("LibraryManagerCommandCategory_Name"); }
        }

        internal static string LicenseRequiredPromptAdd2
        {
            get { return Get("LicenseRequiredPromptAdd2"); }
        }

        internal static string ManagedLibraryAlreadyInserted
        {
            get { return Get("ManagedLibraryAlreadyInserted"); }
        }

        internal static string ManagedLibraryNotFound
        {
            get { return Get("ManagedLibraryNotFound"); }
        }

        internal static string ManagedLibraryNotVerified
        {
            get { return Get("ManagedLibraryNotVerified"); }
        }

        internal static string MultipleValues
        {
            get { return Get("MultipleValues"); }
        }

        internal static string None
        {
            get { return Get("None"); }
        }

        internal static string NotRequired
        {
            get { return Get("NotRequired"); }
        }

        internal static string ParamListInPool
        {
            get { return Get("ParamListInPool"); }
        }

        internal static string ParameterList
        {
            get { return Get("ParameterList"); }
        }

        internal static string PlaceholderLibrariesNotSupported
        {
            get { return Get("PlaceholderLibrariesNotSupported"); }
        }

        internal static string PlaceholderLibraryAlreadyInserted
        {
            get { return Get("PlaceholderLibraryAlreadyInserted"); }
        }

        internal static string PromptRemoveSystemLibrary
        {
            get { return Get("PromptRemoveSystemLibrary"); }
        }

        internal static string ColumnScope
        {
            get { return Get("ColumnScope"); }
        }

        internal static string PageInputsOutputs
        {
            get { return Get("PageInputsOutputs"); }
        }

        internal static string PageGraphical
        {
            get { return Get("PageGraphical"); }
        }

        internal static string PageDocumentation
        {
            get { return Get("PageDocumentation"); }
        }

        internal static string PageParameters
        {
            get { return Get("PageParameters"); }
        }

        internal static Bitmap RefreshDocu
        {
            get { return Blank(); }
        }

        internal static string ResolutionInDevice
        {
            get { return Get("ResolutionInDevice"); }
        }

        internal static string ResolutionInDeviceNot
        {
            get { return Get("ResolutionInDeviceNot"); }
        }

        internal static string ResolutionInfoRedirection
        {
            get { return Get("ResolutionInfoRedirection"); }
        }

        internal static string ResolutionInfoUser
        {
            get { return Get("ResolutionInfoUser"); }
        }

        internal static string SelectingLibrariesProgress
        {
            get { return Get("SelectingLibrariesProgress"); }
        }

        internal static string UnmanagedLibraryAlreadyInserted
        {
            get { return Get("UnmanagedLibraryAlreadyInserted"); }
        }

        internal static string UntrustedSelfSignedCertificate_Hint
        {
            get { return Get("UntrustedSelfSignedCertificate_Hint"); }
        }

        internal static string UpdateImpossibleNewerLibrary
        {
            get { return Get("UpdateImpossibleNewerLibrary"); }
        }

        internal static string LibraryRepositoryCommand_Name
        {
            get { return Get("LibraryRepositoryCommand_Name"); }
        }

        internal static string LibraryRepositoryCommand_Description
        {
            get { return Get("LibraryRepositoryCommand_Description"); }
        }

        internal static string ColumnPlaceholder
        {
            get { return Get("ColumnPlaceholder"); }
        }

        internal static string ColumnRedirection
        {
            get { return Get("ColumnRedirection"); }
        }

        internal static string ColumnResolutionInfo
        {
            get { return Get("ColumnResolutionInfo"); }
        }

        internal static string NoCandidateForPlaceholder
        {
            get { return Get("NoCandidateForPlaceholder"); }
        }

        internal static string ResetRedirectionTo
        {
            get { return Get("ResetRedirectionTo"); }
        }

        internal static string RedirectTo
        {
            get { return Get("RedirectTo"); }
        }

        internal static string LibraryFinderTitle
        {
            get { return Get("LibraryFinderTitle"); }
        }

        internal static string LibraryFinderShow
        {
            get { return Get("LibraryFinderShow"); }
        }

        internal static string Close
        {
            get { return Get("Close"); }
        }

        internal static string OK
        {
            get { return Get("OK"); }
        }

        internal static string Cancel
        {
            get { return Get("Cancel"); }
        }

        internal static string LibraryFileNotFound
        {
            get { return Get("LibraryFileNotFound"); }
        }

        internal static string LibraryFiles
        {
            get { return Get("LibraryFiles"); }
        }

        internal static string LibraryConverterNotAvailable
        {
            get { return Get("LibraryConverterNotAvailable"); }
        }

        internal static string DownloadMissingLibraries_Name
        {
            get { return Get("DownloadMissingLibraries_Name"); }
        }

        internal static string DownloadMissingLibraries_Description
        {
            get { return Get("DownloadMissingLibraries_Description"); }
        }

        internal static string NoLibrariesMissing
        {
            get { return Get("NoLibrariesMissing"); }
        }

        internal static string MissingLibrariesNotDownloadable
        {
            get { return Get("MissingLibrariesNotDownloadable"); }
        }

        internal static string PropertiesTitle
        {
            get { return Get("PropertiesTitle"); }
        }

        internal static string Version
        {
            get { return Get("Version"); }
        }

        internal static string DefaultLibrary
        {
            get { return Get("DefaultLibrary"); }
        }

        internal static string HideWhenReferencedAsDependency
        {
            get { return Get("HideWhenReferencedAsDependency"); }
        }

        internal static string PublishSymbolsInContainer
        {
            get { return Get("PublishSymbolsInContainer"); }
        }

        internal static string QualifiedAccessOnly
        {
            get { return Get("QualifiedAccessOnly"); }
        }

        internal static string OptionalReference
        {
            get { return Get("OptionalReference"); }
        }

        internal static string LibraryDetailsTitle
        {
            get { return Get("LibraryDetailsTitle"); }
        }

        internal static string DetailsProperty
        {
            get { return Get("DetailsProperty"); }
        }

        internal static string DetailsValue
        {
            get { return Get("DetailsValue"); }
        }

        internal static string DetailsTitle
        {
            get { return Get("DetailsTitle"); }
        }

        internal static string DetailsCompany
        {
            get { return Get("DetailsCompany"); }
        }

        internal static string DetailsRepository
        {
            get { return Get("DetailsRepository"); }
        }

        internal static string DetailsFile
        {
            get { return Get("DetailsFile"); }
        }

        internal static string DetailsReferences
        {
            get { return Get("DetailsReferences"); }
        }

        internal static string LibraryStateInfoTitle
        {
            get { return Get("LibraryStateInfoTitle"); }
        }

        internal static string Install
        {
            get { return Get("Install"); }
        }

        internal static string Uninstall
        {
            get { return Get("Uninstall"); }
        }

        internal static string DetailsButton
        {
            get { return Get("DetailsButton"); }
        }

        internal static Bitmap AddLibrary
        {
            get { return Blank(); }
        }

        internal static Bitmap Delete
        {
            get { return Blank(); }
        }

        internal static Bitmap Details
        {
            get { return Blank(); }
        }

        internal static Bitmap Download
        {
            get { return Blank(); }
        }

        internal static Bitmap Info
        {
            get { return Blank(); }
        }

        internal static Bitmap LibManEditorSmall
        {
            get { return Blank(); }
        }

        internal static Bitmap Properties
        {
            get { return Blank(); }
        }

        internal static Bitmap Placeholders
        {
            get { return Blank(); }
        }
    }
}
