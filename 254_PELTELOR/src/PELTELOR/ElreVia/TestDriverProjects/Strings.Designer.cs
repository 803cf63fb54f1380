namespace PELTELOR.ElreVia.TestDriverProjects
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0"), System.Diagnostics.DebuggerNonUserCodeAttribute(), System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Strings
    {
        private static System.Resources.ResourceManager resourceMan;
        private static System.Globalization.CultureInfo resourceCulture;

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings()
        {
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager("PELTELOR.ElreVia.TestDriverProjects.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string Dailog_Title_SaveOfflineBootProject
        {
            get
            {
                return ResourceManager.GetString("Dailog_Title_SaveOfflineBootProject", resourceCulture);
            }
        }

        internal static string Dailog_Title_SelectProjectArchive
        {
            get
            {
                return ResourceManager.GetString("Dailog_Title_SelectProjectArchive", resourceCulture);
            }
        }

        internal static string Dailog_Title_SelectProjectForLoading
        {
            get
            {
                return ResourceManager.GetString("Dailog_Title_SelectProjectForLoading", resourceCulture);
            }
        }

        internal static string Dailog_Title_SelectProjectForSavingAs
        {
            get
            {
                return ResourceManager.GetString("Dailog_Title_SelectProjectForSavingAs", resourceCulture);
            }
        }

        internal static string Description_CFG_APPDEVICE_NAME
        {
            get
            {
                return ResourceManager.GetString("Description_CFG_APPDEVICE_NAME", resourceCulture);
            }
        }

        internal static string Description_CFG_APPLICATION_NAME
        {
            get
            {
                return ResourceManager.GetString("Description_CFG_APPLICATION_NAME", resourceCulture);
            }
        }

        internal static string Description_CFG_AUTHOR
        {
            get
            {
                return ResourceManager.GetString("Description_CFG_AUTHOR", resourceCulture);
            }
        }

        internal static string Description_CFG_AUTOGENERATE_POUS
        {
            get
            {
                return ResourceManager.GetString("Description_CFG_AUTOGENERATE_POUS", resourceCulture);
            }
        }

        internal static string Description_CFG_COMPANY
        {
            get
            {
                return ResourceManager.GetString("Description_CFG_COMPANY", resourceCulture);
            }
        }

        internal static string Description_CFG_DEFAULT_NAMESPACE
        {
            get
            {
                return ResourceManager.GetString("Description_CFG_DEFAULT_NAMESPACE", resourceCulture);
            }
        }

        internal static string Description_CFG_DESCRIPTION
        {
            get
            {
                return ResourceManager.GetString("Description_CFG_DESCRIPTION", resourceCulture);
            }
        }

        internal static string Description_CFG_DISABLE_PROJECT_INSPECTION
        {
            get
            {
                return ResourceManager.GetString("Description_CFG_DISABLE_PROJECT_INSPECTION", resourceCulture);
            }
        }

        internal static string Description_CFG_EXTRACT_ALL_ADDITIONAL
        {
            get
            {
                return ResourceManager.GetString("Description_CFG_EXTRACT_ALL_ADDITIONAL", resourceCulture);
            }
        }

        internal static string Description_CFG_FAIL_IF_NO_PRIMARY_PROJECT
        {
            get
            {
                return ResourceManager.GetString("Description_CFG_FAIL_IF_NO_PRIMARY_PROJECT", resourceCulture);
            }
        }

        internal static string Description_CFG_FAIL_ON_MISSING_LIBS
        {
            get
            {
                return ResourceManager.GetString("Description_CFG_FAIL_ON_MISSING_LIBS", resourceCulture);
            }
        }

        internal static string Description_CFG_FILE_NAME
        {
            get
            {
                return ResourceManager.GetString("Description_CFG_FILE_NAME", resourceCulture);
            }
        }

        internal static string Description_CFG_FULL_APP_NAME
        {
            get
            {
                return ResourceManager.GetString("Description_CFG_FULL_APP_NAME", resourceCulture);
            }
        }

        internal static string Description_CFG_LIBRARY_CATEGORIES
        {
            get
            {
                return ResourceManager.GetString("Description_CFG_LIBRARY_CATEGORIES", resourceCulture);
            }
        }

        internal static string Description_CFG_LIBRARY_CATEGORY_IDS
        {
            get
            {
                return ResourceManager.GetString("Description_CFG_LIBRARY_CATEGORY_IDS", resourceCulture);
            }
        }

        internal static string Description_CFG_OTHER_MSG_BOXES
        {
            get
            {
                return ResourceManager.GetString("Description_CFG_OTHER_MSG_BOXES", resourceCulture);
            }
        }

        internal static string Description_CFG_OVERRIDE_ALL_EXISTING
        {
            get
            {
                return ResourceManager.GetString("Description_CFG_OVERRIDE_ALL_EXISTING", resourceCulture);
            }
        }

        internal static string Description_CFG_PROJECT_NEWEST_STORAGE_VERSION
        {
            get
            {
                return ResourceManager.GetString("Description_CFG_PROJECT_NEWEST_STORAGE_VERSION", resourceCulture);
            }
        }

        internal static string Description_CFG_PROJECT_SAVE_AS
        {
            get
            {
                return ResourceManager.GetString("Description_CFG_PROJECT_SAVE_AS", resourceCulture);
            }
        }

        internal static string Description_CFG_PROJECT_STORAGEFORMAT
        {
            get
            {
                return ResourceManager.GetString("Description_CFG_PROJECT_STORAGEFORMAT", resourceCulture);
            }
        }

        internal static string Description_CFG_PROJECT_VERSIONCOMPATIBILITY
        {
            get
            {
                return ResourceManager.GetString("Description_CFG_PROJECT_VERSIONCOMPATIBILITY", resourceCulture);
            }
        }

        internal static string Description_CFG_PROJECTARCHIVE_DESTINATION
        {
            get
            {
                return ResourceManager.GetString("Description_CFG_PROJECTARCHIVE_DESTINATION", resourceCulture);
            }
        }

        internal static string Description_CFG_PROJECTARCHIVE_FILE
        {
            get
            {
                return ResourceManager.GetString("Description_CFG_PROJECTARCHIVE_FILE", resourceCulture);
            }
        }

        internal static string Description_CFG_PROJECTARCHIVE_OPTIONS
        {
            get
            {
                return ResourceManager.GetString("Description_CFG_PROJECTARCHIVE_OPTIONS", resourceCulture);
            }
        }

        internal static string Description_CFG_PROJECTPATH
        {
            get
            {
                return ResourceManager.GetString("Description_CFG_PROJECTPATH", resourceCulture);
            }
        }

        internal static string Description_CFG_RELEASED
        {
            get
            {
                return ResourceManager.GetString("Description_CFG_RELEASED", resourceCulture);
            }
        }

        internal static string Description_CFG_TITLE
        {
            get
            {
                return ResourceManager.GetString("Description_CFG_TITLE", resourceCulture);
            }
        }

        internal static string Description_CFG_UPDATE_ALL_VERSIONS
        {
            get
            {
                return ResourceManager.GetString("Description_CFG_UPDATE_ALL_VERSIONS", resourceCulture);
            }
        }

        internal static string Description_CFG_UPDATE_COMPILER_VERSION
        {
            get
            {
                return ResourceManager.GetString("Description_CFG_UPDATE_COMPILER_VERSION", resourceCulture);
            }
        }

        internal static string Description_CFG_UPDATE_LIBRARY_VERSIONS
        {
            get
            {
                return ResourceManager.GetString("Description_CFG_UPDATE_LIBRARY_VERSIONS", resourceCulture);
            }
        }

        internal static string Description_CFG_UPDATE_STOREAGE_FORMATE
        {
            get
            {
                return ResourceManager.GetString("Description_CFG_UPDATE_STOREAGE_FORMATE", resourceCulture);
            }
        }

        internal static string Description_CFG_UPDATE_VISUAL_PROFILE
        {
            get
            {
                return ResourceManager.GetString("Description_CFG_UPDATE_VISUAL_PROFILE", resourceCulture);
            }
        }

        internal static string Description_CFG_VERSION
        {
            get
            {
                return ResourceManager.GetString("Description_CFG_VERSION", resourceCulture);
            }
        }

        internal static string Description_TestDriver
        {
            get
            {
                return ResourceManager.GetString("Description_TestDriver", resourceCulture);
            }
        }

        internal static string Error_AFileWithTheSpecfiedPath0AlreadyExists
        {
            get
            {
                return ResourceManager.GetString("Error_AFileWithTheSpecfiedPath0AlreadyExists", resourceCulture);
            }
        }

        internal static string Error_AmbiguousApplication
        {
            get
            {
                return ResourceManager.GetString("Error_AmbiguousApplication", resourceCulture);
            }
        }

        internal static string Error_ApplicationNotFound_Pattern
        {
            get
            {
                return ResourceManager.GetString("Error_ApplicationNotFound_Pattern", resourceCulture);
            }
        }

        internal static string Error_ArchiveDestinationFolder_Pattern
        {
            get
            {
                return ResourceManager.GetString("Error_ArchiveDestinationFolder_Pattern", resourceCulture);
            }
        }

        internal static string Error_CheckingTheMessageService
        {
            get
            {
                return ResourceManager.GetString("Error_CheckingTheMessageService", resourceCulture);
            }
        }

        internal static string Error_CleanActiveApp_Pattern
        {
            get
            {
                return ResourceManager.GetString("Error_CleanActiveApp_Pattern", resourceCulture);
            }
        }

        internal static string Error_CleanAll_Pattern
        {
            get
            {
                return ResourceManager.GetString("Error_CleanAll_Pattern", resourceCulture);
            }
        }

        internal static string Error_CloseProject_Pattern
        {
            get
            {
                return ResourceManager.GetString("Error_CloseProject_Pattern", resourceCulture);
            }
        }

        internal static string Error_ConfigEntry_NullOrEmpty
        {
            get
            {
                return ResourceManager.GetString("Error_ConfigEntry_NullOrEmpty", resourceCulture);
            }
        }

        internal static string Error_ExtractProjectArchive_Pattern
        {
            get
            {
                return ResourceManager.GetString("Error_ExtractProjectArchive_Pattern", resourceCulture);
            }
        }

        internal static string Error_FailedToCreateTheProjectInformation
        {
            get
            {
                return ResourceManager.GetString("Error_FailedToCreateTheProjectInformation", resourceCulture);
            }
        }

        internal static string Error_FailedToGenerateCodeForApplication0
        {
            get
            {
                return ResourceManager.GetString("Error_FailedToGenerateCodeForApplication0", resourceCulture);
            }
        }

        internal static string Error_FailedToSetTheProjectInformation
        {
            get
            {
                return ResourceManager.GetString("Error_FailedToSetTheProjectInformation", resourceCulture);
            }
        }

        internal static string Error_LoadProject_Pattern
        {
            get
            {
                return ResourceManager.GetString("Error_LoadProject_Pattern", resourceCulture);
            }
        }

        internal static string Error_MissingProjectPath
        {
            get
            {
                return ResourceManager.GetString("Error_MissingProjectPath", resourceCulture);
            }
        }

        internal static string Error_NoFilePath
        {
            get
            {
                return ResourceManager.GetString("Error_NoFilePath", resourceCulture);
            }
        }

        internal static string Error_NoInstanceWithTheInterfaceIVersionCompatibilityManager2
        {
            get
            {
                return ResourceManager.GetString("Error_NoInstanceWithTheInterfaceIVersionCompatibilityManager2", resourceCulture);
            }
        }

        internal static string Error_NoObjectPath
        {
            get
            {
                return ResourceManager.GetString("Error_NoObjectPath", resourceCulture);
            }
        }

        internal static string Error_NoPrimaryProject
        {
            get
            {
                return ResourceManager.GetString("Error_NoPrimaryProject", resourceCulture);
            }
        }

        internal static string Error_NoProjectInfoObject
        {
            get
            {
                return ResourceManager.GetString("Error_NoProjectInfoObject", resourceCulture);
            }
        }

        internal static string Error_NotSupported
        {
            get
            {
                return ResourceManager.GetString("Error_NotSupported", resourceCulture);
            }
        }

        internal static string Error_OneOrMoreLibraryReferencesFailedToLoad
        {
            get
            {
                return ResourceManager.GetString("Error_OneOrMoreLibraryReferencesFailedToLoad", resourceCulture);
            }
        }

        internal static string Error_OpenProject
        {
            get
            {
                return ResourceManager.GetString("Error_OpenProject", resourceCulture);
            }
        }

        internal static string Error_ProjectNotLoadedBecauseOfPrimaryProject
        {
            get
            {
                return ResourceManager.GetString("Error_ProjectNotLoadedBecauseOfPrimaryProject", resourceCulture);
            }
        }

        internal static string Error_SaveProject_Pattern
        {
            get
            {
                return ResourceManager.GetString("Error_SaveProject_Pattern", resourceCulture);
            }
        }

        internal static string Error_UnknownTypeForHandlingOfTheOtherMessageBoxes
        {
            get
            {
                return ResourceManager.GetString("Error_UnknownTypeForHandlingOfTheOtherMessageBoxes", resourceCulture);
            }
        }

        internal static string FileFilter_BootProject
        {
            get
            {
                return ResourceManager.GetString("FileFilter_BootProject", resourceCulture);
            }
        }

        internal static string FileFilter_Project
        {
            get
            {
                return ResourceManager.GetString("FileFilter_Project", resourceCulture);
            }
        }

        internal static string FileFilter_ProjectArchive
        {
            get
            {
                return ResourceManager.GetString("FileFilter_ProjectArchive", resourceCulture);
            }
        }

        internal static string OtherMsg_Acknowledge
        {
            get
            {
                return ResourceManager.GetString("OtherMsg_Acknowledge", resourceCulture);
            }
        }

        internal static string OtherMsg_Forward
        {
            get
            {
                return ResourceManager.GetString("OtherMsg_Forward", resourceCulture);
            }
        }

        internal static string OtherMsg_ReportAsError
        {
            get
            {
                return ResourceManager.GetString("OtherMsg_ReportAsError", resourceCulture);
            }
        }

        internal static string Title_CompilerMessages
        {
            get
            {
                return ResourceManager.GetString("Title_CompilerMessages", resourceCulture);
            }
        }

        internal static string VersionCompatibility_ShowDialog
        {
            get
            {
                return ResourceManager.GetString("VersionCompatibility_ShowDialog", resourceCulture);
            }
        }

        internal static string VersionCompatibility_Unknown
        {
            get
            {
                return ResourceManager.GetString("VersionCompatibility_Unknown", resourceCulture);
            }
        }

        internal static string VersionCompatibility_UpdateAll
        {
            get
            {
                return ResourceManager.GetString("VersionCompatibility_UpdateAll", resourceCulture);
            }
        }

        internal static string VersionCompatibility_UpdateCompiler
        {
            get
            {
                return ResourceManager.GetString("VersionCompatibility_UpdateCompiler", resourceCulture);
            }
        }

        internal static string VersionCompatibility_UpdateLibraries
        {
            get
            {
                return ResourceManager.GetString("VersionCompatibility_UpdateLibraries", resourceCulture);
            }
        }

        internal static string VersionCompatibility_UpdateNothing
        {
            get
            {
                return ResourceManager.GetString("VersionCompatibility_UpdateNothing", resourceCulture);
            }
        }

        internal static string VersionCompatibility_UpdateVisualisation
        {
            get
            {
                return ResourceManager.GetString("VersionCompatibility_UpdateVisualisation", resourceCulture);
            }
        }
    }
}
