using PELTELOR.ElreVia.TestManager;

namespace PELTELOR.ElreVia.TMBase
{
    /// <summary>
    /// Represents the configuration of a "LoadProject" test action.
    /// </summary>
    internal class LoadProjectModel : LoadProjectModelBase
    {
        /// <summary>
        /// Name of the configuration value of the file name of the project.
        /// </summary>
        public const string CFG_PROJECTPATH = "PathToProject";

        /// <summary>
        /// Load the values from a test configuration into this model.
        /// </summary>
        /// <param name="data"></param>
        public override void Load(ITestDataAccess data)
        {
            base.Load(data);
            // Loaded untrimmed; only values assigned through ProjectPath are trimmed, and
            // assigning null there throws.
            _stProjectPath = data.ReadString(CFG_PROJECTPATH, "");
        }

        /// <summary>
        /// Write the configuration data stored within the model to a test configuration.
        /// </summary>
        /// <param name="data"></param>
        public override void Save(ITestDataAccess data)
        {
            // Base entries are written before the path; the keys differ, so order has no effect on
            // the result.
            base.Save(data);
            data.UpdateString(CFG_PROJECTPATH, _stProjectPath);
        }

        string _stProjectPath;
        /// <summary>
        /// Path to the project to load.
        /// </summary>
        public string ProjectPath
        {
            get => _stProjectPath;
            set => _stProjectPath = value.Trim();
        }
    }
}
