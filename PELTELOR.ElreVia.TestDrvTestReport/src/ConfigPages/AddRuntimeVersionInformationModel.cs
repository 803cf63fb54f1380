// Written for this build: the model of the runtime version page (not shipped with 269): the device's path and a name filter.
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TestDrvTestReport.ConfigPages
{
    public class AddRuntimeVersionInformationModel : ReportModelBase
    {
        string _path = string.Empty;
        string _regEx = string.Empty;

        /// <summary>Dotted path of the device in the primary project.</summary>
        public string Path { get => _path; set => Set(ref _path, value); }

        /// <summary>Regular expression the listed names must match; empty lists all.</summary>
        public string RegEx { get => _regEx; set => Set(ref _regEx, value); }

        public void Load(ITestDataAccess data, ITestCaseInputArguments inputArgs)
        {
            Path = Read(data, CFG_PATH, inputArgs);
            RegEx = Read(data, CFG_REGEX, inputArgs);
        }

        public void Save(ITestDataAccess data)
        {
            data.UpdateString(CFG_PATH, Path ?? string.Empty);
            data.UpdateString(CFG_REGEX, RegEx ?? string.Empty);
        }
    }
}
