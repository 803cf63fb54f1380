// Written for this build: the model of 'Add device version information' (not shipped with 269), as its page and executor use it.
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TestDrvTestReport.ConfigPages
{
    /// <summary>The device's path, a name filter, how many levels below it are listed, and whether repository alternatives are listed.</summary>
    public class AddDeviceVersionInformationModel : ReportModelBase
    {
        string _path = string.Empty;
        string _regEx = string.Empty;
        int _depth;
        bool _alternatives;

        public string Path { get => _path; set => Set(ref _path, value); }

        public string RegEx { get => _regEx; set => Set(ref _regEx, value); }

        public string RegExPrettyPrinted => PrettyPrint(RegEx);

        public int Depth { get => _depth; set => Set(ref _depth, value); }

        public bool Alternatives { get => _alternatives; set => Set(ref _alternatives, value); }

        public virtual void Load(ITestDataAccess data, ITestCaseInputArguments inputArgs)
        {
            Path = Read(data, CFG_PATH, inputArgs);
            RegEx = Read(data, CFG_REGEX, inputArgs);
            Depth = data.ReadInt(CFG_DEPTH, 0);
            Alternatives = data.ReadBool(CFG_ALTERNATIVES, false);
        }

        public virtual void Save(ITestDataAccess data)
        {
            data.UpdateString(CFG_PATH, Path ?? string.Empty);
            data.UpdateString(CFG_REGEX, RegEx ?? string.Empty);
            data.UpdateInt(CFG_DEPTH, Depth);
            data.UpdateBool(CFG_ALTERNATIVES, Alternatives);
        }

        /// <summary>Null when the path is given and the depth is not negative, else the reason.</summary>
        public string Validate()
        {
            if (string.IsNullOrEmpty(Path))
                return Strings.ADD_VERSION_EMPTY_PATH;
            if (Depth < 0)
                return Strings.ADD_VERSION_NEGATIVE_DEPTH;
            return null;
        }
    }
}
