using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.TestDriverSystem
{
    // make these dependencies available throughout the plugin without having to inject them in every class
    static class APEnvironment
    {
        /// <summary>
        /// The dependency bag is built on first access to either property, so injection runs once
        /// per process and not at type load.
        /// </summary>
        public static IEngine9 Engine
        {
            get { return s_bag.Value.EngineProvider.Value; }
        }
        public static PELTELOR.ElreVia.TestManager.ITestExecutionHelper2 TestExecutionHelper
        {
            get { return s_bag.Value.TestExecutionHelperProvider.Value; }
        }

        /// <summary>
        /// Lazy with default thread-safe mode, so concurrent first callers share one DependencyBag.
        /// </summary>
        private static System.Lazy<DependencyBag> s_bag = new System.Lazy<DependencyBag>(() => new DependencyBag());
    }
}
