/*
 * Gives this assembly static access to core services through one injected DependencyBag. Most
 * services are read through a provider's Value. Test data access and scripting report helpers come
 * from a Create call on each request. Injection happens only when the first member of
 * APEnvironment is used.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Factories;
using System;

namespace PELTELOR.ElreVia.TestDrvScripting
{
    internal static class APEnvironment
    {
        /// <summary>
        /// Lazy in its default thread-safe mode builds the bag once, on first access, so injection
        /// runs once even if the first calls come from several threads.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());


        public static IEngine9 Engine => s_bag.Value.EngineProvider.Value;
        public static IMessageServiceWithKeys MessageService => s_bag.Value.MessageServiceProvider.Value;
        /// <summary>
        /// The frame form comes from a proxy's FrameForm member instead of a provider Value, so it
        /// is read through the proxy on every access.
        /// </summary>
        public static IWinFormWrapper FrameForm => s_bag.Value.FrameFormProxy.FrameForm;
        public static IOptionStorage OptionStorage => s_bag.Value.OptionStorageProvider.Value;
        public static IMessageStorage MessageStorage => s_bag.Value.MessageStorageProvider.Value;
        public static IScriptEngine2 ScriptEngine => s_bag.Value.ScriptEngineProvider.Value;
        /// <summary>
        /// Create is called on every invocation and the result is not cached here, unlike the
        /// Value-based properties.
        /// </summary>
        public static ITestDataAccess CreateTestDataAccess()
        {
            return s_bag.Value.TestDataAccessProvider.Create();
        }
        public static IArgumentsHelper ArgumentsHelper => s_bag.Value.ArgumentsHelperProvider.Value;

        public static IScriptingReportHelper CreateScriptingReportHelper()
        {
            return s_bag.Value.ScriptingReportHelperProvider.Create();
        }

        public static ITestManagerMessageFactory TestManagerMessageFactory => s_bag.Value.TestManagerMessageFactoryProvider.Value;
    }


    /// <summary>
    /// The constructor hands this object to the ComponentModel singleton, which fills the
    /// attributed properties through their private setters before the constructor returns.
    /// </summary>
    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            var cm = ComponentModel.Singleton;
            cm.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// No work is needed after injection, because the properties are only read later through
        /// APEnvironment.
        /// </summary>
        public void InjectionComplete() {}

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine9> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        [InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IScriptEngine2> ScriptEngineProvider { get; private set; }

        /// <summary>
        /// This specific instance is requested by GUID without Shared, and it is read through
        /// Create in APEnvironment.CreateTestDataAccess.
        /// </summary>
        [InjectSpecificInstance("{1FD4471B-ADB6-4d84-8785-9D787115F666}")]
        public ISingleInstanceProvider<ITestDataAccess> TestDataAccessProvider { get; private set; }

        [InjectSpecificInstance("{FA128F1C-8E99-49f7-AA5E-B6D4A81E21DF}", Shared = true)]
        public ISharedSingleInstanceProvider<IArgumentsHelper> ArgumentsHelperProvider { get; private set; }

        [InjectSpecificInstance("{AB9890F3-EAF2-43AC-80F0-0D865D51B3FE}")]
        public ISingleInstanceProvider<IScriptingReportHelper> ScriptingReportHelperProvider { get; private set; }

        [InjectSpecificInstance("{821FF4B7-18A7-467E-B7CC-D8498ACE9A64}", Shared = true)]
        public ISharedSingleInstanceProvider<ITestManagerMessageFactory> TestManagerMessageFactoryProvider { get; private set; }
    }
}
