/*
 * Gives the editor static access to the host application's services and to factories for test
 * table elements, input assistant categories, single-line text editors, archives, undo managers
 * and resolvers. Every member reads through s_bag, a Lazy DependencyBag, so the bag is built and
 * its dependencies are injected on the first member access, not when the class loads. The
 * DependencyBag constructor hands itself to the component model's InjectDependencies, which fills
 * the attributed provider properties. APEnvironment then either reads a shared provider's Value or
 * calls Create on a factory provider. With the default Lazy mode, an exception thrown while the
 * bag is being built is cached and thrown again on every later access.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Attributes;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Utilities;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.ObjectManagerUtilities;

using PELTELOR.ElreVia.TestTableObject;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.IECTextEditor;


namespace PELTELOR.ElreVia.TestTableEditor
{
    // entry point to application environment
    static class APEnvironment
    {
        #region static members


        /// <summary>
        /// Shared services such as this one are read through the provider's Value on each access;
        /// this class keeps no copy of its own.
        /// </summary>
        public static IEngine3 Engine
        {
            // Whichever APEnvironment member is read first evaluates s_bag.Value, which constructs
            // the DependencyBag and runs injection; later reads reuse that same bag.
            get { return s_bag.Value.EngineProvider.Value; }
        }

        public static ILanguageModelManager4 LanguageModelMgr
        {
            get { return s_bag.Value.LanguageModelMgrProvider.Value; }
        }

        public static IObjectManager ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        public static IMessageServiceWithKeys MessageService
        {
            get { return s_bag.Value.MessageServiceProvider.Value; }
        }

        /// <summary>
        /// The frame form has no provider: each read goes through the proxy that the
        /// InjectFrameForm attribute supplies.
        /// </summary>
        public static IWinFormWrapper FrameForm
        {
            get { return s_bag.Value.FrameFormProxy.FrameForm; }
        }

        public static IOptionStorage OptionStorage
        {
            get { return s_bag.Value.OptionStorageProvider.Value; }
        }

        /// <summary>
        /// The type is written with its namespace so that ITestTableHelper is resolved from
        /// TestTableObject; its provider is shared and injected by a specific type identifier.
        /// </summary>
        public static TestTableObject.ITestTableHelper TestTableHelper
        {
            get { return s_bag.Value.TestTableHelperProvider.Value; }
        }

        // factories
        //
        public static ITestStep CreateTestStep()
        {
            // Each factory call invokes Create on a non-shared provider; nothing it returns is
            // stored in this class.
            return s_bag.Value.TestStepProvider.Create();
        }

        public static ITestCase CreateTestCase()
        {
            return s_bag.Value.TestCaseProvider.Create();
        }

        public static ITestCaseGroup CreateTestCaseGroup()
        {
            return s_bag.Value.TestCaseGroupProvider.Create();
        }
        public static IAssignment CreateAssignment()
        {
            return s_bag.Value.AssignmentProvider.Create();
        }
        public static ICheckValue CreateCheckValue()
        {
            return s_bag.Value.CheckValueProvider.Create();
        }
        public static ICheckEdge CreateCheckEdge()
        {
            return s_bag.Value.CheckEdgeProvider.Create();
        }
        public static ICheckRamp CreateCheckRamp()
        {
            return s_bag.Value.CheckRampProvider.Create();
        }
        public static ICheckRange CreateCheckRange()
        {
            return s_bag.Value.CheckRangeProvider.Create();
        }
        public static ICheckExpression CreateCheckExpression()
        {
            return s_bag.Value.CheckExpressionProvider.Create();
        }
        /// <summary>
        /// The three duration factories cover the repeat count, time span and condition kinds of
        /// test step duration.
        /// </summary>
        public static IRepeatCountTestStepDuration CreateDurationRepeatCount()
        {
            return s_bag.Value.DurationRepeatCountProvider.Create();
        }
        public static ITimeSpanTestStepDuration CreateDurationTimespan()
        {
            return s_bag.Value.DurationTimespanProvider.Create();
        }
        public static IConditionTestStepDuration CreateDurationCondition()
        {
            return s_bag.Value.DurationConditionProvider.Create();
        }
        
        public static ISingleLineIECTextEditor CreateSingleLineIECTextEditor()
        {
            return s_bag.Value.SingleLineIECTextEditorProvider.Create();
        }
        public static IArchiveReader CreateArchiveReader()
        {
            return s_bag.Value.ArchiveReaderProvider.Create();
        }
        public static IArchiveWriter CreateArchiveWriter()
        {
            return s_bag.Value.ArchiveWriterProvider.Create();
        }
        /// <summary>
        /// This class stores no undo manager, so code that needs one undo history across calls must
        /// keep the reference this returns.
        /// </summary>
        public static IUndoManager CreateUndoManager()
        {
            return s_bag.Value.UndoManagerProvider.Create();
        }
        public static IIntelliSenseBuilder CreateIntelliSenseBuilder()
        {
            return s_bag.Value.IntelliSenseBuilderProvider.Create();
        }
        public static IConversionOperatorsInputAssistantCategory CreateConversionOperatorsInputAssistantCategory()
        {
            // Each input assistant category factory returns whatever the matching provider
            // creates, with no caching here.
            return s_bag.Value.ConversionOperatorsInputAssistantCategoryProvider.Create();
        }
        public static IInstanceCallsInputAssistantCategory CreateInstanceCallsInputAssistantCategory()
        {
            return s_bag.Value.InstanceCallsInputAssistantCategoryProvider.Create();
        }
        public static IPOUsInputAssistantCategory CreatePOUsInputAssistantCategory()
        {
            return s_bag.Value.POUsInputAssistantCategoryProvider.Create();
        }
        public static ISTImplementationKeywordsInputAssistantCategory CreateSTImplementationKeywordsInputAssistantCategory()
        {
            return s_bag.Value.STImplementationKeywordsInputAssistantCategoryProvider.Create();
        }
        public static IVariablesInputAssistantCategory CreateVariablesInputAssistantCategory()
        {
            return s_bag.Value.VariablesInputAssistantCategoryProvider.Create();
        }
        public static ITestTableElementVisitor CreateResetPositionWalker()
        {
            // Returns what the provider injected as ResetPositionWalkerProvider creates, typed
            // only as the general ITestTableElementVisitor.
            return s_bag.Value.ResetPositionWalkerProvider.Create();
        }
        public static IVariableTypeMapping CreateVariableTypeMapping()
        {
            return s_bag.Value.VariableTypeMappingProvider.Create();
        }
        public static ITestTableLMPosition LMPosition
        {
            // LMPosition reads a shared provider's Value, unlike the Create factories around it.
            get { return s_bag.Value.TestTableLMPosition.Value; }
        }        
        public static IInputAssistantService InputAssistantService
        {
            // Unlike the other properties, this one calls Create on every read instead of reading
            // Value, so reading it twice calls Create twice; hold on to the reference when the
            // same service is needed across calls.
            get { return s_bag.Value.InputAssistantServiceProvider.Create(); }
        }

        public static IStandardTypesInputAssistantCategory CreateStandardTypesInputAssistantCategory()
        {
            return s_bag.Value.StandardTypesInputAssistantCategoryProvider.Create();
        }
        public static IStructuredTypesInputAssistantCategory CreateStructuredTypesInputAssistantCategory()
        {
            return s_bag.Value.StructuredTypesInputAssistantCategoryProvider.Create();
        }
        public static ITestTableTesteeResolver CreateTesteeResolver()
        {
            // The testee resolver follows the factory pattern, and each call reaches the provider
            // again.
            return s_bag.Value.TesteeResolverProvider.Create();
        }

        public static IObjectManagerUtilities ObjectManagerUtilities
        {
            // Comes from a shared provider that is injected by interface, in the same way as
            // Engine and ObjectMgr.
            get { return s_bag.Value.ObjectManagerUtilitiesProvider.Value; }
        }

        #endregion

        #region privates

        // load dependencies on demand
        // wrapping the bag in an Lazy will avoid injection attempt in designer (fails)
        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
        #endregion
    }

    /// <summary>
    /// Holds every injected provider behind public getters with private setters; no code in this
    /// class assigns them, so only the InjectDependencies call in the constructor fills them.
    /// </summary>
    class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // APEnvironment reads providers directly after it constructs the bag, so the
            // attributed properties must be set by the time this call returns.
            PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        #region IDependencyInjectable methods

        /// <summary>
        /// No further setup follows injection; the bag only exposes the providers.
        /// </summary>
        public void InjectionComplete()
        {
        }

        #endregion

        /// <summary>
        /// InjectSingleInstance selects a provider by the service interface alone, whereas the
        /// InjectSpecificInstance properties further down name a particular type identifier.
        /// </summary>
        [InjectSingleInstance(Shared=true)]
        public ISharedSingleInstanceProvider<IEngine3> EngineProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager4> LanguageModelMgrProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider
        {
            get;
            private set;
        }        

        /// <summary>
        /// The frame form comes through its own attribute and a proxy type rather than through a
        /// single instance provider.
        /// </summary>
        [InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// Uses specific-instance injection together with Shared, the same combination used for
        /// TestTableLMPosition.
        /// </summary>
        [InjectSpecificInstance("{0aee85e7-b061-4926-95ea-d9c08071cf8c}", Shared = true)]
        public ISharedSingleInstanceProvider<ITestTableHelper> TestTableHelperProvider
        {
            get;
            private set;
        }


        // factories
        //
        [InjectSpecificInstance("{af31103e-bf70-43ce-b1b9-109c3860c059}")]
        public ISingleInstanceProvider<TestTableObject.IAssignment> AssignmentProvider
        {
            // Factory providers carry no Shared flag and use ISingleInstanceProvider, whose Create
            // is what the APEnvironment factory methods call.
            get;
            private set;
        }
        [InjectSpecificInstance("{7e5dec08-8686-4baf-b9e4-4d5bfe95b24d}")]
        public ISingleInstanceProvider<TestTableObject.ICheckValue> CheckValueProvider
        {
            get;
            private set;
        }
        [InjectSpecificInstance("{5ac39c23-ca23-4342-85c4-b766038662c1}")]
        public ISingleInstanceProvider<TestTableObject.ICheckRamp> CheckRampProvider
        {
            get;
            private set;
        }
        [InjectSpecificInstance("{ec082a4d-d6a3-4773-9841-465cbdb8e5d4}")]
        public ISingleInstanceProvider<TestTableObject.ICheckEdge> CheckEdgeProvider
        {
            get;
            private set;
        }
        [InjectSpecificInstance("{a18bb38d-a433-46e0-b378-aebe899fd5e4}")]
        public ISingleInstanceProvider<TestTableObject.ICheckRange> CheckRangeProvider
        {
            get;
            private set;
        }
        [InjectSpecificInstance("{fb6b1d54-0a51-4477-8a59-733357280ad2}")]
        public ISingleInstanceProvider<TestTableObject.ICheckExpression> CheckExpressionProvider
        {
            get;
            private set;
        }
        [InjectSpecificInstance("{fc5dee43-04c5-4594-82e1-ef5b8c74457a}")]
        public ISingleInstanceProvider<TestTableObject.IRepeatCountTestStepDuration> DurationRepeatCountProvider
        {
            get;
            private set;
        }
        [InjectSpecificInstance("{edfe6544-bcb5-4f28-908c-85a8a0ce65c1}")]
        public ISingleInstanceProvider<TestTableObject.ITimeSpanTestStepDuration> DurationTimespanProvider
        {
            get;
            private set;
        }
        [InjectSpecificInstance("{afafbf40-b5d5-4313-8b22-a344052b8761}")]
        public ISingleInstanceProvider<TestTableObject.IConditionTestStepDuration> DurationConditionProvider
        {
            get;
            private set;
        }
        
        [InjectSpecificInstance("{48c9e02b-766f-4061-9bf7-c286efdc0a1c}")]
        public ISingleInstanceProvider<TestTableObject.ITestStep> TestStepProvider
        {
            get;
            private set;
        }
        [InjectSpecificInstance("{26556151-b684-448a-93ac-f4e5261e0180}")]
        public ISingleInstanceProvider<TestTableObject.ITestCase> TestCaseProvider
        {
            get;
            private set;
        }
        [InjectSpecificInstance("{3a5e1d35-f4e3-42fa-a02e-8749e8e5fd62}")]
        public ISingleInstanceProvider<TestTableObject.ITestCaseGroup> TestCaseGroupProvider
        {
            get;
            private set;
        }
        [InjectSpecificInstance("{CAA263F7-7301-49c4-8777-36D1300AFBB5}")]
        public ISingleInstanceProvider<ISingleLineIECTextEditor> SingleLineIECTextEditorProvider
        {
            get;
            private set;
        }

        [InjectSpecificInstance("{FC219EFA-AD09-425e-9F61-DD7D291245D0}")]
        public ISingleInstanceProvider<IArchiveReader> ArchiveReaderProvider
        {
            get;
            private set;
        }

        [InjectSpecificInstance("{09F6E846-4A4C-42b7-A18A-FC6B591081D8}")]
        public ISingleInstanceProvider<IArchiveWriter> ArchiveWriterProvider
        {
            get;
            private set;
        }

        [InjectSpecificInstance("{80B00ACE-B8B1-454a-83F8-F96F29308EC6}")]
        public ISingleInstanceProvider<IUndoManager> UndoManagerProvider
        {
            get;
            private set;
        }
        [InjectSpecificInstance("{DA319510-D724-48b0-8081-EEF7095DF53D}")]
        public ISingleInstanceProvider<IIntelliSenseBuilder> IntelliSenseBuilderProvider
        {
            get;
            private set;
        }
        [InjectSpecificInstance("{8b56a3e9-657d-4547-831f-fd3f143d9031}")]
        public ISingleInstanceProvider<IConversionOperatorsInputAssistantCategory> ConversionOperatorsInputAssistantCategoryProvider
        {
            get;
            private set;
        }
        [InjectSpecificInstance("{b06828cd-f400-4f26-ab61-ee945b3e0264}")]
        public ISingleInstanceProvider<IInstanceCallsInputAssistantCategory> InstanceCallsInputAssistantCategoryProvider
        {
            get;
            private set;
        }
        [InjectSpecificInstance("{d21a3fc9-711a-4446-bc4f-afdb13d4d084}")]
        public ISingleInstanceProvider<IPOUsInputAssistantCategory> POUsInputAssistantCategoryProvider
        {
            get;
            private set;
        }
        [InjectSpecificInstance("{8CE8AE5C-8702-49e1-B826-77E806A95C31}")]
        public ISingleInstanceProvider<ISTImplementationKeywordsInputAssistantCategory> STImplementationKeywordsInputAssistantCategoryProvider
        {
            get;
            private set;
        }
        [InjectSpecificInstance("{f769cd81-01ce-4a23-b68f-9da743f87fd5}")]
        public ISingleInstanceProvider<IVariablesInputAssistantCategory> VariablesInputAssistantCategoryProvider
        {
            get;
            private set;
        }
        [InjectSpecificInstance("{69E27B69-2755-4F3C-B4A1-4F48A21AC244}")]
        public ISingleInstanceProvider<ITestTableElementVisitor> ResetPositionWalkerProvider
        {
            get;
            private set;
        }
        [InjectSpecificInstance("{0973296C-AD7D-4559-B0CA-D04552F62623}")]
        public ISingleInstanceProvider<IVariableTypeMapping> VariableTypeMappingProvider
        {
            get;
            private set;
        }
        /// <summary>
        /// This provider is shared even though it is selected by a specific identifier, so
        /// APEnvironment reads its Value through the LMPosition property rather than offering a
        /// Create factory.
        /// </summary>
        [InjectSpecificInstance("{D0D8273F-64B3-48E7-AB85-E0617F25DCD1}", Shared=true)]
        public ISharedSingleInstanceProvider<ITestTableLMPosition> TestTableLMPosition
        {
            get;
            private set;
        }
        /// <summary>
        /// This is a non-shared provider, but APEnvironment exposes it as a property that calls
        /// Create on each read.
        /// </summary>
        [InjectSpecificInstance("{d2f02edb-8505-46aa-a9fa-c12b12910f74}")]
        public ISingleInstanceProvider<IInputAssistantService> InputAssistantServiceProvider
        {
            get;
            private set;
        }
        [InjectSpecificInstance("{6922267C-ED90-4ab7-B273-8DA493EA6541}")]
        public ISingleInstanceProvider<IStandardTypesInputAssistantCategory> StandardTypesInputAssistantCategoryProvider
        {
            get;
            private set;
        }
        [InjectSpecificInstance("{4AB2883E-BB1C-481b-99D3-6358597AE9CF}")]
        public ISingleInstanceProvider<IStructuredTypesInputAssistantCategory> StructuredTypesInputAssistantCategoryProvider
        {
            get;
            private set;
        }
        [InjectSpecificInstance("{05328EC1-2571-4D48-84F1-8BDFC6419964}")]
        public ISingleInstanceProvider<ITestTableTesteeResolver> TesteeResolverProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// Injected by interface and shared, matching the host services at the top of the bag.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManagerUtilities> ObjectManagerUtilitiesProvider
        {
            get;
            private set;
        }
    }

}
