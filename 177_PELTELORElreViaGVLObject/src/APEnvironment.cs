/*
 * Gives the GVL object code static access to platform services such as the engine, object manager,
 * language model and cross reference service. Every shortcut reads through one lazily built
 * DependencyBag, whose provider properties the component model fills when the bag is constructed.
 * The properties read the Value of a shared provider, while the Create-style methods call Create
 * on a specific provider each time they are called. The bag is built on the first access to any
 * member, so callers need no set order of calls, but the component model must be usable by then.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.RecipeManObject;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.GVLObject
{
    static class APEnvironment
    {
        /// <summary>
        /// Lazy&lt;T&gt; in its default mode builds the bag at most once, even if several threads
        /// reach it at the same time. It is built only when a member of this class is first used.
        /// </summary>
        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        #region Shortcut-Properties, for easy AP-wide access
        public static IWinFormWrapper FrameForm
        {
            get
            {
                // Unlike the other shortcuts, the form comes from a proxy injected through the
                // InjectFrameForm attribute, and it is read from that proxy on each access.
                return s_bag.Value.FrameFormProxy.FrameForm;
            }
        }
        
        public static IMessageServiceWithKeys MessageService
        {
            get { return s_bag.Value.MessageServiceProvider.Value; }
        }

        /// <summary>
        /// Named TryCreate because its provider is declared Optional in the bag; each call goes
        /// through Create instead of reading a cached Value.
        /// </summary>
        public static IRecipeDefinitionChecker TryCreateRecipeDefinitionChecker()
        {
            return s_bag.Value.RecipeDefinitionCheckerProvider.Create();
        }

        public static IOnlineManager OnlineMgr
        {
            get { return s_bag.Value.OnlineMgrProvider.Value; }
        }

        /// <summary>
        /// Goes through Create on every call, whereas the service properties read a provider's
        /// Value.
        /// </summary>
        public static ITextVarDeclObject CreateVarDeclObject()
        {
            return s_bag.Value.VarDeclObjectProvider.Create();
        }

        public static ITargetSettingsManager TargetSettingsMgr
        {
            get { return s_bag.Value.TargetSettingsMgrProvider.Value; }
        }

        public static ITargetSettingsProvider TargetSettingsProvider
        {
            get { return s_bag.Value.TargetSettingsProviderProvider.Value; }
        }

        public static IObjectManager8 ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }
        
        /// <summary>
        /// The OrNull in the name matches the Optional flag on its provider, the only shared
        /// provider here marked that way.
        /// </summary>
        public static IOnlineUIServices5 OnlineUIMgrOrNull
        {
            get { return s_bag.Value.OnlineUIMgrProvider.Value; }
        }

        /// <summary>
        /// The writer and the reader below each go through Create on their own specific provider,
        /// on every call.
        /// </summary>
        public static IArchiveWriter CreateNewBinaryArchiveWriter()
        {
            return s_bag.Value.NewBinaryArchiveWriterProvider.Create();
        }
        
        public static IArchiveReader CreateNewBinaryArchiveReader()
        {
            return s_bag.Value.NewBinaryArchiveReaderProvider.Create();
        }

        public static IRefactoringService RefactoringService
        {
            get { return s_bag.Value.RefactoringServiceProvider.Value; }
        }

        public static ILanguageModelUtilities LanguageModelUtilities
        {
            get { return s_bag.Value.LanguageModelUtilitiesProvider.Value; }
        }
        
        public static ICrossReferenceService2 CrossReferenceService
        {
            get { return s_bag.Value.CrossReferenceServiceProvider.Value; }
        }

        public static IEngine3 Engine
        {
            get { return s_bag.Value.EngineProvider.Value; }
        }
        
        /// <summary>
        /// Its provider is also marked Optional, hence the TryCreate name.
        /// </summary>
        public static IGenericInterfaceExtensionProvider TryCreateGenericInterfaceExtensionProviderImpl()
        {
            return s_bag.Value.GenericInterfaceExtensionProviderImplProvider.Create();
        }
        
        public static IObjectComparer GenericEmbeddedObjectComparer
        {
            get { return s_bag.Value.GenericEmbeddedObjectComparerProvider.Value; }
        }
        
        public static IGenericEmbeddedObject3WayMerger GenericEmbeddedObject3WayMerger
        {
            get { return s_bag.Value.GenericEmbeddedObject3WayMergerProvider.Value; }
        }
        
        public static ILanguageModelManager21 LanguageModelMgr
        {
            get { return s_bag.Value.LanguageModelMgrProvider.Value; }
        }
        
        public static ICompilerVersionManager6 CompilerVersionMgr
        {
            get { return s_bag.Value.CompilerVersionMgrProvider.Value; }
        }
        #endregion

        #region DependencyBag
        /// <summary>
        /// Holds the injected providers. The constructor asks the component model singleton to
        /// inject into this instance using its runtime type, and InjectionComplete is the interface
        /// callback for the end of injection, which needs no work here.
        /// </summary>
        class DependencyBag : IDependencyInjectable
        {
            public DependencyBag()
            {
                // Injection runs inside the constructor, so it has already happened before Lazy
                // hands the bag to any shortcut.
                ComponentModel.Singleton.InjectDependencies(this, GetType());
            }

            public void InjectionComplete()
            {
                // No action necessary
            }

            #region Specific Providers
            /// <summary>
            /// Providers in this region are bound by a fixed GUID rather than by interface type
            /// alone. Optional marks the two that may be absent, and Shared selects the shared
            /// provider interface instead of the plain single instance one.
            /// </summary>
            [InjectSpecificInstance("{dbf6c8d6-c40c-4161-84b3-aae0b8211b27}", Optional = true)]
            public ISingleInstanceProvider<IRecipeDefinitionChecker> RecipeDefinitionCheckerProvider { get; private set; }
    
            [InjectSpecificInstance("{a9ed5b7e-75c5-4651-af16-d2c27e98cb94}")]
            public ISingleInstanceProvider<ITextVarDeclObject> VarDeclObjectProvider { get; private set; }
            
            [InjectSpecificInstance("{0ac4fa61-b0f0-45ad-ac61-149faa314427}")]
            public ISingleInstanceProvider<IArchiveWriter> NewBinaryArchiveWriterProvider { get; private set; }
            
            [InjectSpecificInstance("{786c81e3-e4af-43b8-a8e3-c458229c1e85}")]
            public ISingleInstanceProvider<IArchiveReader> NewBinaryArchiveReaderProvider { get; private set; }

            [InjectSpecificInstance("{46b78f02-d871-41df-a993-382aff8fc20c}", Shared = true)]
            public ISharedSingleInstanceProvider<ICrossReferenceService2> CrossReferenceServiceProvider { get; private set; }

            [InjectSpecificInstance("{bb638ad5-b61d-4e5e-af2a-c68e0100bfeb}", Optional = true)]
            public ISingleInstanceProvider<IGenericInterfaceExtensionProvider> GenericInterfaceExtensionProviderImplProvider { get; private set; }
            
            [InjectSpecificInstance("{9ee72152-98c3-437b-81ad-fe91fcc3dd99}", Shared = true)]
            public ISharedSingleInstanceProvider<IObjectComparer> GenericEmbeddedObjectComparerProvider { get; private set; }
            
            [InjectSpecificInstance("{b980a497-2e85-482c-9b19-adc34b1499fc}", Shared = true)]
            public ISharedSingleInstanceProvider<IGenericEmbeddedObject3WayMerger> GenericEmbeddedObject3WayMergerProvider { get; private set; }
            #endregion

            #region Shared Instance Providers
            /// <summary>
            /// These are resolved by interface type with Shared set, and the shortcut properties
            /// above read them through Value.
            /// </summary>
            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }
            
            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }
            
            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IObjectManager8> ObjectMgrProvider { get; private set; }

            /// <summary>
            /// The only entry in this region that also sets Optional, which is why its shortcut is
            /// named OnlineUIMgrOrNull.
            /// </summary>
            [InjectSingleInstance(Shared = true, Optional = true)]
            public ISharedSingleInstanceProvider<IOnlineUIServices5> OnlineUIMgrProvider { get; private set; }
            
            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IRefactoringService> RefactoringServiceProvider { get; private set; }
            
            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<ILanguageModelUtilities> LanguageModelUtilitiesProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }
            
            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<ILanguageModelManager21> LanguageModelMgrProvider { get; private set; }
            
            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }
            #endregion

            #region Misc Providers
            /// <summary>
            /// Injected through its own attribute rather than through a provider; the FrameForm
            /// shortcut reads the form from this proxy.
            /// </summary>
            [InjectFrameForm]
            public IWinFormWrapperProxy FrameFormProxy { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }
            #endregion
        }
        #endregion
    }
}
