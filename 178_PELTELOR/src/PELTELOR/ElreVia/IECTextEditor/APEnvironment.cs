/*
 * Gives the text editor static access to the services it uses, through one DependencyBag that is
 * built lazily. The bag is created on the first access to any member here. Its constructor asks
 * the component model singleton to inject the bag's attributed provider properties. Properties
 * read the Value of a shared provider, while the Create and TryCreate methods call Create on a
 * single-instance provider picked by a GUID string in its InjectSpecificInstance attribute.
 * Nothing returned by a provider is cached here, so each call goes back to its provider.
 */
using System;

namespace PELTELOR.ElreVia.IECTextEditor
{
	using PELTELOR.ElreVia.Controls;

	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Commands;
	using PELTELOR.ElreVia.Core.ComponentModel;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.Options;
	using PELTELOR.ElreVia.Core.Messages;
	using PELTELOR.ElreVia.Core.Online;

	using PELTELOR.ElreVia.WatchList;
	using PELTELOR.ElreVia.AutoDeclare;
	using PELTELOR.ElreVia.OnlineUI;
	using PELTELOR.ElreVia.Breakpoints;
	using PELTELOR.ElreVia.ProjectCompare;
	using PELTELOR.ElreVia.InputAssistant;
	using PELTELOR.ElreVia.Bookmarks;

	static partial class APEnvironment
	{
		/// <summary>
		/// Lazy&lt;T&gt; built with only a factory uses thread-safe ExecutionAndPublication mode,
		/// so concurrent first callers share one bag and injection runs once. If the constructor
		/// throws, Lazy caches that exception and rethrows it on every later access to any member
		/// below.
		/// </summary>
		private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

		
		/// <summary>
		/// The first read of this or any other member triggers construction and injection of the
		/// bag. The provider's Value is fetched on every read, not stored.
		/// </summary>
		public static PELTELOR.ElreVia.Core.Online.IOnlineManager5 OnlineMgr
		{
			get { return s_bag.Value.OnlineMgrProvider.Value; }
		}


		/// <summary>
		/// Calls Create on the injected provider each time; this class keeps no reference to the
		/// result, so ownership stays with the caller.
		/// </summary>
		public static PELTELOR.ElreVia.InputAssistant.IStructuredTypesInputAssistantCategory CreateStructuredTypesInputAssistantCategory()
		{
			return s_bag.Value.StructuredTypesInputAssistantCategoryProvider.Create();
		}

		public static PELTELOR.ElreVia.InputAssistant.IPOUsInputAssistantCategory CreatePOUsInputAssistantCategory()
		{
			return s_bag.Value.POUsInputAssistantCategoryProvider.Create();
		}

		public static PELTELOR.ElreVia.InputAssistant.IVariablesInputAssistantCategory CreateVariablesInputAssistantCategory()
		{
			return s_bag.Value.VariablesInputAssistantCategoryProvider.Create();
		}

		public static PELTELOR.ElreVia.InputAssistant.IInstanceCallsInputAssistantCategory CreateInstanceCallsInputAssistantCategory()
		{
			return s_bag.Value.InstanceCallsInputAssistantCategoryProvider.Create();
		}

		public static PELTELOR.ElreVia.InputAssistant.IDeclarationKeywordsInputAssistantCategory CreateDeclarationKeywordsInputAssistantCategory()
		{
			return s_bag.Value.DeclarationKeywordsInputAssistantCategoryProvider.Create();
		}

		public static PELTELOR.ElreVia.InputAssistant.ISTImplementationKeywordsInputAssistantCategory CreateSTImplementationKeywordsInputAssistantCategory()
		{
			return s_bag.Value.STImplementationKeywordsInputAssistantCategoryProvider.Create();
		}

		public static PELTELOR.ElreVia.InputAssistant.IConversionOperatorsInputAssistantCategory CreateConversionOperatorsInputAssistantCategory()
		{
			return s_bag.Value.ConversionOperatorsInputAssistantCategoryProvider.Create();
		}

		public static PELTELOR.ElreVia.InputAssistant.IIntelliSenseBuilder CreateIntelliSenseBuilder()
		{
			return s_bag.Value.IntelliSenseBuilderProvider.Create();
		}

		/// <summary>
		/// Unlike the plain Create methods, the provider behind this one is marked Optional in its
		/// injection attribute, and the Try prefix follows that pairing.
		/// </summary>
		public static PELTELOR.ElreVia.InputAssistant.IInputAssistantItemPredictorFactory TryCreateDeclarationPartItemPredictorFactory()
		{
			return s_bag.Value.DeclarationPartItemPredictorFactoryProvider.Create();
		}

        public static PELTELOR.ElreVia.InputAssistant.IStandardTypesInputAssistantCategory CreateStandardTypesInputAssistantCategory()
        {
            return s_bag.Value.StandardTypesInputAssistantCategoryProvider.Create();
        }

        public static PELTELOR.ElreVia.InputAssistant.IInputAssistantArgumentsFormatter CreateSTProgramArgumentsFormatter()
        {
            return s_bag.Value.STProgramArgumentsFormatterProvider.Create();
        }

        /// <summary>
        /// Returns IInputAssistantArgumentsFormatter2, the only one of the five argument formatters
        /// here not typed by the base formatter interface.
        /// </summary>
        public static PELTELOR.ElreVia.InputAssistant.IInputAssistantArgumentsFormatter2 CreateSTFunctionBlockArgumentsFormatter()
        {
            return s_bag.Value.STFunctionBlockArgumentsFormatterProvider.Create();
        }

        public static PELTELOR.ElreVia.InputAssistant.IInputAssistantArgumentsFormatter CreateSTFunctionArgumentsFormatter()
        {
            return s_bag.Value.STFunctionArgumentsFormatterProvider.Create();
        }

        public static PELTELOR.ElreVia.InputAssistant.IInputAssistantArgumentsFormatter CreateSTMethodArgumentsFormatter()
        {
            return s_bag.Value.STMethodArgumentsFormatterProvider.Create();
        }

        public static PELTELOR.ElreVia.InputAssistant.IInputAssistantArgumentsFormatter CreateSTActionArgumentsFormatter()
        {
            return s_bag.Value.STActionArgumentsFormatterProvider.Create();
        }

		/// <summary>
		/// Same pattern as OnlineMgr: a shared provider whose Value is read on each access.
		/// </summary>
		public static PELTELOR.ElreVia.Core.Objects.IObjectManager ObjectMgr
		{
			get { return s_bag.Value.ObjectMgrProvider.Value; }
		}

		public static PELTELOR.ElreVia.WatchList.IWatchListView CreateWatchListView()
		{
			return s_bag.Value.WatchListViewProvider.Create();
		}

        /// <summary>
        /// Backed by a provider whose attribute sets Optional = true, like the other TryCreate
        /// methods.
        /// </summary>
        public static PELTELOR.ElreVia.OnlineUI.IChangeForceValueService TryCreateChangeForceValueService()
        {
            return s_bag.Value.ChangeForceValueServiceProvider.Create();
        }

		public static PELTELOR.ElreVia.Core.Messages.IMessageStorage2 MessageStorage
		{
			get { return s_bag.Value.MessageStorageProvider.Value; }
		}

        public static PELTELOR.ElreVia.Breakpoints.IBPManager5 BPMgr
        {
            get { return s_bag.Value.BPMgrProvider.Value; }
        }
        
        /// <summary>
        /// Typed as the third revision of the auto-declare service interface, matching the
        /// provider's generic argument; changing one without the other will not compile.
        /// </summary>
        public static PELTELOR.ElreVia.AutoDeclare.IAutoDeclareService3 CreateAutoDeclareService()
        {
            return s_bag.Value.AutoDeclareServiceProvider.Create();
        }

		public static PELTELOR.ElreVia.Bookmarks.IBookmarkManager BookmarkMgr
		{
			get { return s_bag.Value.BookmarkMgrProvider.Value; }
		}

		public static PELTELOR.ElreVia.Core.Options.IOptionStorage OptionStorage
		{
			get { return s_bag.Value.OptionStorageProvider.Value; }
		}

		public static PELTELOR.ElreVia.Core.IEngine Engine
		{
			get { return s_bag.Value.EngineProvider.Value; }
		}

		/// <summary>
		/// Third of the three members whose provider attribute sets Optional = true.
		/// </summary>
		public static PELTELOR.ElreVia.Core.IGenericInterfaceExtensionProvider TryCreateGenericInterfaceExtensionProviderImpl()
		{
			return s_bag.Value.GenericInterfaceExtensionProviderImplProvider.Create();
		}

		public static PELTELOR.ElreVia.ProjectCompare.IDiffEngine CreateDiffEngine()
		{
			return s_bag.Value.DiffEngineProvider.Create();
		}

		/// <summary>
		/// The interface revision in this return type must match the generic argument of
		/// LanguageModelMgrProvider, since the getter returns its Value directly.
		/// </summary>
		public static PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21 LanguageModelMgr
		{
			get { return s_bag.Value.LanguageModelMgrProvider.Value; }
		}

        public static PELTELOR.ElreVia.Core.LanguageModel.ILineScanner CreateLineScanner()
        {
            return s_bag.Value.LineScannerProvider.Create();
        }

	}

	partial class DependencyBag : IDependencyInjectable
	{
		/// <summary>
		/// Passing GetType() lets injection see the attributed properties of the runtime type,
		/// which includes every part of this partial class. The private setters mean nothing else
		/// in this class assigns them.
		/// </summary>
		public DependencyBag()
		{
			ComponentModel.Singleton.InjectDependencies(this, GetType());
		}

		/// <summary>
		/// Has an empty body, so nothing extra runs when injection reports that it has finished.
		/// </summary>
		public void InjectionComplete()
        {
        }

		/// <summary>
		/// Shared = true pairs with ISharedSingleInstanceProvider, which exposes Value. Every
		/// property marked this way is read through a static property above rather than a Create
		/// method.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Online.IOnlineManager5> OnlineMgrProvider
		{ get; private set; }


		/// <summary>
		/// The GUID string picks which registered implementation fills this provider. Changing it
		/// changes what CreateStructuredTypesInputAssistantCategory returns, so it must stay in
		/// step with the registration of that implementation.
		/// </summary>
		[InjectSpecificInstance("{4ab2883e-bb1c-481b-99d3-6358597ae9cf}")]
		public ISingleInstanceProvider<PELTELOR.ElreVia.InputAssistant.IStructuredTypesInputAssistantCategory> StructuredTypesInputAssistantCategoryProvider
		{ get; private set; }

		[InjectSpecificInstance("{d21a3fc9-711a-4446-bc4f-afdb13d4d084}")]
		public ISingleInstanceProvider<PELTELOR.ElreVia.InputAssistant.IPOUsInputAssistantCategory> POUsInputAssistantCategoryProvider
		{ get; private set; }

		[InjectSpecificInstance("{f769cd81-01ce-4a23-b68f-9da743f87fd5}")]
		public ISingleInstanceProvider<PELTELOR.ElreVia.InputAssistant.IVariablesInputAssistantCategory> VariablesInputAssistantCategoryProvider
		{ get; private set; }

		[InjectSpecificInstance("{b06828cd-f400-4f26-ab61-ee945b3e0264}")]
		public ISingleInstanceProvider<PELTELOR.ElreVia.InputAssistant.IInstanceCallsInputAssistantCategory> InstanceCallsInputAssistantCategoryProvider
		{ get; private set; }

		[InjectSpecificInstance("{0a22a7c4-8378-4a21-8130-107be8a70d91}")]
		public ISingleInstanceProvider<PELTELOR.ElreVia.InputAssistant.IDeclarationKeywordsInputAssistantCategory> DeclarationKeywordsInputAssistantCategoryProvider
		{ get; private set; }

		[InjectSpecificInstance("{8ce8ae5c-8702-49e1-b826-77e806a95c31}")]
		public ISingleInstanceProvider<PELTELOR.ElreVia.InputAssistant.ISTImplementationKeywordsInputAssistantCategory> STImplementationKeywordsInputAssistantCategoryProvider
		{ get; private set; }

		[InjectSpecificInstance("{8b56a3e9-657d-4547-831f-fd3f143d9031}")]
		public ISingleInstanceProvider<PELTELOR.ElreVia.InputAssistant.IConversionOperatorsInputAssistantCategory> ConversionOperatorsInputAssistantCategoryProvider
		{ get; private set; }

		[InjectSpecificInstance("{da319510-d724-48b0-8081-eef7095df53d}")]
		public ISingleInstanceProvider<PELTELOR.ElreVia.InputAssistant.IIntelliSenseBuilder> IntelliSenseBuilderProvider
		{ get; private set; }


		/// <summary>
		/// Optional = true is what the TryCreateDeclarationPartItemPredictorFactory name reflects.
		/// The other specific-instance providers here omit it, except the change-force-value and
		/// generic-extension ones.
		/// </summary>
		[InjectSpecificInstance("{316ecfc3-a710-47ec-9dde-8ae4f9716bef}", Optional=true)]
		public ISingleInstanceProvider<PELTELOR.ElreVia.InputAssistant.IInputAssistantItemPredictorFactory> DeclarationPartItemPredictorFactoryProvider
		{ get; private set; }

        [InjectSpecificInstance("{6922267c-ed90-4ab7-b273-8da493ea6541}")]
        public ISingleInstanceProvider<PELTELOR.ElreVia.InputAssistant.IStandardTypesInputAssistantCategory> StandardTypesInputAssistantCategoryProvider
        { get; private set; }
        
        [InjectSpecificInstance("{4fa824c2-d566-44d1-b911-3ac22ac17a97}")]
        public ISingleInstanceProvider<PELTELOR.ElreVia.InputAssistant.IInputAssistantArgumentsFormatter> STProgramArgumentsFormatterProvider
        { get; private set; }

        /// <summary>
        /// Typed with the Formatter2 interface, unlike the other formatter providers, so
        /// CreateSTFunctionBlockArgumentsFormatter can return the richer interface.
        /// </summary>
        [InjectSpecificInstance("{026107ca-1e83-452b-988a-a66f14620c84}")]
        public ISingleInstanceProvider<PELTELOR.ElreVia.InputAssistant.IInputAssistantArgumentsFormatter2> STFunctionBlockArgumentsFormatterProvider
        { get; private set; }

        [InjectSpecificInstance("{b0025267-9bfb-4f4c-ad4b-2098381983ee}")]
        public ISingleInstanceProvider<PELTELOR.ElreVia.InputAssistant.IInputAssistantArgumentsFormatter> STFunctionArgumentsFormatterProvider
        { get; private set; }

        [InjectSpecificInstance("{ebb83e2a-74fb-4a62-96c3-977304005a34}")]
        public ISingleInstanceProvider<PELTELOR.ElreVia.InputAssistant.IInputAssistantArgumentsFormatter> STMethodArgumentsFormatterProvider
        { get; private set; }

        [InjectSpecificInstance("{cfb34de8-96c7-4a5d-85f2-2118aa160971}")]
        public ISingleInstanceProvider<PELTELOR.ElreVia.InputAssistant.IInputAssistantArgumentsFormatter> STActionArgumentsFormatterProvider
        { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IObjectManager> ObjectMgrProvider
		{ get; private set; }

		[InjectSpecificInstance("{267a06f9-7c19-41af-9801-40d857e7e446}")]
		public ISingleInstanceProvider<PELTELOR.ElreVia.WatchList.IWatchListView> WatchListViewProvider
		{ get; private set; }

        /// <summary>
        /// Optional, backing TryCreateChangeForceValueService.
        /// </summary>
        [InjectSpecificInstance("{781b4faf-2be2-4496-806e-d41836c2828d}", Optional = true)]
        public ISingleInstanceProvider<PELTELOR.ElreVia.OnlineUI.IChangeForceValueService> ChangeForceValueServiceProvider
        { get; private set; }
        
        /// <summary>
        /// MessageStorage reads Value from this provider.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Messages.IMessageStorage2> MessageStorageProvider
		{ get; private set; }

        [InjectSingleInstance(Shared=true)]
        public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Breakpoints.IBPManager5> BPMgrProvider
        { get; private set; }
        
        [InjectSpecificInstance("{6e2568c1-9e75-4f9e-891b-a13cee274f51}")]
        public ISingleInstanceProvider<PELTELOR.ElreVia.AutoDeclare.IAutoDeclareService3> AutoDeclareServiceProvider
        { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Bookmarks.IBookmarkManager> BookmarkMgrProvider
		{ get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Options.IOptionStorage> OptionStorageProvider
		{ get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.IEngine> EngineProvider
		{ get; private set; }


		/// <summary>
		/// Optional, backing TryCreateGenericInterfaceExtensionProviderImpl.
		/// </summary>
		[InjectSpecificInstance("{bb638ad5-b61d-4e5e-af2a-c68e0100bfeb}", Optional = true)]
		public ISingleInstanceProvider<PELTELOR.ElreVia.Core.IGenericInterfaceExtensionProvider> GenericInterfaceExtensionProviderImplProvider
		{ get; private set; }

		[InjectSpecificInstance("{7c7cb79f-1a93-490b-a445-0323f024bfd1}")]
		public ISingleInstanceProvider<PELTELOR.ElreVia.ProjectCompare.IDiffEngine> DiffEngineProvider
		{ get; private set; }

		/// <summary>
		/// The only language-model member backed by a shared provider; the line scanner below uses
		/// a specific-instance provider instead.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21> LanguageModelMgrProvider
		{ get; private set; }

        /// <summary>
        /// Backs CreateLineScanner, so each call gets whatever this provider's Create returns.
        /// </summary>
        [InjectSpecificInstance("{8e3106be-2809-4180-9c92-a751d0ab7914}")]
        public ISingleInstanceProvider<PELTELOR.ElreVia.Core.LanguageModel.ILineScanner> LineScannerProvider
        { get; private set; }
    }

	
}
