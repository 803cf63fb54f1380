// Written for this build: the model of 'Add engineering tool version information' (not shipped with 269), as its executor uses it.
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TestDrvTestReport.ConfigPages
{
    /// <summary>The name the entries are filed under, and whether plug-ins (filtered by a regular expression) and packages are listed.</summary>
    public class AddEngineeringToolVersionInformationModel : ReportModelBase
    {
        public const string CFG_VERSIONNAME = "VersionName";
        public const string CFG_LOGPLUGINS = "LogPlugIns";
        public const string CFG_PLUGINSFILTER = "PlugInsFilter";
        public const string CFG_LOGPACKAGES = "LogPackages";

        string _versionName = string.Empty;
        bool _logPlugIns;
        string _plugInsFilter = string.Empty;
        bool _logPackages;

        public string VersionName { get => _versionName; set => Set(ref _versionName, value); }

        public bool LogPlugIns { get => _logPlugIns; set => Set(ref _logPlugIns, value); }

        public string PlugInsFilter { get => _plugInsFilter; set => Set(ref _plugInsFilter, value); }

        public bool LogPackages { get => _logPackages; set => Set(ref _logPackages, value); }

        public void Load(ITestDataAccess data, ITestCaseInputArguments inputArgs)
        {
            VersionName = Read(data, CFG_VERSIONNAME, inputArgs);
            LogPlugIns = data.ReadBool(CFG_LOGPLUGINS, false);
            PlugInsFilter = Read(data, CFG_PLUGINSFILTER, inputArgs);
            LogPackages = data.ReadBool(CFG_LOGPACKAGES, false);
        }

        /// <summary>Null when the entries have a name, else the reason.</summary>
        public string Validate() => string.IsNullOrEmpty(VersionName) ? Strings.ADD_VERSION_EMTPY_NAME : null;
    }
}
