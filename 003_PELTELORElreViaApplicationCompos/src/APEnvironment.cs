/*
 * Gives the extension one static entry point to system services and object factories. Every member
 * of APEnvironment forwards to a property of one DependencyBag, which System.Lazy builds on first
 * use; the bag's constructor hands itself to the component model, which fills each attributed
 * provider property. Members backed by a shared provider are properties that read Value, and the
 * others are Create methods that call the provider's Create. Because the start is lazy, the
 * injection work and any exception it raises happen at the first touch of any member, not at load.
 */
namespace PELTELOR.ElreVia.ApplicationComposerDeviceDiagnosis
{
  using System.Collections.Generic;

  using PELTELOR.ElreVia.Core;
  using PELTELOR.ElreVia.Composer;
	using PELTELOR.ElreVia.Utilities;
	using PELTELOR.ElreVia.Core.ComponentModel;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Forms;
	using PELTELOR.ElreVia.Core.Objects;
  using PELTELOR.ElreVia.InputAssistant;


  //     ! NEVER CHANGE THIS !  

  /// <summary>
  /// This is the globally available handle to access
  /// ElreVia system services. It is a wrapper to the instance
  /// objects of the corresponding extension interfaces of
  /// system extensions.
  /// !!! NEVER REUSE THIS CLASS FOR ANY OTHER PURPOSE !!!
  /// </summary>
  static class APEnvironment
  {
    /// <summary>
    /// Reads through s_bag.Value, so the first call to this or any other member builds the bag.
    /// Lazy&lt;T&gt; created with a factory runs that factory once in its default thread-safe mode,
    /// and if the factory throws, later accesses rethrow the same cached exception.
    /// </summary>
    public static PELTELOR.ElreVia.Core.IMessageServiceWithKeys MessageService
    { get { return s_bag.Value.MessageServiceProvider.Value; } }

    /// <summary>
    /// This method and the next return the same interface type. The differing GUIDs on their
    /// providers in DependencyBag decide which implementation each one gets, so swapping those
    /// attributes swaps the categories.
    /// </summary>
    public static PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory CreateAvailableVisualizationsInProjectInputAssistantCategory()
    { return s_bag.Value.AvailableVisualizationsInProjectInputAssistantCategoryProvider.Create(); }

    public static PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory CreateAvailableVisualizationsInLibrariesInputAssistantCategory()
    { return s_bag.Value.AvailableVisualizationsInLibrariesInputAssistantCategoryProvider.Create(); }

    public static PELTELOR.ElreVia.GVLObject.IGVLObject CreateGVLObject()
    { return s_bag.Value.GVLObjectProvider.Create(); }

    /// <summary>
    /// The provider type declared in DependencyBag decides which form a member takes: a shared
    /// provider is read through Value, as here, and a single-instance provider is called through
    /// Create.
    /// </summary>
    public static PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsManager TargetSettingsMgr
    { get { return s_bag.Value.TargetSettingsMgrProvider.Value; } }

    public static PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsProvider TargetSettingsProvider
    { get { return s_bag.Value.TargetSettingsProviderProvider.Value; } }

    /// <summary>
    /// VisuExtender uses this manager to check that a stored visualization still exists before it
    /// resolves it.
    /// </summary>
    public static PELTELOR.ElreVia.Core.Objects.IObjectManager13 ObjectMgr
    { get { return s_bag.Value.ObjectMgrProvider.Value; } }

    /// <summary>
    /// Writer and reader come from separate providers, so each call returns whatever its own
    /// provider's Create yields; nothing here pairs a writer with a reader.
    /// </summary>
    public static PELTELOR.ElreVia.Core.Objects.IArchiveWriter CreateNewBinaryArchiveWriter()
    { return s_bag.Value.NewBinaryArchiveWriterProvider.Create(); }

    public static PELTELOR.ElreVia.Core.Objects.IArchiveReader CreateNewBinaryArchiveReader()
    { return s_bag.Value.NewBinaryArchiveReaderProvider.Create(); }

    public static PELTELOR.ElreVia.POUObject.IPOUObject CreatePOUObject()
    { return s_bag.Value.POUObjectProvider.Create(); }

    public static PELTELOR.ElreVia.Core.Objects.IFolderObject CreateFolderObject()
    { return s_bag.Value.FolderObjectProvider.Create(); }

    public static PELTELOR.ElreVia.LanguageModelUtilities.ILanguageModelUtilities LanguageModelUtilities
    { get { return s_bag.Value.LanguageModelUtilitiesProvider.Value; } }

    public static PELTELOR.ElreVia.STObject.ISTImplementationObject CreateSTImplementationObject()
    { return s_bag.Value.STImplementationObjectProvider.Create(); }

    public static PELTELOR.ElreVia.VisualObject.IVisualInterfaceService3 CreateVisualInterfaceService()
    { return s_bag.Value.VisualInterfaceServiceProvider.Create(); }

    public static PELTELOR.ElreVia.VisualObject.IVisualObjectSearchAlgorithms2 CreateVisualizationAlgorithmHelper()
    { return s_bag.Value.VisualizationAlgorithmHelperProvider.Create(); }

    public static PELTELOR.ElreVia.VisualElem.IVisualElemCreatorFactory CreateVisualElemCreatorFactory()
    { return s_bag.Value.VisualElemCreatorFactoryProvider.Create(); }

    public static PELTELOR.ElreVia.TextList.ITextListRow CreateTextListRow()
    { return s_bag.Value.TextListRowProvider.Create(); }

    public static PELTELOR.ElreVia.TextList.ITextListObject2 CreateTextListObject()
    { return s_bag.Value.TextListObjectProvider.Create(); }

    public static PELTELOR.ElreVia.Core.IEngine Engine
    { get { return s_bag.Value.EngineProvider.Value; } }

    public static PELTELOR.ElreVia.Composer.ICompileInfo3 CreateCompileInfoBuffered()
    { return s_bag.Value.CompileInfoBufferedProvider.Create(); }

    public static PELTELOR.ElreVia.Core.Objects.IObjectProperty CreateAutoGenProperty()
    { return s_bag.Value.AutoGenPropertyProvider.Create(); }

    public static PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager17 LanguageModelMgr
    { get { return s_bag.Value.LanguageModelMgrProvider.Value; } }

    /// <summary>
    /// Backed by the bag's only multiple-instances provider, so the result is a sequence rather
    /// than one object. That provider is also the only one marked Optional, so callers should
    /// enumerate the sequence rather than assume a count.
    /// </summary>
    public static IEnumerable<PELTELOR.ElreVia.DeviceObject.IFbInstanceFactory> CreateFbInstanceFactories()
    { return s_bag.Value.FbInstanceFactoriesProvider.Create(); }

    // main bag of global objects that are passed as references to other extensions
    static System.Lazy<DependencyBag> s_bag = new System.Lazy<DependencyBag>(() => new DependencyBag());
  }

  /// <summary>
  /// Holds the provider properties that the component model fills. APEnvironment creates one of
  /// these through its Lazy field and reaches every service through it.
  /// </summary>
  class DependencyBag : PELTELOR.ElreVia.Core.ComponentModel.IDependencyInjectable
  {
    public DependencyBag()
    {
      // Passes this object and its runtime type so the injector can find and set the attributed
      // properties below; their private setters mean nothing else in this code assigns them. If
      // this call throws, constructing the bag fails and APEnvironment's Lazy rethrows that
      // failure.
      PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
    }

    #region IDependencyInjectable Members

    /// <summary>
    /// Left empty, so the bag does no further setup once injection finishes, and the properties are
    /// used exactly as the injector set them.
    /// </summary>
    public void InjectionComplete()
    { }

    /// <summary>
    /// InjectSpecificInstance with a GUID selects one particular implementation. The next property
    /// has the same type, so these two GUIDs are what tell them apart.
    /// </summary>
    [PELTELOR.ElreVia.Core.ComponentModel.InjectSpecificInstance("{C8B35E71-2D9A-4F46-B0E3-5A7D19F2C684}")]
    public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory> AvailableVisualizationsInProjectInputAssistantCategoryProvider { get; private set; }

    [PELTELOR.ElreVia.Core.ComponentModel.InjectSpecificInstance("{1F6A9D24-8B35-4C71-9E02-D3B4C58A7E16}")]
    public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory> AvailableVisualizationsInLibrariesInputAssistantCategoryProvider { get; private set; }

    /// <summary>
    /// InjectSingleInstance without Shared goes with an ISingleInstanceProvider, which
    /// APEnvironment calls through Create. With Shared = true the property type is
    /// ISharedSingleInstanceProvider, and APEnvironment reads its Value.
    /// </summary>
    [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance()]
    public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.GVLObject.IGVLObject> GVLObjectProvider { get; private set; }

    [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
    public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

    [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
    public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }

    [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
    public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IObjectManager13> ObjectMgrProvider { get; private set; }

    [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance()]
    public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IArchiveWriter> NewBinaryArchiveWriterProvider { get; private set; }

    [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance()]
    public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IArchiveReader> NewBinaryArchiveReaderProvider { get; private set; }

    [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance()]
    public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.POUObject.IPOUObject> POUObjectProvider { get; private set; }

    [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance()]
    public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IFolderObject> FolderObjectProvider { get; private set; }

    [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
    public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.LanguageModelUtilities.ILanguageModelUtilities> LanguageModelUtilitiesProvider { get; private set; }

    [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance()]
    public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.STObject.ISTImplementationObject> STImplementationObjectProvider { get; private set; }

    [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance()]
    public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.VisualObject.IVisualInterfaceService3> VisualInterfaceServiceProvider { get; private set; }

    [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance()]
    public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.VisualObject.IVisualObjectSearchAlgorithms2> VisualizationAlgorithmHelperProvider { get; private set; }

    [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance()]
    public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.VisualElem.IVisualElemCreatorFactory> VisualElemCreatorFactoryProvider { get; private set; }

    [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance()]
    public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.TextList.ITextListRow> TextListRowProvider { get; private set; }

    [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance()]
    public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.TextList.ITextListObject2> TextListObjectProvider { get; private set; }

    [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
    public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.IEngine> EngineProvider { get; private set; }

    [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance()]
    public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.Composer.ICompileInfo3> CompileInfoBufferedProvider { get; private set; }

    /// <summary>
    /// Also chosen by GUID; it is the only such property besides the two input-assistant category
    /// providers.
    /// </summary>
    [PELTELOR.ElreVia.Core.ComponentModel.InjectSpecificInstance("{C2EA72E3-365C-4CFD-B148-513264C28446}")]
    public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IObjectProperty> AutoGenPropertyProvider { get; private set; }

    [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
    public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager17> LanguageModelMgrProvider { get; private set; }

    /// <summary>
    /// Shared like the other manager and engine providers, and read through Value by
    /// APEnvironment.MessageService.
    /// </summary>
    [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
    public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

    /// <summary>
    /// APEnvironment.CreateFbInstanceFactories passes on the sequence from this provider's Create
    /// unchanged.
    /// </summary>
    [PELTELOR.ElreVia.Core.ComponentModel.InjectMultipleInstances(Optional = true)]
    public PELTELOR.ElreVia.Core.ComponentModel.IMultipleInstancesProvider<PELTELOR.ElreVia.DeviceObject.IFbInstanceFactory> FbInstanceFactoriesProvider { get; private set; }
    #endregion
  }
}
