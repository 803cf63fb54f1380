/*
 * Gives the alarm generator static access to platform components: every member reads the one
 * DependencyBag held in s_bag and forwards to one of its providers. Methods named Create… call
 * Create() on an ISingleInstanceProvider, while the seven properties return Value of an
 * ISharedSingleInstanceProvider. The bag, and the dependency injection its constructor runs, is
 * built on the first use of any member, so no setup call is needed before use.
 */
using System;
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
  /// <summary>
  /// Holds no state besides s_bag; adding a component means adding a provider property to
  /// DependencyBag and a forwarding member here.
  /// </summary>
  internal static class APEnvironment
  {
    /// <summary>
    /// Lazy&lt;T&gt; with its default thread-safety mode builds the bag once even when several
    /// threads make a first call together; if the DependencyBag constructor throws, the same
    /// exception is rethrown on every later access instead of retrying.
    /// </summary>
    private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

    public static GMvo.IGVLObject CreateGVLObject()
    {
      // Each call goes to the provider's Create method; unlike the properties below, nothing in
      // this class keeps the returned object.
      return s_bag.Value.GVLObjectProvider.Create();
    }

    /// <summary>
    /// AlarmGroupObjectFactoryProvider and AlarmConfigurationObjectFactoryProvider have the same
    /// type; which factory each returns is fixed by the Guid in its InjectSpecificInstance
    /// attribute in DependencyBag, so exchanging the two provider names would swap the factories.
    /// </summary>
    public static IObjectFactory CreateAlarmGroupObjectFactory()
    {
      return s_bag.Value.AlarmGroupObjectFactoryProvider.Create();
    }

    public static IAlarm CreateAlarm()
    {
      return s_bag.Value.AlarmProvider.Create();
    }

    public static ILowerLimitObservation CreateLowerLimitObservation()
    {
      return s_bag.Value.LowerLimitObservationProvider.Create();
    }

    public static IObjectFactory CreateAlarmConfigurationObjectFactory()
    {
      return s_bag.Value.AlarmConfigurationObjectFactoryProvider.Create();
    }

    public static IAlarmNotificationActionFactory CreateAlarmNotificationActionFactory()
    {
      return s_bag.Value.AlarmNotificationActionFactoryProvider.Create();
    }

    public static IDigitalObservation CreateDigitalObservation()
    {
      return s_bag.Value.DigitalObservationProvider.Create();
    }

    public static IChangeObservation CreateChangeObservation()
    {
      return s_bag.Value.ChangeObservationProvider.Create();
    }

    public static ICallNotifiable CreateCallNotifiable()
    {
      return s_bag.Value.CallNotifiableProvider.Create();
    }

    public static IOutOfAreaObservation CreateOutOfAreaObservation()
    {
      return s_bag.Value.OutOfAreaObservationProvider.Create();
    }

    public static IForbiddenAreaObservation CreateForbiddenAreaObservation()
    {
      return s_bag.Value.ForbiddenAreaObservationProvider.Create();
    }

    public static IUpperLimitObservation CreateUpperLimitObservation()
    {
      return s_bag.Value.UpperLimitObservationProvider.Create();
    }

    public static IEventObservation CreateEventObservation()
    {
      return s_bag.Value.EventObservationProvider.Create();
    }

    /// <summary>
    /// Reads Value of a shared provider, the pattern all seven properties in this class follow;
    /// EmbeddedAlarmVisuFromDeclProvider uses ObjectMgr to list a project's objects and to read
    /// their stubs.
    /// </summary>
    public static IObjectManager13 ObjectMgr
    {
      get
      {
        return s_bag.Value.ObjectMgrProvider.Value;
      }
    }

    public static IArchiveWriter CreateNewBinaryArchiveWriter()
    {
      return s_bag.Value.NewBinaryArchiveWriterProvider.Create();
    }

    public static IArchiveReader CreateNewBinaryArchiveReader()
    {
      return s_bag.Value.NewBinaryArchiveReaderProvider.Create();
    }

    public static ILibManObject3 CreateLibManObject()
    {
      return s_bag.Value.LibManObjectProvider.Create();
    }

    public static IPOUObject CreatePOUObject()
    {
      return s_bag.Value.POUObjectProvider.Create();
    }

    public static IFolderObject CreateFolderObject()
    {
      return s_bag.Value.FolderObjectProvider.Create();
    }

    public static ILanguageModelUtilities LanguageModelUtilities
    {
      get
      {
        return s_bag.Value.LanguageModelUtilitiesProvider.Value;
      }
    }

    public static ISTImplementationObject CreateSTImplementationObject()
    {
      return s_bag.Value.STImplementationObjectProvider.Create();
    }

    public static IVisualObjectSearchAlgorithms2 CreateVisualizationAlgorithmHelper()
    {
      return s_bag.Value.VisualizationAlgorithmHelperProvider.Create();
    }

    public static IAvailableHotkeysProvider CreateUnifiingHotkeysProvider()
    {
      return s_bag.Value.UnifiingHotkeysProviderProvider.Create();
    }

    public static IVisualElem15 CreateGenericVisualElem()
    {
      return s_bag.Value.GenericVisualElemProvider.Create();
    }

    public static IEngine Engine
    {
      get
      {
        return s_bag.Value.EngineProvider.Value;
      }
    }

    public static IObjectProperty CreateAutoGenProperty()
    {
      return s_bag.Value.AutoGenPropertyProvider.Create();
    }

    public static ILanguageModelManager LanguageModelMgr
    {
      get
      {
        return s_bag.Value.LanguageModelMgrProvider.Value;
      }
    }

    public static ILibraryLoader13 LibraryLoader
    {
      get
      {
        return s_bag.Value.LibraryLoaderProvider.Value;
      }
    }

    /// <summary>
    /// This and the next method both yield an IInputAssistantCategory and are told apart only by
    /// the Guids on their providers in DependencyBag.
    /// </summary>
    public static IInputAssistantCategory CreateAvailableVisualizationsInProjectInputAssistantCategory()
    {
      return s_bag.Value.AvailableVisualizationsInProjectInputAssistantCategoryProvider.Create();
    }

    public static IInputAssistantCategory CreateAvailableVisualizationsInLibrariesInputAssistantCategory()
    {
      return s_bag.Value.AvailableVisualizationsInLibrariesInputAssistantCategoryProvider.Create();
    }

    public static IVisualInterfaceService3 CreateVisualInterfaceService()
    {
      return s_bag.Value.VisualInterfaceServiceProvider.Create();
    }

    public static ICompilerVersionManager6 CompilerVersionMgr
    {
      get
      {
        return s_bag.Value.CompilerVersionMgrProvider.Value;
      }
    }

    public static IManagedLibraryManager ManagedLibraryMgr
    {
      get
      {
        return s_bag.Value.ManagedLibraryMgrProvider.Value;
      }
    }

    public static IFlatVisualElementList CreateFlatVisualElementWrapper()
    {
      return s_bag.Value.FlatVisualElementWrapperProvider.Create();
    }
  }
}
