/*
 * Exposes host services as static properties, each read from a single DependencyBag that is built
 * on first access. The bag's constructor asks the component model to fill its attributed provider
 * properties. Most properties return the provider's Value; LogWrapper and EventMgr instead call
 * Create on a factory at every read.
 */
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.Services;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.SoftMotion;
using System;

namespace PelreLin.FenlaRex.SolutionPack
{
    static class APEnvironment
    {
        /// <summary>
        /// Has an empty body, so calling it does not build the bag; the first property read does
        /// that.
        /// </summary>
        public static void Initialize()
        {
        }

        public static ILanguageModelManager LanguageModelMgr
        {
            get { return s_bag.Value.LanguageModelMgrProvider.Value; }
        }

        public static IEngine11 Engine
        {
            get { return s_bag.Value.ElreViaEngineProvider.Value; }
        }

        public static IMessageServiceWithKeys MessageService
        {
            get { return s_bag.Value.MessageServiceProvider.Value; }
        }

        public static ISoftMotionProfileMgr SoftMotionProfileMgr
        {
            get { return s_bag.Value.SoftMotionProfileMgrProvider.Value; }
        }

        public static IObjectManager20 ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        /// <summary>
        /// Each read resolves the factory and calls Create, so every access can yield a separate
        /// wrapper; callers logging repeatedly can keep the result.
        /// </summary>
        public static ILogWrapper LogWrapper
        {
            get { return s_bag.Value.LogWrapperFactory.Value.Create(); }
        }

        public static IEventMgrFactory EventMgrFactory
        {
            get { return s_bag.Value.EventMgrFactoryProvider.Value; }
        }

        /// <summary>
        /// Goes through EventMgrFactory, so each read both resolves the factory and calls Create on
        /// it.
        /// </summary>
        public static IEventManager EventMgr
        {
            get { return EventMgrFactory.Create(); }
        }

        public static IOnlineHelpService2 OnlineHelpService
        {
            get { return s_bag.Value.OnlineHelpService.Value; }
        }

        #region PRIVATE METHODS
        /// <summary>
        /// Lazy in its default mode constructs the bag only once, even with concurrent first reads;
        /// if the constructor throws, the exception is cached and rethrown on every later read.
        /// </summary>
        private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
        #endregion
    }

    class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Injection runs inside the constructor, so all provider properties are set before
            // Lazy hands the bag out.
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// Required by IDependencyInjectable; no work is needed once the properties are filled.
        /// </summary>
        public void InjectionComplete() { }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine11> ElreViaEngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ISoftMotionProfileMgr> SoftMotionProfileMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager20> ObjectMgrProvider { get; private set; }

        /// <summary>
        /// Holds a provider of the factory, not of a wrapper; LogWrapper adds the Create call.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILogWrapperFactory> LogWrapperFactory { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEventMgrFactory> EventMgrFactoryProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineHelpService2> OnlineHelpService { get; private set; }
    }
}
