/*
 * Holds the injected shared providers that APEnvironment reads. The constructor asks the component
 * model's singleton to inject dependencies into this object by its runtime type, so every provider
 * property is expected to be set by the time the constructor returns. Properties have private
 * setters and are assigned only through that injection. Some providers hold factories rather than
 * services: the event manager and log wrapper factories are called through Create by APEnvironment
 * on each read, while the rest are read through Value.
 */
using PELTELOR.ElreVia.Core.ComponentModel;
using PelreLin.FenlaRex.AXDeviceConfig.Itf;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.DDFWrapper;
using PelreLin.FenlaRex.Core.Interface.Services;
using PelreLin.FenlaRex.Core.Interface.Validator;
using PelreLin.FenlaRex.Core.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.HighSpeedIO
{
    internal class DependencyBag : IDependencyInjectable
    {
        /// <summary>
        /// Injection happens inside the constructor, so APEnvironment's Lazy returns a bag whose
        /// providers are already populated; a bag built any other way would have null providers.
        /// </summary>
        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// Empty: no follow-up work is done once injection finishes.
        /// </summary>
        public void InjectionComplete()
        {
        }

        /// <summary>
        /// Each provider below carries this attribute with Shared = true, and its private setter
        /// leaves the injection call as the only place it is assigned.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEditorPublisherFactory> EditorPublisherFactoryProvider
        {
            get; private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceRepository7> DeviceRepositoryProvider
        {
            get; private set;
        }
        /// <summary>
        /// Holds the factory type, not the manager; APEnvironment.EventMgr calls Create on it.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEventMgrFactory> EventManagerFactoryProvider
        {
            get; private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IParameterSetMonitorFactory> ParameterSetMonitorFactoryProvider
        {
            get; private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine> ElreViaEngineProvider
        {
            get; private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager20> ObjectMgrProvider
        {
            get; private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IUtilityAllocator> UtilityAllocator
        {
            get; private set;
        }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDiaDeviceRepository2> DiaDeviceRepositoryProvider
        {
            get; private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IConfigDataFactory> ConfigDataFactoryProvider
        {
            get; private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceRepository7> ElreViaDevRepoProvider
        {
            get; private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILogWrapperFactory> LogWrapperFactory
        {
            get; private set;
        }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDDFWrapperFactory> DDFWrapperFactoryProvider
        {
            get; private set;
        }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IParameterValidatorCreator> ParameterValidatorCreatorProvider
        {
            get; private set;
        }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IValidationTargetCreator> ValidationTargetCreatorProvider
        {
            get; private set;
        }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager22> LanguageModelMgrProvider
        {
            get; private set;
        }
    }
}
