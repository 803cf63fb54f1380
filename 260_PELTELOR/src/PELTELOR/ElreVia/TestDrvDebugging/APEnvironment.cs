using System;

namespace PELTELOR.ElreVia.TestDrvDebugging
{
    /// <summary>
    /// Protects the initialization process of the module from possible dependency problems.
    /// Use <see cref="Engine"/> as a replacement for accessing the property <see cref="IEngine.GetInterface()"/>.
    /// Use <see cref="ObjectMgr"/> as a replacement for accessing the property <see cref="IEngine.GetInterface()"/>.
    /// Use <see cref="MessageService"/> as a replacement for accessing the property <see cref="IEngine.GetInterface()"/>.
    /// Use <see cref="LanguageModelManager"/> as a replacement for accessing the property <see cref="IEngine.GetInterface()"/>.
    /// </summary>
    internal static class APEnvironment
    {
        /// <summary>
        /// Retrieves the initialized instance of <see cref="IEngine"/> inside.
        /// </summary>
        public static Core.IEngine9 Engine
        {
            // The first read of any of these properties creates the shared DependencyBag. Lazy<T>
            // built from a factory alone uses ExecutionAndPublication mode, so concurrent first
            // callers all get the same single bag. If the DependencyBag constructor throws, Lazy
            // caches that exception and rethrows it on every later access.
            get { return s_bag.Value.EngineProvider.Value; }
        }

        /// <summary>
        /// Retrieves the initialized instance of <see cref="Core.Objects.IObjectManager"/> inside.
        /// </summary>
        public static Core.Objects.IObjectManager ObjectMgr
        {
            // This goes through the same shared bag as Engine, so whichever property is read first
            // pays the creation cost.
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        /// <summary>
        /// Retrieves the <see cref="Core.IMessageServiceWithKeys"/> interface instance.
        /// </summary>
        public static Core.IMessageServiceWithKeys MessageService
        {
            get { return s_bag.Value.MessageServiceProvider.Value; }
        }

        /// <summary>
        /// Retrieves formerly initialized instance of <see cref="Core.LanguageModel.ILanguageModelManager2"/> inside.
        /// </summary>
        public static Core.LanguageModel.ILanguageModelManager2 LanguageModelManager
        {
            get { return s_bag.Value.LanguageModelManagerProvider.Value; }
        }

        /// <summary>
        /// Retrieves formerly initialized instance of <see cref="Core.Online.IOnlineManager"/> inside.
        /// </summary>
        public static Core.Online.IOnlineManager OnlineMgr
        {
            // Reading this during module startup creates the bag at that moment, before other
            // modules may be ready. Read these properties only after startup to keep the deferral.
            get { return s_bag.Value.OnlineMgrProvider.Value; }
        }

        /// <summary>
        /// Retrieves formerly initialized instance of <see cref="TestManager.IArgumentsHelper"/> inside.
        /// </summary>
        public static TestManager.IArgumentsHelper ArgumentsHelper
        {
            get { return s_bag.Value.ArgumentsHelperProvider.Value; }
        }

        // lazy initialized backing store de-couples initialization of the module 
        // from its first use
        private static System.Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => { return new DependencyBag(); });
    }
}
