// Written for this build: part of 116's own code that was not shipped (its access to the host services and to the alarm objects' factories).
using System.Windows.Forms;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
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
    static class APEnvironment
    {
        static readonly System.Lazy<DependencyBag> s_bag = new System.Lazy<DependencyBag>(() => new DependencyBag());

        public static IEngine Engine { get { return s_bag.Value.EngineProvider.Value; } }

        public static IObjectManager ObjectMgr { get { return s_bag.Value.ObjectMgrProvider.Value; } }

        public static IObjectManagerUtilities ObjectMgrUtilities { get { return s_bag.Value.ObjectMgrUtilitiesProvider.Value; } }

        public static ILanguageModelManager LanguageModelMgr { get { return s_bag.Value.LanguageModelMgrProvider.Value; } }

        public static IMessageStorage MessageStorage { get { return s_bag.Value.MessageStorageProvider.Value; } }

        public static IMessageServiceWithKeys MessageService { get { return s_bag.Value.MessageServiceProvider.Value; } }

        public static IOptionStorage OptionStorage { get { return s_bag.Value.OptionStorageProvider.Value; } }

        /// <summary>The main window (the owner of dialogs); null without one.</summary>
        public static Form FrameForm { get { return Engine.Frame == null ? null : Engine.Frame.Form; } }

        public static ITextListObjectChangeNotifier TextListObjectChangeNotifier { get { return s_bag.Value.TextListObjectChangeNotifierProvider.Value; } }

        public static IEditorPositionCalculator2 EditorPositionCalculator { get { return s_bag.Value.EditorPositionCalculatorProvider.Value; } }

        public static IAlarmStateGraphFactory AlarmStateGraphFactory { get { return s_bag.Value.AlarmStateGraphFactoryProvider.Value; } }

        public static IAlarmNotificationActionFactory AlarmNotificationActionFactory { get { return s_bag.Value.AlarmNotificationActionFactoryProvider.Value; } }

        /// <summary>A call notifiable, asked which component types it can assign.</summary>
        public static ICallNotifiable CallNotifiable { get { return s_bag.Value.CallNotifiableProvider.Value; } }

        public static IObservationTypeFactory CreateObservationTypeFactory() { return s_bag.Value.ObservationTypeFactoryProvider.Create(); }

        public static IAlarmNotifiableFactory CreateAlarmNotifiableFactory() { return s_bag.Value.AlarmNotifiableFactoryProvider.Create(); }

        public static IAlarm CreateAlarm() { return s_bag.Value.AlarmProvider.Create(); }

        public static ITextListObject CreateTextListObject() { return s_bag.Value.TextListObjectProvider.Create(); }

        public static IImagePoolSearcher CreateImagePoolSearcher() { return s_bag.Value.ImagePoolSearcherProvider.Create(); }

        public static ITreeTableViewRenderer CreateImagePoolItemTreeTableViewRenderer() { return s_bag.Value.ImagePoolItemRendererProvider.Create(); }

        public static ITreeTableViewEditor CreateImagePoolItemTreeTableViewEditor() { return s_bag.Value.ImagePoolItemEditorProvider.Create(); }

        public static IVariablesInputAssistantCategory CreateVariablesInputAssistantCategory() { return s_bag.Value.VariablesCategoryProvider.Create(); }

        public static IPOUsInputAssistantCategory CreatePOUsInputAssistantCategory() { return s_bag.Value.POUsCategoryProvider.Create(); }

        public static ISTImplementationKeywordsInputAssistantCategory CreateSTImplementationKeywordsInputAssistantCategory() { return s_bag.Value.STKeywordsCategoryProvider.Create(); }

        public static IConversionOperatorsInputAssistantCategory CreateConversionOperatorsInputAssistantCategory() { return s_bag.Value.ConversionOperatorsCategoryProvider.Create(); }

        /// <summary>The host's generic diff viewer (of the project compare); null where no loaded plug-in provides it.</summary>
        public static IDiffGenericViewer CreateGenericDiffView() { return s_bag.Value.GenericDiffViewProvider.Create(); }

        /// <summary>The host's table of taken-over differences; null where no loaded plug-in provides it.</summary>
        public static IDiffGenericModificationsTable CreateDiffModificationsTable() { return s_bag.Value.DiffModificationsTableProvider.Create(); }
    }
}
