/*
 * Gives the rest of the assembly static access to the engine, the object helper and the object
 * manager. The three providers are injected into a private bag that is created lazily, so nothing
 * is resolved until a property is first read. EditorHelper and ValueParser are not injected; they
 * are reached through the object helper.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using CdsObjectsHelper.Devices;
using CdsObjectsHelper.Editors;
using CodeDependency;


namespace CdsObjectsHelper
{
	internal static partial class AP
	{
		#region Instance (DependencyBag)

		private class DependencyBag : IDependencyInjectable
		{
			[InjectSingleInstance(Shared = true)]
			public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

			[InjectSingleInstance(Shared = true)]
			public ISharedSingleInstanceProvider<IObjectHelper> ObjectHelperProvider { get; private set; }

			[InjectSingleInstance(Shared = true)]
			public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }


			public void InjectionComplete()
			{ }
		}


		/// <summary>
		/// Created once for the type; the bag and its injected providers are built on the first
		/// read of Bag.
		/// </summary>
		private static readonly ILazy<DependencyBag> LazyBag = DependencyManager.Create<DependencyBag>();

		private static DependencyBag Bag => LazyBag.Value;

		#endregion Instance (DependencyBag)


		public static IEditorHelper EditorHelper => ObjectHelper.Editor;

		public static IEngine Engine => Bag.EngineProvider.Value;

		public static IObjectHelper ObjectHelper => Bag.ObjectHelperProvider.Value;

		public static IObjectManager ObjectMgr => Bag.ObjectMgrProvider.Value;

		public static IValueParser ValueParser => ObjectHelper.ValueParser;
	}
}
