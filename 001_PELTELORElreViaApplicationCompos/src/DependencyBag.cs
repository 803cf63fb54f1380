/*
 * Holds one provider property for each component the alarm generator reaches through
 * APEnvironment. The constructor passes this object and its runtime type to
 * ComponentModel.Singleton.InjectDependencies, and the attribute on each property states how it is
 * to be supplied: by type alone, by the Guid given in InjectSpecificInstance, or, with Shared =
 * true, as an ISharedSingleInstanceProvider that APEnvironment reads through Value rather than
 * Create. No code in the class assigns the properties, whose setters are private.
 */
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using GMvo = PELTELOR.ElreVia.GVLObject;

namespace PELTELOR.ElreVia.ApplicationComposerAlarmGenerator
{
  internal class DependencyBag : IDependencyInjectable
  {
    /// <summary>
    /// Injection runs inside the constructor, so the properties are expected to be set by the time
    /// APEnvironment's Lazy hands out the bag; through that static Lazy field the bag is built at
    /// most once per application domain.
    /// </summary>
    public DependencyBag()
    {
      PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
    }

    #region IDependencyInjectable Members

    /// <summary>
    /// Empty: the bag does no checking or setup after injection, so if a provider property is still
    /// null, the first APEnvironment member that uses it throws NullReferenceException.
    /// </summary>
    public void InjectionComplete()
    {
    }

    #endregion

    /// <summary>
    /// Most properties carry only InjectSingleInstance, naming no Guid, so their provider type is
    /// the only thing that distinguishes them.
    /// </summary>
    [InjectSingleInstance]
    public ISingleInstanceProvider<GMvo.IGVLObject> GVLObjectProvider { get; private set; }
    /// <summary>
    /// This property and AlarmConfigurationObjectFactoryProvider share the type
    /// ISingleInstanceProvider&lt;IObjectFactory&gt;, so the type cannot tell them apart; the Guid
    /// string in each InjectSpecificInstance attribute does, and it must stay matched to the
    /// APEnvironment method that reads the property.
    /// </summary>
    [InjectSpecificInstance("{3D8A1C5E-72B9-4F06-A4D3-9E1B60C7F285}")]
    public ISingleInstanceProvider<IObjectFactory> AlarmGroupObjectFactoryProvider { get; private set; }
    [InjectSingleInstance]
    public ISingleInstanceProvider<IAlarm> AlarmProvider { get; private set; }
    [InjectSingleInstance]
    public ISingleInstanceProvider<ILowerLimitObservation> LowerLimitObservationProvider { get; private set; }
    [InjectSpecificInstance("{B93F6E20-5D84-4A17-8C3B-E2A05D71F9C6}")]
    public ISingleInstanceProvider<IObjectFactory> AlarmConfigurationObjectFactoryProvider { get; private set; }
    [InjectSingleInstance]
    public ISingleInstanceProvider<IAlarmNotificationActionFactory> AlarmNotificationActionFactoryProvider { get; private set; }
    [InjectSingleInstance]
    public ISingleInstanceProvider<IDigitalObservation> DigitalObservationProvider { get; private set; }
    [InjectSingleInstance]
    public ISingleInstanceProvider<IChangeObservation> ChangeObservationProvider { get; private set; }
    [InjectSingleInstance]
    public ISingleInstanceProvider<ICallNotifiable> CallNotifiableProvider { get; private set; }
    [InjectSingleInstance]
    public ISingleInstanceProvider<IOutOfAreaObservation> OutOfAreaObservationProvider { get; private set; }
    [InjectSingleInstance]
    public ISingleInstanceProvider<IForbiddenAreaObservation> ForbiddenAreaObservationProvider { get; private set; }
    [InjectSingleInstance]
    public ISingleInstanceProvider<IUpperLimitObservation> UpperLimitObservationProvider { get; private set; }
    [InjectSingleInstance]
    public ISingleInstanceProvider<IEventObservation> EventObservationProvider { get; private set; }
    /// <summary>
    /// Shared = true goes with the ISharedSingleInstanceProvider type on all seven properties that
    /// set it; APEnvironment reads those through Value as properties, while every other provider is
    /// used through Create.
    /// </summary>
    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<IObjectManager13> ObjectMgrProvider { get; private set; }
    [InjectSingleInstance]
    public ISingleInstanceProvider<IArchiveWriter> NewBinaryArchiveWriterProvider { get; private set; }
    [InjectSingleInstance]
    public ISingleInstanceProvider<IArchiveReader> NewBinaryArchiveReaderProvider { get; private set; }
    [InjectSingleInstance]
    public ISingleInstanceProvider<ILibManObject3> LibManObjectProvider { get; private set; }
    [InjectSingleInstance]
    public ISingleInstanceProvider<IPOUObject> POUObjectProvider { get; private set; }
    [InjectSingleInstance]
    public ISingleInstanceProvider<IFolderObject> FolderObjectProvider { get; private set; }

    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<ILanguageModelUtilities> LanguageModelUtilitiesProvider { get; private set; }

    [InjectSingleInstance]
    public ISingleInstanceProvider<ISTImplementationObject> STImplementationObjectProvider { get; private set; }

    [InjectSingleInstance]
    public ISingleInstanceProvider<IVisualObjectSearchAlgorithms2> VisualizationAlgorithmHelperProvider { get; private set; }
    [InjectSingleInstance]
    public ISingleInstanceProvider<IAvailableHotkeysProvider> UnifiingHotkeysProviderProvider { get; private set; }

    [InjectSingleInstance]
    public ISingleInstanceProvider<IVisualElem15> GenericVisualElemProvider { get; private set; }

    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

    /// <summary>
    /// Selected by Guid even though no other property here has the IObjectProperty type.
    /// </summary>
    [InjectSpecificInstance("{C2EA72E3-365C-4CFD-B148-513264C28446}")]
    public ISingleInstanceProvider<IObjectProperty> AutoGenPropertyProvider { get; private set; }

    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelMgrProvider { get; private set; }

    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<ILibraryLoader13> LibraryLoaderProvider { get; private set; }

    /// <summary>
    /// This provider and the next are both IInputAssistantCategory providers, again told apart only
    /// by their Guid strings; APEnvironment exposes them as the project and library variants.
    /// </summary>
    [InjectSpecificInstance("{C8B35E71-2D9A-4F46-B0E3-5A7D19F2C684}")]
    public ISingleInstanceProvider<IInputAssistantCategory> AvailableVisualizationsInProjectInputAssistantCategoryProvider { get; private set; }

    [InjectSpecificInstance("{1F6A9D24-8B35-4C71-9E02-D3B4C58A7E16}")]
    public ISingleInstanceProvider<IInputAssistantCategory> AvailableVisualizationsInLibrariesInputAssistantCategoryProvider { get; private set; }


    [InjectSingleInstance]
    public ISingleInstanceProvider<IVisualInterfaceService3> VisualInterfaceServiceProvider { get; private set; }

    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

    [InjectSingleInstance(Shared = true)]
    public ISharedSingleInstanceProvider<IManagedLibraryManager> ManagedLibraryMgrProvider { get; private set; }

    [InjectSingleInstance]
    public ISingleInstanceProvider<IFlatVisualElementList> FlatVisualElementWrapperProvider { get; private set; }

  }
}
