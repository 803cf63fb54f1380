// Missing code of part 263 (not shipped): the texts of the part's messages and fields, written for this build.
namespace PELTELOR.ElreVia.TMLibman
{
    /// <summary>Texts of the library test driver. A text with {n} is a format taking the values its callers pass.</summary>
    internal static class Strings
    {
        internal static string AddLibraryError => "Adding the library failed: ";
        internal static string CheckLibraryError => "Checking the library failed: ";
        /// <summary>{0} library, {1} its namespace, {2} the expected namespace.</summary>
        internal static string CheckNamespaceError => "The namespace of library {0} is '{1}', expected '{2}'.";
        internal static string CheckProjectInfoError => "Checking the project information failed: ";
        /// <summary>{0} property, {1} its value, {2} the expected value.</summary>
        internal static string CheckProjectInfoError1 => "The project information '{0}' is '{1}', expected '{2}'.";
        internal static string ConfigurationEntryEmtpyError => "Configuration entry is empty";
        internal static string ConfigurationEntryMissingError => "Configuration entry is missing";
        internal static string DirectoryNotFoundError => "Directory not found: ";
        /// <summary>{0} the error.</summary>
        internal static string ExceptionWhileFindingLibraryManagerX0 => "Error while finding the library manager: {0}";
        /// <summary>{0} the error, {1} the library.</summary>
        internal static string ExceptionX0FindingLibraryX1 => "Error '{0}' while finding library {1}.";
        internal static string FieldCompany => "Company";
        internal static string FieldLibManPath => "Library manager";
        internal static string FieldLibrary => "Library";
        internal static string FieldPlaceholder => "Placeholder";
        internal static string FieldVersion => "Version";
        /// <summary>{0} the library.</summary>
        internal static string HideFlagNotSetError => "The reference to library {0} is not hidden.";
        /// <summary>{0} the library.</summary>
        internal static string HideFlagSetError => "The reference to library {0} is hidden.";
        internal static string InstallLibraryError => "Installing the library failed: ";
        internal static string InvalidCharactersError => "The path contains invalid characters: ";
        /// <summary>{0} the value, {1} the configuration entry.</summary>
        internal static string InvalidFlagError => "'{0}' is no valid value of '{1}' (true or false).";
        internal static string LibraryFilter => "Libraries (*.library;*.compiled-library)|*.library;*.compiled-library|All files (*.*)|*.*";
        /// <summary>{0} the library.</summary>
        internal static string LibraryFoundError => "Library {0} found.";
        /// <summary>{0} the path of the library manager.</summary>
        internal static string LibraryManagerNotFoundError => "No library manager found at '{0}'.";
        /// <summary>{0} the library.</summary>
        internal static string LibraryNotFoundError => "Library {0} not found.";
        /// <summary>{0} the library.</summary>
        internal static string LibraryReloadNotFoundError => "Library {0} to reload not found.";
        /// <summary>{0} the library.</summary>
        internal static string LibraryRemoveNotFoundError => "Library {0} not found in the library manager.";
        /// <summary>{0} the error, {1} the library.</summary>
        internal static string LibraryUninstallNotFoundError => "Library {1} to uninstall not found: {0}";
        internal static string NoCompanySpecifiedError => "No company specified.";
        internal static string NoIExtendedLibManItemAttributesError => "The library reference has no extended attributes.";
        internal static string NoILibManItem2Error => "The library reference cannot be reloaded.";
        internal static string NoILibManObject2Error => "The library manager cannot add this library.";
        internal static string NoLibManPathSpecifiedError => "No library manager specified.";
        internal static string NoLibraryNameSpecifiedError => "No library name specified.";
        internal static string NoLibraryPathSpecifiedError => "No library path specified.";
        internal static string NoNamespaceSpecifiedError => "No namespace specified.";
        internal static string NoPlaceholderAllowed => "A placeholder is not allowed here.";
        internal static string NoPropertySpecifiedError => "No property specified.";
        internal static string NoRepositoryNameSpecifiedError => "No repository name specified.";
        internal static string NoVersionSpecifiedError => "No version specified.";
        /// <summary>{0} the library.</summary>
        internal static string PublishFlagNotSetError => "The IEC symbols of library {0} are not published.";
        /// <summary>{0} the library.</summary>
        internal static string PublishFlagSetError => "The IEC symbols of library {0} are published.";
        internal static string RedirectDefaultCBToolTip => "Reset the placeholder to its default resolution.";
        /// <summary>{0} the placeholder prefix.</summary>
        internal static string RedirectPlaceholderToolTip => "Name of the placeholder, starting with '{0}'.";
        internal static string ReloadLibraryError => "Reloading the library failed: ";
        internal static string RemoveLibraryError => "Removing the library failed: ";
        /// <summary>{0} the repository.</summary>
        internal static string RepositoryNotFoundError => "Repository '{0}' not found.";
        internal static string ResolutionExpectErrorTooltip => "Expect that the placeholder cannot be resolved.";
        /// <summary>{0} the placeholder.</summary>
        internal static string ResolutionFailedError => "Placeholder '{0}' could not be resolved.";
        /// <summary>{0} the placeholder, {1} the expected library, {2} the resolved library.</summary>
        internal static string ResolutionIncorrectError => "Placeholder '{0}' resolves to {2}, expected {1}.";
        /// <summary>{0} the placeholder, {1} the resolved library.</summary>
        internal static string ResolutionPossibleError => "Placeholder '{0}' resolves to {1}, expected an error.";
        /// <summary>{0} the placeholder prefix.</summary>
        internal static string ResolutionToolTipPlaceholder => "Name of the placeholder, starting with '{0}'.";
        internal static string SetProjectInfoError => "Setting the project information failed: ";
        internal static string UninstallLibraryError => "Uninstalling the library failed: ";
        internal static string UnknownVerbError => "Unknown verb";
        /// <summary>{0} the version, {1} the test action.</summary>
        internal static string VersionFormatError => "'{0}' is no valid version (test action '{1}').";
    }
}
