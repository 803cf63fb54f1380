/*
 * Gives the trend generator code one static access point to services and objects supplied by the
 * component model. DependencyBag declares one provider property per service, each marked with an
 * injection attribute, and its constructor asks ComponentModel.Singleton to fill them.
 * APEnvironment holds a single DependencyBag in a Lazy, so injection runs once, on the first use
 * of any of its members. Every accessor after that reads from the same bag. Providers declared
 * Shared are read through Value and exposed as properties; the rest are exposed as Create methods
 * that call the provider's Create on each invocation.
 */
using System;

using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.TrendRecordingObjects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.RuntimeStorage;

namespace PELTELOR.ElreVia.ApplicationComposerTrendGenerator
{
  /// <summary>
  /// Holder whose provider properties are set only during its construction by InjectDependencies;
  /// the private setters keep other code in this document from reassigning them.
  /// </summary>
  internal class DependencyBag : IDependencyInjectable
  {
    /// <summary>
    /// Has an empty body, so a call here sets nothing up; the bag is ready once InjectDependencies
    /// has filled its properties in the constructor.
    /// </summary>
    public void InjectionComplete()
    {
    }

    /// <summary>
    /// Shared providers are typed ISharedSingleInstanceProvider and APEnvironment reads them
    /// through Value, not Create; ObjectMgrProvider, EngineProvider and LanguageModelMgrProvider
    /// follow the same pattern.
    /// </summary>
    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<ILanguageModelUtilities> LanguageModelUtilitiesProvider { get; private set; }

    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<IObjectManager13> ObjectMgrProvider { get; private set; }

    [InjectSingleInstance]
    public ISingleInstanceProvider<ITrendRecordingManagerObject> TrendRecordingMgrObjectProvider { get; private set; }

    /// <summary>
    /// Chosen by the identifier string rather than by the interface type alone; NoLimitProvider
    /// below is selected the same way.
    /// </summary>
    [InjectSpecificInstance("{C2EA72E3-365C-4CFD-B148-513264C28446}")]
    public ISingleInstanceProvider<IObjectProperty> AutoGenPropertyProvider { get; private set; }

    [InjectSingleInstance]
    public ISingleInstanceProvider<ITrendRecordingObject2> TrendRecordingObjectProvider { get; private set; }

    /// <summary>
    /// The only provider marked Optional, so it may be left null; TryCreateTraceMgrPacket is the
    /// one accessor that tests for that.
    /// </summary>
    [InjectSingleInstance(Optional = true)]
    public ISingleInstanceProvider<ITraceMgrPacket3> TraceMgrPacketProvider { get; private set; }

    [InjectSingleInstance]
    public ISingleInstanceProvider<ITraceMgrVariable5> TraceMgrVariableProvider { get; private set; }

    [InjectSingleInstance]
    public ISingleInstanceProvider<ICountRecordsLimit> CountRecordsLimitProvider { get; private set; }

    [InjectSingleInstance]
    public ISingleInstanceProvider<IStorageSizeLimit> StorageSizeLimitProvider { get; private set; }

    [InjectSingleInstance]
    public ISingleInstanceProvider<IVisualObject> VisualObjectProvider { get; private set; }

    [InjectSingleInstance]
    public ISingleInstanceProvider<IAvailableHotkeysProvider> UnifiingHotkeysProviderProvider { get; private set; }

    [InjectSingleInstance]
    public ISingleInstanceProvider<IVisualElem15> GenericVisualElemProvider { get; private set; }

    [InjectSingleInstance]
    public ISingleInstanceProvider<IVisualElemCreatorFactory> VisualElemCreatorFactoryProvider { get; private set; }

    [InjectSingleInstance]
    public ISingleInstanceProvider<IVisualObjectSearchAlgorithms2> VisualizationAlgorithmHelperProvider { get; private set; }

    [InjectSingleInstance]
    public ISingleInstanceProvider<IArchiveWriter> NewBinaryArchiveWriterProvider { get; private set; }

    [InjectSingleInstance]
    public ISingleInstanceProvider<IArchiveReader> NewBinaryArchiveReaderProvider { get; private set; }

    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.IEngine8> EngineProvider { get; private set; }

    [InjectSingleInstance]
    public ISingleInstanceProvider<IFolderObject> FolderObjectProvider { get; private set; }

    [InjectSingleInstance]
    public ISingleInstanceProvider<INamedStyleColor2> NamedStyleColorProvider { get; private set; }

    [InjectSpecificInstance("{1E6F4B83-9C25-4A70-B3D8-5F0A27C9E614}")]
    public ISingleInstanceProvider<IFileLimit> NoLimitProvider { get; private set; }

    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager9> LanguageModelMgrProvider { get; private set; }

    [InjectSingleInstance]
    public ISingleInstanceProvider<IFlatVisualElementList> FlatVisualElementWrapperProvider { get; private set; }

    public DependencyBag()
    {
      // Passes both the instance and its runtime type, so injection works against the attributed
      // properties declared on this class.
      ComponentModel.Singleton.InjectDependencies(this, GetType());       
    }
  }


  /// <summary>
  /// Each member reaches its service through s_bag.Value, so whichever member is touched first
  /// triggers construction of the bag and the injection pass.
  /// </summary>
  internal static class APEnvironment
  {
    public static ILanguageModelUtilities LanguageModelUtilities
    {
      get { return s_bag.Value.LanguageModelUtilitiesProvider.Value; }
    }

    public static IObjectManager13 ObjectMgr
    {
      get { return s_bag.Value.ObjectMgrProvider.Value; }
    }

    public static ITrendRecordingManagerObject CreateTrendRecordingMgrObject()
    {
      // Goes through the provider's Create on each call instead of keeping a result here, unlike
      // the Value-based properties above.
      return s_bag.Value.TrendRecordingMgrObjectProvider.Create();
    }

    public static IObjectProperty CreateAutoGenProperty()
    {
      return s_bag.Value.AutoGenPropertyProvider.Create();
    }

    public static ITrendRecordingObject2 CreateTrendRecordingObject()
    {
      return s_bag.Value.TrendRecordingObjectProvider.Create();
    }

    public static ITraceMgrPacket3 TryCreateTraceMgrPacket()
    {
      // Read into a local so the null test and the Create call use the same provider reference.
      ISingleInstanceProvider<ITraceMgrPacket3> provider = s_bag.Value.TraceMgrPacketProvider;
      // Example: if no ITraceMgrPacket3 was injected, provider is null and the method returns null
      // instead of throwing, so callers must test the result.
      return provider != null ? provider.Create() : null;
    }

    public static ITraceMgrVariable5 CreateTraceMgrVariable()
    {
      return s_bag.Value.TraceMgrVariableProvider.Create();
    }

    public static ICountRecordsLimit CreateCountRecordsLimit()
    {
      return s_bag.Value.CountRecordsLimitProvider.Create();
    }

    public static IStorageSizeLimit CreateStorageSizeLimit()
    {
      return s_bag.Value.StorageSizeLimitProvider.Create();
    }

    public static IVisualObject CreateVisualObject()
    {
      return s_bag.Value.VisualObjectProvider.Create();
    }

    public static IAvailableHotkeysProvider CreateUnifiingHotkeysProvider()
    {
      return s_bag.Value.UnifiingHotkeysProviderProvider.Create();
    }

    public static IVisualElem15 CreateGenericVisualElem()
    {
      return s_bag.Value.GenericVisualElemProvider.Create();
    }

    public static IVisualElemCreatorFactory CreateVisualElemCreatorFactory()
    {
      return s_bag.Value.VisualElemCreatorFactoryProvider.Create();
    }

    public static IVisualObjectSearchAlgorithms2 CreateVisualizationAlgorithmHelper()
    {
      return s_bag.Value.VisualizationAlgorithmHelperProvider.Create();
    }

    public static IArchiveWriter CreateNewBinaryArchiveWriter()
    {
      return s_bag.Value.NewBinaryArchiveWriterProvider.Create();
    }

    public static IArchiveReader CreateNewBinaryArchiveReader()
    {
      return s_bag.Value.NewBinaryArchiveReaderProvider.Create();
    }

    /// <summary>
    /// Read through Value like the other shared providers, so each access goes back to the provider
    /// instead of a field on this class.
    /// </summary>
    public static PELTELOR.ElreVia.Core.IEngine8 Engine
    {
      get { return s_bag.Value.EngineProvider.Value; }
    }

    public static IFolderObject CreateFolderObject()
    {
      return s_bag.Value.FolderObjectProvider.Create();
    }

    public static INamedStyleColor2 CreateNamedStyleColor()
    {
      return s_bag.Value.NamedStyleColorProvider.Create();
    }

    public static IFileLimit CreateNoLimit()
    {
      return s_bag.Value.NoLimitProvider.Create();
    }

    public static PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager9 LanguageModelMgr
    {
      get { return s_bag.Value.LanguageModelMgrProvider.Value; }
    }

    public static IFlatVisualElementList CreateFlatVisualElementWrapper()
    {
      return s_bag.Value.FlatVisualElementWrapperProvider.Create();
    }

    /// <summary>
    /// Lazy built from a factory defaults to thread-safe ExecutionAndPublication mode, so
    /// concurrent first calls construct only one DependencyBag; if that constructor throws, the
    /// exception is cached and rethrown on every later access.
    /// </summary>
    private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
  }
}
