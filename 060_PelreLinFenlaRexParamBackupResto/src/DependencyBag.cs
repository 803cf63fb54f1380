/*
 * Holds the service providers the surrounding code needs and fills them when constructed. The
 * constructor passes the new instance and its runtime type to the component model's dependency
 * injector. Each property carries an attribute that tells the injector how to supply its provider.
 * The setters are private, so callers create a DependencyBag and only read the providers from it.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Online.ViewModel;
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.Core.Interface.Services;
using PelreLin.FenlaRex.Core.Interface.ShellCmds;
using PelreLin.FenlaRex.Core.Utilities;

namespace PelreLin.FenlaRex.ParamBackupRestore
{
    class DependencyBag : IDependencyInjectable
    {
        /// <summary>
        /// GetType() rather than typeof(DependencyBag) means a derived class would pass its own
        /// runtime type to the injector.
        /// </summary>
        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// The body is empty, so nothing runs after injection finishes; the method exists to
        /// satisfy IDependencyInjectable.
        /// </summary>
        public void InjectionComplete()
        {
        }


        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.IEngine> ElreViaEngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IUtilityAllocator> UtilityAllocator { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager14> OnlineMgrProvider { get; private set; }

        /// <summary>
        /// This is the only property without Shared = true, and its type is the unshared
        /// ISingleInstanceProvider rather than the shared variant.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<ICustomizedOnlineService> CustomizedOnlineServiceProvider { get; private set; }

        /// <summary>
        /// This is the only property marked Optional, and it requests multiple instances rather
        /// than a single one.
        /// </summary>
        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<IOEMCustomizationProvider> OEMCustomizationProvidersProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILogWrapperFactory> LogWrapperFactory { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IFieldbusHelper> FieldbusHelperProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.OnlineHelp.IOnlineHelpService2> OnlineHelpService { get; private set; }

        /// <summary>
        /// This property picks one registration by its identifier string instead of by interface
        /// type alone.
        /// </summary>
        [InjectSpecificInstance("{FEC2E986-97AB-4644-8C4B-84D6D12D7CF6}", Shared = true)]
        public ISharedSingleInstanceProvider<IPlcShellCmdExecutorWrapper2> PlcShellCmdExecutorWrapperProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<PelreLin.FenlaRex.Core.Interface.ShellCmds.IAccessCodeShellCmd> AccessCodeShellCmdProvider { get; private set; }
    }
}
