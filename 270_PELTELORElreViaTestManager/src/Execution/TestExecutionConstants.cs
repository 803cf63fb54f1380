using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Execution
{
    /// <summary>
    /// Constants used by test executors.
    /// </summary>
    [ReleasedClass]
    public abstract class TestExecutionConstants
    {
        /// <summary>
        /// Tag used for metainfo concerning the test manager thread.
        /// </summary>
        public const string TESTMANAGER_THREAD_NAME = "TestManagerThread";
    }
}
