/*
 * Gives test-agent code static access to engine services and to factories for folder, POU, method,
 * ST implementation and build-message-category objects. Every member reaches them through one
 * lazily built DependencyBag, whose constructor asks the component model to fill its provider
 * properties. Properties return a provider's Value, while the Create methods call a provider's
 * Create. The bag is the only state, so the first member touched triggers injection for all of
 * them.
 */
using System;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.POUObject;

namespace PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent
{
	internal static class APEnvironment
	{
		#region Engine


		public static IEngine9 Engine
		{
			// Value is read on every call rather than cached here, so callers get whatever the
			// shared provider returns at that moment.
			get { return s_bag.Value.EngineProvider.Value; }
		}

		#endregion
		#region ObjectMgr

		public static IObjectManager8 ObjectMgr
		{
			get { return s_bag.Value.ObjectMgrProvider.Value; } 
		}

		public static IFolderObject CreateFolderObject()
		{
			// The Create methods use the provider's Create, not Value, and the bag marks these
			// specific-instance providers without Shared.
			return s_bag.Value.FolderObjectProvider.Create();
		}

		public static ITestExecutionHelper2 TestExecutionHelper
		{
			get { return s_bag.Value.TestExecutionHelperProvider.Value; }
		}

        public static IPOUMethodObject CreatePOUMethodObject()
        {
            return s_bag.Value.POUMethodObjectProvider.Create();
		}

        public static ISTImplementationObject CreateSTImplementationObject()
        {
            return s_bag.Value.STImplementationObjectProvider.Create();
        }

		#endregion
		#region OnlineMgr

		public static IOnlineManager OnlineMgr
		{
			get { return s_bag.Value.OnlineMgrProvider.Value; }
		}

		#endregion
		#region LanguageModelMgr

		public static ILanguageModelManager4 LanguageModelMgr
		{
			get { return s_bag.Value.LanguageModelMgrProvider.Value; }
		}

		#endregion
		#region POUObject

		public static IPOUObject CreatePOUObject()
		{
			return s_bag.Value.POUObjectProvider.Create();
		}
		#endregion
		#region MessageStorage
		public static IMessageCategory CreateBuildMessageCategory()
		{
			return s_bag.Value.BuildMessageCategoryProvider.Create();
		}

		#endregion
		#region LibraryLoader

		public static ILibraryLoader15 LibraryLoader
		{
			get { return s_bag.Value.LibraryLoaderProvider.Value; }
		}

		#endregion
        #region ArgumentsHelper

		public static IArgumentsHelper2 ArgumentsHelper
        {
			get { return s_bag.Value.ArgumentsHelperProvider.Value; }
		}

		#endregion
        #region MessageStorage

		public static IMessageStorage MessageStorage
		{
			get { return s_bag.Value.MessageStorageProvider.Value; }
		}
        #endregion
		#region ObjectManagerUtilities
        public static IObjectManagerUtilities ObjectManagerUtilities
        {
			get { return s_bag.Value.ObjectManagerUtilitiesProvider.Value; }
        }
		#endregion

		/// <summary>
		/// A Lazy built from a factory defaults to the thread-safe mode, so the bag is constructed
		/// and injected once, on first use of any member. If the constructor throws, Lazy caches
		/// that exception, and every later access to any member rethrows it.
		/// </summary>
		private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
	}

	/// <summary>
	/// Exists so the static facade has an instance whose attributed properties can be injected. The
	/// attribute on each property decides whether it is a shared provider or a specific instance.
	/// </summary>
	internal class DependencyBag : IDependencyInjectable
	{
		public DependencyBag()
		{
			// Passes this instance and its runtime type. Until this call sets them, the provider
			// properties are null, and every facade member would then fail on dereference.
			PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
		}

		#region IDependencyInjectable Members

		/// <summary>
		/// Left empty because the bag needs no step after its providers are set.
		/// </summary>
		public void InjectionComplete()
		{
		}

		#endregion

		#region Engine

		/// <summary>
		/// Shared = true goes with the ISharedSingleInstanceProvider type. The facade reads only
		/// Value from these.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine9> EngineProvider
		{
			get;
			private set;
		}

		#endregion

		#region ObjectMgr

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManager8> ObjectMgrProvider
		{
			get;
			private set;
		}

		/// <summary>
		/// The attribute string selects which implementation is injected.
		/// </summary>
		[InjectSpecificInstance("{738bea1e-99bb-4f04-90bb-a7a567e74e3a}")]
		public ISingleInstanceProvider<IFolderObject> FolderObjectProvider
		{
			get;
			private set;
		}

		/// <summary>
		/// Unlike the other specific-instance entries, this one also sets Shared=true, so it is
		/// typed as a shared provider and read through Value.
		/// </summary>
		[InjectSpecificInstance("{DA4C9DA1-2AEA-4677-9C8F-8697C36744B8}", Shared=true)]
		public ISharedSingleInstanceProvider<ITestExecutionHelper2> TestExecutionHelperProvider
		{
			get;
			private set;
		}

        [InjectSpecificInstance("{F8A58466-D7F6-439f-BBB8-D4600E41D099}")]
        public ISingleInstanceProvider<IPOUMethodObject> POUMethodObjectProvider
        {
			get;
			private set;
		}

		[InjectSpecificInstance("{3B83B776-FB25-43b8-99F2-3C507C9143FC}")]
		public ISingleInstanceProvider<ISTImplementationObject> STImplementationObjectProvider
		{
			get;
			private set;
		}
		#endregion

		#region OnlineMgr

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider
		{
			get;
			private set;
		}

		#endregion

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILanguageModelManager4> LanguageModelMgrProvider
		{
			get;
			private set;
		}

		#region POUObject

		[InjectSpecificInstance("{6F9DAC99-8DE1-4efc-8465-68AC443B7D08}")]
		public ISingleInstanceProvider<IPOUObject> POUObjectProvider
		{
			get;
			private set;
		}
		#endregion
		#region MessageStorage

		/// <summary>
		/// This build-category provider is separate from MessageStorageProvider below, although
		/// both sit in regions named MessageStorage.
		/// </summary>
		[InjectSpecificInstance("{97F48D64-A2A3-4856-B640-75C046E37EA9}")]
		public ISingleInstanceProvider<IMessageCategory> BuildMessageCategoryProvider
		{
			get;
			private set;
		}

		#endregion
		#region LibraryLoader

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILibraryLoader15> LibraryLoaderProvider
		{
			get;
			private set;
		}

		#endregion
        #region ArgumentsHelper

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IArgumentsHelper2> ArgumentsHelperProvider
        {
			get;
			private set;
		}

		#endregion
		#region MessageStorage

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider
		{
			get;
			private set;
		}
		#endregion
		#region ObjectManagerUtilities

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManagerUtilities> ObjectManagerUtilitiesProvider
		{
			get;
			set;
		}
		#endregion
	}
}
