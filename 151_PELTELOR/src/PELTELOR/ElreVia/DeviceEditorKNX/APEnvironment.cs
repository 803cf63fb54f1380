/*
 * Gives the KNX device editor static access to shared platform services: the device, object,
 * message and language-model managers, the engine and the main frame window. A `DependencyBag` is
 * created lazily on the first read of any property here, and its constructor has the component
 * model fill its attributed properties. After that, each static property reads through the bag on
 * every access. No service is resolved before the first property is touched.
 */
namespace PELTELOR.ElreVia.DeviceEditorKNX {
    using PELTELOR.ElreVia.ComponentModel;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.ComponentModel;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;
    using System;
    using PELTELOR.ElreVia.Core.Views;
    using PELTELOR.ElreVia.Core.Commands;
    using PELTELOR.ElreVia.Core.Documents;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Log;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.NavigatorControl;

    static class APEnvironment {

        /// <summary>
        /// `Lazy&lt;T&gt;` built from a factory alone uses the thread-safe
        /// `ExecutionAndPublication` mode, so the bag is constructed once even if several threads
        /// read a service at the same moment.
        /// </summary>
        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        public static IDeviceManager9 DeviceMgr { get { return s_bag.Value.DeviceMgrProvider.Value; } }

        public static IObjectManager8 ObjectMgr { get { return s_bag.Value.ObjectMgrProvider.Value; } }

        public static IMessageServiceWithKeys MessageService { get { return s_bag.Value.MessageServiceProvider.Value; } }

        public static ILanguageModelManager17 LanguageModelMgr { get { return s_bag.Value.LanguageModelMgrProvider.Value; } }

        public static IEngine3 Engine { get { return s_bag.Value.EngineProvider.Value; } }

        /// <summary>
        /// Unlike the other properties, the frame window is reached through a proxy's `FrameForm`
        /// rather than a provider's `Value`.
        /// </summary>
        public static IWinFormWrapper FrameForm { get { return s_bag.Value.FrameFormProxy.FrameForm; } }

    }

    class DependencyBag : IDependencyInjectable {

        public DependencyBag() {
            // Injection runs inside the constructor so that every attributed property is set
            // before `APEnvironment` first reads it through `s_bag.Value`. Until then the
            // providers are null and any access would fail.
            ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceManager9> DeviceMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager8> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager17> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }

        [InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy { get; private set; }
        /// <summary>
        /// No work is needed after injection; the providers are only read on demand.
        /// </summary>
        public void InjectionComplete() { }
    }
}
