/*
 * Gives the rest of the assembly static access to the engine, the online, object, message and
 * option services, the frame form and the FDT service factories. Every member reads through one
 * lazily built DependencyBag. The bag's constructor asks the component model to inject its
 * attributed properties, so the first access to any member of APEnvironment triggers injection,
 * and later accesses reuse the same bag. The shared single-instance providers are read through
 * their Value property on every call, and the factories provider is asked to create a fresh
 * enumeration each time.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.FdtCommunicationManager
{
    internal static class APEnvironment
    {
        public static IEngine Engine
        {
            get
            {
                return s_bag.Value.EngineProvider.Value;
            }
        }

        public static IOnlineManager OnlineMgr
        {
            get
            {
                return s_bag.Value.OnlineMgrProvider.Value;
            }
        }

        public static IObjectManager ObjectMgr
        {
            get
            {
                return s_bag.Value.ObjectMgrProvider.Value;
            }
        }

        public static IMessageStorage MessageStorage
        {
            get
            {
                return s_bag.Value.MessageStorageProvider.Value;
            }
        }

        public static IOptionStorage OptionStorage
        {
            get
            {
                return s_bag.Value.OptionStorageProvider.Value;
            }
        }

        public static IWinFormWrapper FrameForm
        {
            get
            {
                return s_bag.Value.FrameFormProxy.FrameForm;
            }
        }

        public static IEnumerable<IFdtServiceFactory> CreateFdtServiceFactories()
        {
            // Calls Create() on each call, so callers get a new enumeration rather than a cached
            // one.
            return s_bag.Value.FdtServiceFactoriesProvider.Create();
        }

        /// <summary>
        /// Lazy&lt;T&gt; with only a factory uses thread-safe initialization, so concurrent first
        /// accesses still build and inject a single bag.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }

    /// <summary>
    /// Holds the injected providers; its properties have private setters and are filled only by the
    /// injection call in the constructor.
    /// </summary>
    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Passes the runtime type so injection sees this class's attributed properties.
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// Nothing needs to run after injection; the properties are read lazily through
        /// APEnvironment.
        /// </summary>
        public void InjectionComplete()
        {
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

        [InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy { get; private set; }

        /// <summary>
        /// Marked optional, unlike the other injected properties of this bag.
        /// </summary>
        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<IFdtServiceFactory> FdtServiceFactoriesProvider { get; private set; }
    }
}
