namespace PELTELOR.ElreVia.TMBase
{
    using PELTELOR.ElreVia.TestManager;

    /// <summary>
    /// Base class for the configuration of project load operations.
    /// </summary>
    internal class LoadProjectModelBase : MessageHandlerModel
    {
        /// <summary>
        /// Name of the configuration value where the "show project storage format" 
        /// setting is stored.
        /// </summary>
        public const string CFG_PROJECT_STORAGEFORMAT = "ProjectStorageFormat";

        /// <summary>
        /// Name of the configuration value where the value for the project's 
        /// handling of version compatibility is stored.
        /// </summary>
        public const string CFG_PROJECT_VERSIONCOMPATIBILITY = "ProjectVersionCompatibility";

        /// <summary>
        /// Name of the configuration value where the value for the "newest storage format"
        /// option is stored.
        /// </summary>
        public const string CFG_PROJECT_NEWEST_STORAGE_VERSION = "ProjectNewestStorageVersion";

        /// <summary>
        /// Name of the configuration value where the value for the "Disable project inspection"
        /// option is stored.
        /// </summary>
        public const string CFG_DISABLE_PROJECT_INSPECTION = "DisableProjectInspection";


        /// <summary>
        /// Possible values for version compatibility handling.
        /// </summary>
        public enum HandlingOfVersionCompatibility
        {
            /// <summary>
            /// Update nothing, don't show the version compatibility manager dialog.
            /// </summary>
            UpdateNothing = 0,
            /// <summary>
            /// Show the version compatibility manager dialog.
            /// </summary>
            ShowDialog = 1,
            /// <summary>
            /// Update all possible components.
            /// </summary>
            UpdateAll = 2,
            /// <summary>
            /// Update the compiler version, but nothing else.
            /// </summary>
            UpdateCompiler = 3,
            /// <summary>
            /// Update the libraries, but nothing else.
            /// </summary>
            UpdateLibraries = 4,
            /// <summary>
            /// Update the visualization profile, but nothing else.
            /// </summary>
            UpdateVisualisation = 5
        }

        /// <summary>
        /// Load the values from a test configuration into this model.
        /// </summary>
        /// <param name="data"></param>
        public override void Load(ITestDataAccess data)
        {
            base.Load(data);
            _bShowStorageFormatWarning = data.ReadBool(CFG_PROJECT_STORAGEFORMAT, false);

            string stVersionCompatibility = data.ReadString(CFG_PROJECT_VERSIONCOMPATIBILITY, HandlingOfVersionCompatibility.UpdateNothing.ToString());
            // Matching is exact on member names; unknown or differently cased text falls back to
            // UpdateNothing, so stored values stay within the enum.
            switch (stVersionCompatibility)
            {
                case "UpdateNothing":
                    _versionCompatibility = HandlingOfVersionCompatibility.UpdateNothing;
                    break;
                case "ShowDialog":
                    _versionCompatibility = HandlingOfVersionCompatibility.ShowDialog;
                    break;
                case "UpdateAll":
                    _versionCompatibility = HandlingOfVersionCompatibility.UpdateAll;
                    break;
                case "UpdateCompiler":
                    _versionCompatibility = HandlingOfVersionCompatibility.UpdateCompiler;
                    break;
                case "UpdateLibraries":
                    _versionCompatibility = HandlingOfVersionCompatibility.UpdateLibraries;
                    break;
                case "UpdateVisualisation":
                    _versionCompatibility = HandlingOfVersionCompatibility.UpdateVisualisation;
                    break;
                default:
                    _versionCompatibility = HandlingOfVersionCompatibility.UpdateNothing;
                    break;
            }

            // Absent entries default to using the newest storage format.
            _bNewestStorageVersion = data.ReadBool(CFG_PROJECT_NEWEST_STORAGE_VERSION, true);
            DisableProjectInspection = data.ReadBool(CFG_DISABLE_PROJECT_INSPECTION, false);
        }
        /// <summary>
        /// Write the configuration data stored within the model to a test configuration.
        /// </summary>
        /// <param name="data"></param>
        public override void Save(ITestDataAccess data)
        {
            base.Save(data);
            data.UpdateBool(CFG_PROJECT_STORAGEFORMAT, _bShowStorageFormatWarning);
            data.UpdateString(CFG_PROJECT_VERSIONCOMPATIBILITY, _versionCompatibility.ToString());
            data.UpdateBool(CFG_PROJECT_NEWEST_STORAGE_VERSION, _bNewestStorageVersion);
            // Keeps configurations that never used this option free of the key; once present it is
            // always rewritten, including as false.
            if (data.Exists(CFG_DISABLE_PROJECT_INSPECTION) || DisableProjectInspection) // Save setting only when it already exist or the feature should be disabled.
            {
                data.UpdateBool(CFG_DISABLE_PROJECT_INSPECTION, DisableProjectInspection);
            }
        }

        bool _bShowStorageFormatWarning;
        /// <summary>
        /// Determines whether to show the storage format warning window.
        /// </summary>
        public bool ShowStorageFormatWarning
        {
            get => _bShowStorageFormatWarning;
            set => _bShowStorageFormatWarning = value;
        }

        HandlingOfVersionCompatibility _versionCompatibility;
        /// <summary>
        /// Determines which compatibility should be used by the project.
        /// </summary>
        public HandlingOfVersionCompatibility VersionCompatibility
        {
            get => _versionCompatibility;
            set => _versionCompatibility = value;
        }

        bool _bNewestStorageVersion;
        /// <summary>
        /// true, if the storage format should update to the current storage format on
        /// save. false, if it should stay at its current storage format.
        /// </summary>
        public bool UseNewestStorageVersion
        {
            get => _bNewestStorageVersion;
            set => _bNewestStorageVersion = value;
        }

        /// <summary>
        /// Determines whether the project should be inspected for inconsistent states.
        /// </summary>
        public bool DisableProjectInspection { get; set; }
    }
}
