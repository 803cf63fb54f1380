/*
 * Gives the rest of the script driver static access to host services: the frame form, object
 * manager, message storage, engine, language model manager, script driver projects, type lookup by
 * Guid and message categories. Every member reads from one DependencyBag that is built lazily on
 * the first access of any member. The bag is filled by the component model's dependency injection,
 * and each property then reads the matching provider again on every call.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.ScriptEngine;


namespace PELTELOR.ElreVia.ScriptDriverSystem
{
	/// <summary>
	/// Provides access to the services of the environment.
	/// </summary>
	static class APEnvironment
	{
		public static IWinFormWrapper FrameForm { get { return s_bag.Value.FrameFormProxy.FrameForm; } }
		public static IObjectManager ObjectMgr { get { return s_bag.Value.ObjectMgrProvider.Value; } }
		public static IMessageStorage MessageStorage { get { return s_bag.Value.MessageStorageProvider.Value; } }
		public static IEngine Engine { get { return s_bag.Value.EngineProvider.Value; } }
		public static ILanguageModelManager21 LanguageModelMgr { get { return s_bag.Value.LanguageModelMgrProvider.Value; } }
		/// <summary>
		/// Several script driver project instances may be injected, and only the first is used;
		/// First() throws InvalidOperationException if the provider yields none.
		/// </summary>
		public static IScriptDriverProjects ScriptDriverProjects { get { return s_bag.Value.ScriptDriverProjectsProvider.Value.First(); } }

		public static Type TryGetType(Guid typeGuid)
		{
			return s_bag.Value.AnyTypeInformation.TryGetType(typeGuid);
		}

		public static System.Collections.Generic.IEnumerable<IMessageCategory> MessageCategories { get { return s_bag.Value.MessageCategoriesProvider.Value; } }
		public static IMessageCategory CreateMessageCategory(Guid typeGuid) { return s_bag.Value.AnyMessageCategoryProvider.Create(typeGuid); }

		/// <summary>
		/// Lazy with a factory defaults to ExecutionAndPublication, so concurrent first accesses
		/// build a single bag. An exception thrown while injecting is cached and rethrown on every
		/// later access.
		/// </summary>
		static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(()=>new DependencyBag());
	}

	/// <summary>
	/// Holds the injected providers as properties, which are set only by the component model's
	/// injection.
	/// </summary>
	class DependencyBag : PELTELOR.ElreVia.Core.ComponentModel.IDependencyInjectable
	{
		/// <summary>
		/// Injection is driven by the runtime type, so the attributes on the properties below
		/// decide what gets filled before the constructor returns.
		/// </summary>
		public DependencyBag() { PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, this.GetType()); }
		public void InjectionComplete() { }

		[PELTELOR.ElreVia.Core.ComponentModel.InjectFrameForm] public PELTELOR.ElreVia.Core.ComponentModel.IWinFormWrapperProxy FrameFormProxy { get; private set; }
		[PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared=true)] public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IObjectManager> ObjectMgrProvider { get; private set; }
		[PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)] public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Messages.IMessageStorage> MessageStorageProvider { get; private set; }
		[PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)] public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.IEngine> EngineProvider { get; private set; }
		[PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)] public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21> LanguageModelMgrProvider { get; private set; }
		[PELTELOR.ElreVia.Core.ComponentModel.InjectMultipleInstances(Shared=true)] public PELTELOR.ElreVia.Core.ComponentModel.ISharedMultipleInstancesProvider<PELTELOR.ElreVia.ScriptEngine.IScriptDriverProjects> ScriptDriverProjectsProvider { get; private set; }
		[PELTELOR.ElreVia.Core.ComponentModel.InjectAnyTypeInformation] public PELTELOR.ElreVia.Core.ComponentModel.IAnyTypeInformation AnyTypeInformation { get; private set; }
		[PELTELOR.ElreVia.Core.ComponentModel.InjectMultipleInstances(Shared = true, Optional = true)] public ISharedMultipleInstancesProvider<IMessageCategory> MessageCategoriesProvider { get; private set; }
		/// <summary>
		/// Creates a message category for a given type Guid on demand, which serves
		/// CreateMessageCategory; MessageCategoriesProvider instead enumerates injected instances.
		/// </summary>
		[PELTELOR.ElreVia.Core.ComponentModel.InjectAnyInstance] public IAnyInstanceProvider<IMessageCategory> AnyMessageCategoryProvider { get; private set; }
	}
}
