// Written for this build: part of 116's own code that was not shipped (the host dependencies injected into it).
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.TextList;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors
{
    /// <exclude/>
    class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        public void InjectionComplete()
        {
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManagerUtilities> ObjectMgrUtilitiesProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITextListObjectChangeNotifier> TextListObjectChangeNotifierProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEditorPositionCalculator2> EditorPositionCalculatorProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IAlarmStateGraphFactory> AlarmStateGraphFactoryProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IAlarmNotificationActionFactory> AlarmNotificationActionFactoryProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICallNotifiable> CallNotifiableProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IObservationTypeFactory> ObservationTypeFactoryProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IAlarmNotifiableFactory> AlarmNotifiableFactoryProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IAlarm> AlarmProvider { get; private set; }

        /// <summary>The text list plug-in's text list object (the global text list derives from it, so it is asked for by its guid).</summary>
        [InjectSpecificInstance("{2C3A8E51-7B94-4D06-A1F8-5E9C0B37D6A2}")]
        public ISingleInstanceProvider<ITextListObject> TextListObjectProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IImagePoolSearcher> ImagePoolSearcherProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IImagePoolItemTreeTableViewRenderer> ImagePoolItemRendererProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IImagePoolItemTreeTableViewEditor> ImagePoolItemEditorProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IVariablesInputAssistantCategory> VariablesCategoryProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IPOUsInputAssistantCategory> POUsCategoryProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<ISTImplementationKeywordsInputAssistantCategory> STKeywordsCategoryProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IConversionOperatorsInputAssistantCategory> ConversionOperatorsCategoryProvider { get; private set; }

        [InjectSingleInstance(Optional = true)]
        public ISingleInstanceProvider<IDiffGenericViewer> GenericDiffViewProvider { get; private set; }

        [InjectSingleInstance(Optional = true)]
        public ISingleInstanceProvider<IDiffGenericModificationsTable> DiffModificationsTableProvider { get; private set; }
    }
}
