// Written for this build: the model of 'Add library version information' (not shipped with 269), as its page and executor use it.
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TestDrvTestReport.ConfigPages
{
    /// <summary>As the device model, for a library manager; and whether dependencies are listed flat.</summary>
    public class AddLibraryVersionInformationModel : AddDeviceVersionInformationModel
    {
        public const string CFG_FLATTEN = "Flatten";

        bool _flatten;

        public bool Flatten { get => _flatten; set => Set(ref _flatten, value); }

        public override void Load(ITestDataAccess data, ITestCaseInputArguments inputArgs)
        {
            base.Load(data, inputArgs);
            Flatten = data.ReadBool(CFG_FLATTEN, false);
        }

        public override void Save(ITestDataAccess data)
        {
            base.Save(data);
            data.UpdateBool(CFG_FLATTEN, Flatten);
        }
    }
}
