/*
 * Gives static access to the engine, the object manager, the language model manager and the frame
 * form, each resolved through one lazily created DependencyBag. The bag is built on the first
 * property access. Its constructor asks ComponentModel.Singleton to fill its attributed
 * properties, so that singleton must exist before any getter is used. Each getter then reads the
 * provider's Value, or the proxy's FrameForm, at call time.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.TestDriverObjects
{
#pragma warning disable 649

    static class APEnvironment
    {
        public static IEngine9 Engine
        {
            get { return s_bag.Value.EngineProvider.Value; }
        }



        public static IObjectManager21 ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }



        public static ILanguageModelManager LanguageModelMgr
        {
            get { return s_bag.Value.LanguageModelMgrProvider.Value; }
        }



        public static IWinFormWrapper FrameForm
        {
            get { return s_bag.Value.FrameFormProxy.FrameForm; }
        }



        /// <summary>
        /// Lazy&lt;T&gt; built from a factory delegate uses its thread-safe default mode, so
        /// concurrent first accesses still create and inject only one bag.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }



    class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            //We rely on the ComponentModel having been created as a singleton at startup of the application.
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        public void InjectionComplete()
        {
        }



        //Here we place all singleton providers we need.
        [InjectSingleInstance(Shared = true)] public ISharedSingleInstanceProvider<IEngine9>                 EngineProvider         { get; private set; }
        [InjectSingleInstance(Shared = true)] public ISharedSingleInstanceProvider<IObjectManager21>         ObjectMgrProvider      { get; private set; }
        [InjectSingleInstance(Shared = true)] public ISharedSingleInstanceProvider<ILanguageModelManager>    LanguageModelMgrProvider { get; private set; }
        /// <summary>
        /// The frame form comes through a proxy filled by a different attribute, and its FrameForm
        /// is read through that proxy on every access.
        /// </summary>
        [InjectFrameForm                    ] public IWinFormWrapperProxy                                    FrameFormProxy         { get; private set; }
    }
}
