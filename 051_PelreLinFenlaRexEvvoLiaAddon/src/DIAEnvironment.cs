using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.LibManObject;
using PelreLin.FenlaRex.Core.Interface.Services;
using PelreLin.FenlaRex.Core.Utilities;
using System;

namespace PelreLin.FenlaRex.EvvoLia.Addon
{
	/// <summary>
	/// Encapsulates the environment of the add-on.
	/// </summary>
	public static class APEnvironment
	{
		/// <summary>
		/// Lazy defers creating the bag, and its dependency injection, until the first member is
		/// read. Its default thread-safe mode creates only one bag.
		/// </summary>
		private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(

			() =>
			{
				return new DependencyBag();
			});

		/// <summary>
		/// Initializes the environment.
		/// </summary>
		public static void Initialize()
		{
		}

		/// <summary>
		/// Gets the Log wrapper to use. The logging will be associated to the extension.
		/// </summary>
		public static ILogWrapper LogWrapper
		{
			get
			{
				// Create is called on every read, so callers get whatever the factory returns each
				// time rather than a cached wrapper.
				return s_bag.Value.LogWrapperFactory.Value.Create();
			}
		}

		/// <summary>
		/// Get the frame form.
		/// </summary>
		public static IWinFormWrapper FrameForm
		{
			get { return s_bag.Value.FrameFormProxy.FrameForm; }
		}


		/// <summary>
		/// Gets a new instance of the IInputAssistantService.
		/// </summary>
		public static IInputAssistantService CreateInputAssistantService()
		{
			// Non-shared providers are used through Create, once per call. The shared ones further
			// down are read through Value.
			return s_bag.Value.InputAssistantServiceProvider.Create();
		}

		/// <summary>
		/// Gets a new instance of the IStructuredTypesInputAssistantCategory.
		/// </summary>
		public static IStructuredTypesInputAssistantCategory CreateStructuredTypesInputAssistantCategory()
		{
			return s_bag.Value.StructuredTypesInputAssistantCategoryProvider.Create();
		}

		/// <summary>
		/// Gets the language model manager.
		/// </summary>
		public static ILanguageModelManager22 LanguageModelMgr
		{
			// Read through Value on each access. The result is not stored in this class.
			get { return s_bag.Value.LanguageModelMgrProvider.Value; }
		}

		/// <summary>
		/// Gets the Object Manager.
		/// </summary>
		public static IObjectManager20 ObjectMgr
		{
			get { return s_bag.Value.ObjectMgrProvider.Value; }
		}

		/// <summary>
		/// Gets the libraryloader.
		/// </summary>
		public static ILibraryLoader13 LibraryLoader
		{
			get { return s_bag.Value.LibraryLoaderProvider.Value; }
		}

		/// <summary>
		/// Creates a tool tip service.
		/// </summary>
		public static IToolTipService2 CreateToolTipService()
		{
			return s_bag.Value.ToolTipServiceProvider.Create();
		}

		/// <summary>
		/// Gets the language model service provider.
		/// </summary>
		public static ILMServiceProvider LMServiceProvider
		{
			get { return s_bag.Value.LMServiceProvider.Value; }
		}


		/// <summary>
		/// Gets the CompilerVersionManager.
		/// </summary>
		public static ICompilerVersionManager6 CompilerVersionMgr
		{
			get { return s_bag.Value.CompilerVersionMgrProvider.Value; }
		}

		/// <summary>
		/// Gets the Engine.
		/// </summary>
		public static IEngine Engine
		{
			get
			{
				// The provider yields IEngine3, which is exposed here as IEngine.
				return s_bag.Value.EngineProvider.Value;
			}
		}

		/// <summary>
		/// Gets the Utility Allocator.
		/// </summary>
		public static IUtilityAllocator UtilityAllocator
		{
			get { return s_bag.Value.UtilityAllocator.Value; }
		}

		/// <summary>
		/// Gets the File Helper Utility.
		/// </summary>
		public static IFileHelper FileHelper
		{
			// Resolved through UtilityAllocator on every read.
			get { return UtilityAllocator.GetUtility<IFileHelper>(); }
		}

		/// <summary>
		/// Get the online help service
		/// </summary>
		public static IOnlineHelpService2 OnlineHelpService
		{
			get { return s_bag.Value.OnlineHelpService.Value; }
		}

	}


	/// <summary>
	/// Internal class to receive injection of objects.
	/// </summary>
	internal class DependencyBag : IDependencyInjectable
	{
		/// <summary>
		/// Injection happens inside the constructor, so every provider property is filled once
		/// construction returns. GetType() makes the attributes of the runtime type drive
		/// injection.
		/// </summary>
		public DependencyBag()
		{
			ComponentModel.Singleton.InjectDependencies(this, GetType());
		}

		/// <summary>
		/// Properties marked Shared use ISharedSingleInstanceProvider and are read through Value.
		/// Unmarked ones use ISingleInstanceProvider and Create.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILogWrapperFactory> LogWrapperFactory { get; private set; }

		/// <summary>
		/// Get the engine interface.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }

		/// <summary>
		/// Get the frame form proxy.
		/// </summary>
		[InjectFrameForm]
		public IWinFormWrapperProxy FrameFormProxy { get; private set; }

		/// <summary>
		/// Get the provider for the input assistant service.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<IInputAssistantService> InputAssistantServiceProvider { get; private set; }

		/// <summary>
		/// Get the provider for the structured types input assistant service.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<IStructuredTypesInputAssistantCategory> StructuredTypesInputAssistantCategoryProvider { get; private set; }

		/// <summary>
		/// Get the provider for the language model manager.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILanguageModelManager22> LanguageModelMgrProvider { get; private set; }

		/// <summary>
		/// Get the provider for the Object Manager.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManager20> ObjectMgrProvider { get; private set; }

		/// <summary>
		/// Get the provider for the Librarian.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILibraryLoader13> LibraryLoaderProvider { get; private set; }

		/// <summary>
		/// Gets the provider for the tool tip service.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<IToolTipService2> ToolTipServiceProvider { get; private set; }

		/// <summary>
		/// Gets the provider for the ILMServiceProvider.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILMServiceProvider> LMServiceProvider { get; private set; }

		/// <summary>
		/// Gets the provider for the ICompilerVersionManager.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

		/// <summary>
		/// Gets the Utility Allocator.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IUtilityAllocator> UtilityAllocator { get; private set; }

		/// <summary>
		/// Get the online help service
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IOnlineHelpService2> OnlineHelpService { get; private set; }

		/// <summary>
		/// Required by IDependencyInjectable. Nothing further runs after injection.
		/// </summary>
		public void InjectionComplete()
		{
		}
	}

}
