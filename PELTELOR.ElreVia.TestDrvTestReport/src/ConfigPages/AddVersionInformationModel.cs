// Written for this build: the model of 'Add version information' (not shipped with 269), as its page and executor use it.
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TestDrvTestReport.ConfigPages
{
    /// <summary>The testee's name and its version text.</summary>
    public class AddVersionInformationModel : ReportModelBase
    {
        public const string CFG_NAME = "Name";
        public const string CFG_VERSION = "Version";

        string _name = string.Empty;
        string _version = string.Empty;

        public string Name { get => _name; set => Set(ref _name, value); }

        public string Version { get => _version; set => Set(ref _version, value); }

        public void Load(ITestDataAccess data, ITestCaseInputArguments inputArgs)
        {
            Name = Read(data, CFG_NAME, inputArgs);
            Version = Read(data, CFG_VERSION, inputArgs);
        }

        public void Save(ITestDataAccess data)
        {
            data.UpdateString(CFG_NAME, Name ?? string.Empty);
            data.UpdateString(CFG_VERSION, Version ?? string.Empty);
        }

        /// <summary>Null when both are given, else the reason.</summary>
        public string Validate()
        {
            if (string.IsNullOrEmpty(Name))
                return Strings.ADD_VERSION_EMTPY_NAME;
            if (string.IsNullOrEmpty(Version))
                return Strings.ADD_VERSION_EMTPY_VERSION;
            return null;
        }
    }
}
