/*
 * Gives the redundancy code one static access point to host services, which a component model
 * injects on demand. APEnvironment holds a lazily built DependencyBag. The first member read on
 * APEnvironment triggers the constructor, which asks ComponentModel.Singleton to fill every
 * attributed property of the bag. After that, each APEnvironment member forwards to one bag
 * property. Properties read a provider's Value, Create methods call Create, and the Try and plural
 * methods pick the first or all of several registered implementations.
 */
using System;
using PELTELOR.ElreVia.RedundancyObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Redundancy {
  /// <summary>
  /// Each member reads s_bag.Value anew, so callers never hold the bag and always see the one
  /// instance that Lazy produced.
  /// </summary>
  internal static class APEnvironment {

    /// <summary>
    /// The Lazy constructor that takes only a factory uses ExecutionAndPublication mode, so
    /// concurrent first reads still build one bag and inject once. If the factory throws, the
    /// exception is cached and rethrown on every later access.
    /// </summary>
    static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

    /// <summary>
    /// The proxy is stored rather than the form itself, and FrameForm is read through it on each
    /// access.
    /// </summary>
    public static IWinFormWrapper FrameForm => s_bag.Value.FrameFormProxy.FrameForm;

    /// <summary>
    /// Shared providers are read through Value, while the Create methods below call Create on
    /// non-shared providers on every call.
    /// </summary>
    public static IMessageServiceWithKeys MessageService => s_bag.Value.MessageServiceProvider.Value;

    public static string ProfileName => s_bag.Value.ProfileInformation.ProfileName;

    public static IOnlineManager14 OnlineMgr => s_bag.Value.OnlineMgrProvider.Value;

    /// <summary>
    /// The backing provider is injected with Optional = true, which sets it apart from the required
    /// single-instance providers used by the two methods below.
    /// </summary>
    public static DeviceEditor.IDeviceCommunicationEditorFactory TryCreateCommunicationEditorFactory () => s_bag.Value.CommunicationEditorFactoryProvider.Create();

    public static DeviceCommunicationEditor.IDeviceAddressHandler2 CreateDeviceAddressHandler() =>s_bag.Value.DeviceAddressHandlerProvider.Create();

    public static DeviceEditor.ISelectDeviceService2 CreateSelectDeviceService() => s_bag.Value.SelectDeviceServiceProvider.Create();

    public static IObjectManager14 ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;

    public static Core.Options.IOptionStorage OptionStorage => s_bag.Value.OptionStorageProvider.Value;

    public static Core.IEngine3 Engine => s_bag.Value.EngineProvider.Value;

    public static Core.LanguageModel.ILanguageModelManager LanguageModelMgr => s_bag.Value.LanguageModelMgrProvider.Value;
    /// <summary>
    /// Each call goes to the provider's Create, so callers should keep the returned object if they
    /// need the same instance again.
    /// </summary>
    public static IRedundancySettings CreateRedundancySettings () => s_bag.Value.RedundancySettingsProvider.Create();

    public static IRedundancySynchService CreateRedundancySynchService () => s_bag.Value.RedundancySynchServiceProvider.Create();


    /// <summary>
    /// CreateFirst selects one of possibly several registered implementations; the property is
    /// Optional, like the image provider list below.
    /// </summary>
    public static Core.Online.ICustomSelectDeviceServiceProvider TryCreateFirstCustomSelectDeviceServiceProvider ()
     => s_bag.Value.CustomSelectDeviceServiceProvidersProvider.CreateFirst();

    public static DeviceCommunicationEditor.ICustomImageProvider TryCreateFirstCustomImageProvider () =>
      s_bag.Value.CustomImageProvidersProvider.CreateFirst();

    /// <summary>
    /// Returns the shared provider's Value, the whole set of registered page factories, for callers
    /// to enumerate.
    /// </summary>
    public static System.Collections.Generic.IEnumerable<IRedundancyEditorPageFactory> RedundancyEditorPageFactories
     => s_bag.Value.RedundancyEditorPageFactoriesProvider.Value;

    public static System.Collections.Generic.IEnumerable<IRedundancySettingsTabFactory> RedundancySettingsTabFactories
    => s_bag.Value.RedundancySettingsTabFactoriesProvider.Value;


    /// <summary>
    /// Unlike the two properties above, this calls Create on a non-shared multiple-instances
    /// provider on each call.
    /// </summary>
    public static System.Collections.Generic.IEnumerable<ICustomRedundancyConnectionSettingsTagProvider> CreateCustomRedundancyConnectionSettingsTagProviders ()
    =>s_bag.Value.CustomRedundancyConnectionSettingsTagProvidersProvider.Create();

    public static OnlineUI.IOnlineUIServices4 OnlineUIMgr => s_bag.Value.OnlineUIMgrProvider.Value;

    public static OnlineCommands.ILoginService2 CreateLoginServiceWrapper () => s_bag.Value.LoginServiceWrapperProvider.Create();

    public static DeviceEditor.INetworkAdapterFactory CreateNetworkAdapterFactory () => s_bag.Value.NetworkAdapterFactoryProvider.Create();

    public static InputAssistant.IInputAssistantService CreateInputAssistantService () => s_bag.Value.InputAssistantServiceProvider.Create();

    /// <summary>
    /// The provider is typed for IX509UIService4, yet the result is returned as IX509UIService2, so
    /// callers only see the members of that interface.
    /// </summary>
    public static IX509UIService2 CreateX509UIService () => s_bag.Value.X509UIServiceProvider.Create();

    public static DeviceObject.IDeviceManager10 DeviceMgr => s_bag.Value.DeviceMgrProvider.Value;

    public static Core.LanguageModel.ILMServiceProvider LMServiceProvider => s_bag.Value.LMServiceProviderProvider.Value;

    public static Core.TargetSettings.ITargetSettingsProvider TargetSettingsProvider => s_bag.Value.TargetSettingsProviderProvider.Value;

    public static Core.TargetSettings.ITargetSettingsManager TargetSettingsMgr => s_bag.Value.TargetSettingsMgrProvider.Value;

    public static IDpiAdapter DpiAdapter => s_bag.Value.DpiAdapterProvider.Value;

    /// <summary>
    /// Backed by LoginScoutProvider; the property name and the provider name differ.
    /// </summary>
    public static OnlineCommands.IOnlineScout OnlineScout => s_bag.Value.LoginScoutProvider.Value;

    public static Core.Messages.IMessageStorage MessageStorage => s_bag.Value.MessageStorageProvider.Value;

  }


  /// <summary>
  /// Holds one provider per host service. The constructor fills the properties through the
  /// component model, which is why every setter is private.
  /// </summary>
  internal class DependencyBag : IDependencyInjectable {

    public DependencyBag () {
      // Passing GetType() rather than typeof(DependencyBag) makes the model read the injection
      // attributes of the runtime type.
      Core.ComponentModel.ComponentModel.Singleton.InjectDependencies (this, this.GetType ());
    }

    /// <summary>
    /// The body is empty, so nothing is checked or prepared once injection ends.
    /// </summary>
    public void InjectionComplete () { }

    /// <summary>
    /// This is the only property filled by the frame-form attribute, and it feeds
    /// APEnvironment.FrameForm.
    /// </summary>
    [InjectFrameForm]
    public IWinFormWrapperProxy FrameFormProxy { get; private set; }

    /// <summary>
    /// With Shared = true the property type is ISharedSingleInstanceProvider, which APEnvironment
    /// reads through Value.
    /// </summary>
    [InjectSingleInstance (Shared = true)]
    public ISharedSingleInstanceProvider<OnlineUI.IOnlineUIServices4> OnlineUIMgrProvider { get; private set; }

    [InjectSingleInstance (Shared = true)]
    public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

    [InjectSingleInstance (Shared = true)]
    public ISharedSingleInstanceProvider<IOnlineManager14> OnlineMgrProvider { get; private set; }

    /// <summary>
    /// This is the only Optional single-instance injection in the bag.
    /// </summary>
    [InjectSingleInstance (Optional = true)]
    public ISingleInstanceProvider<DeviceEditor.IDeviceCommunicationEditorFactory> CommunicationEditorFactoryProvider { get; private set; }

    [InjectSingleInstance ()]
    public ISingleInstanceProvider<DeviceCommunicationEditor.IDeviceAddressHandler2> DeviceAddressHandlerProvider { get; private set; }

    [InjectSingleInstance ()]
    public ISingleInstanceProvider<DeviceEditor.ISelectDeviceService2> SelectDeviceServiceProvider { get; private set; }

    [InjectSingleInstance (Shared = true)]
    public ISharedSingleInstanceProvider<IObjectManager14> ObjectMgrProvider { get; private set; }

    [InjectSingleInstance (Shared = true)]
    public ISharedSingleInstanceProvider<Core.Options.IOptionStorage> OptionStorageProvider { get; private set; }

    [InjectSingleInstance (Shared = true)]
    public ISharedSingleInstanceProvider<Core.IEngine3> EngineProvider { get; private set; }

    [InjectSingleInstance (Shared = true)]
    public ISharedSingleInstanceProvider<Core.LanguageModel.ILanguageModelManager> LanguageModelMgrProvider { get; private set; }


    [InjectSingleInstance ()]
    public ISingleInstanceProvider<IRedundancySettings> RedundancySettingsProvider { get; private set; }

    [InjectSingleInstance ()]
    public ISingleInstanceProvider<IRedundancySynchService> RedundancySynchServiceProvider { get; private set; }


    /// <summary>
    /// This is injected as the profile object itself rather than a provider, and ProfileName is
    /// read from it on each access.
    /// </summary>
    [InjectActiveProfile]
    public IProfileInformation ProfileInformation { get; private set; }

    /// <summary>
    /// Multiple-instances providers back the Create and CreateFirst calls on APEnvironment that
    /// return several or the first implementation.
    /// </summary>
    [InjectMultipleInstances (Optional = true)]
    public IMultipleInstancesProvider<Core.Online.ICustomSelectDeviceServiceProvider> CustomSelectDeviceServiceProvidersProvider {get; private set; }

    [InjectMultipleInstances (Optional = true)]
    public IMultipleInstancesProvider<DeviceCommunicationEditor.ICustomImageProvider> CustomImageProvidersProvider { get; private set; }

    [InjectMultipleInstances (Optional = true, Shared = true)]
    public ISharedMultipleInstancesProvider<IRedundancyEditorPageFactory> RedundancyEditorPageFactoriesProvider { get; private set; }

    [InjectMultipleInstances (Optional = true, Shared = true)]
    public ISharedMultipleInstancesProvider<IRedundancySettingsTabFactory> RedundancySettingsTabFactoriesProvider { get; private set; }

    [InjectMultipleInstances (Optional = true)]
    public IMultipleInstancesProvider<ICustomRedundancyConnectionSettingsTagProvider> CustomRedundancyConnectionSettingsTagProvidersProvider { get; private set; }

    [InjectSingleInstance ()]
    public ISingleInstanceProvider<OnlineCommands.ILoginService2> LoginServiceWrapperProvider { get; private set; }

    [InjectSingleInstance ()]
    public ISingleInstanceProvider<DeviceEditor.INetworkAdapterFactory> NetworkAdapterFactoryProvider { get; private set; }

    [InjectSingleInstance ()]
    public ISingleInstanceProvider<InputAssistant.IInputAssistantService> InputAssistantServiceProvider { get; private set; }

    /// <summary>
    /// This is the only provider bound to one implementation by the given identifier instead of by
    /// interface type alone.
    /// </summary>
    [InjectSpecificInstance ("{91923381-2975-4DCB-96A8-C03F33467CEF}")]
    public ISingleInstanceProvider<IX509UIService4> X509UIServiceProvider { get; private set; }

    [InjectSingleInstance (Shared = true)]
    public ISharedSingleInstanceProvider<DeviceObject.IDeviceManager10> DeviceMgrProvider { get; private set; }

    [InjectSingleInstance (Shared = true)]
    public ISharedSingleInstanceProvider<Core.LanguageModel.ILMServiceProvider> LMServiceProviderProvider { get; private set; }

    [InjectSingleInstance (Shared = true)]
    public ISharedSingleInstanceProvider<Core.TargetSettings.ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }

    [InjectSingleInstance (Shared = true)]
    public ISharedSingleInstanceProvider<Core.TargetSettings.ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

    [InjectSingleInstance (Shared = true)]
    public ISharedSingleInstanceProvider<IDpiAdapter> DpiAdapterProvider { get; private set; }

    [InjectSingleInstance (Shared = true)]
    public ISharedSingleInstanceProvider<OnlineCommands.IOnlineScout> LoginScoutProvider { get; private set; }

    /// <summary>
    /// Like the other shared providers, MessageStorage is read through Value on every access to
    /// APEnvironment.MessageStorage.
    /// </summary>
    [InjectSingleInstance (Shared = true)]
    public ISharedSingleInstanceProvider<Core.Messages.IMessageStorage> MessageStorageProvider { get; private set; }
  }
}
