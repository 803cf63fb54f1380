/*
 * Exposes the language model manager, a log wrapper and the object manager as static properties
 * that all read from one lazily built DependencyBag. Building the bag asks the component model to
 * inject its three shared providers, so the first property read triggers the injection and
 * Initialize has nothing to do.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.ComponentModel;
using PelreLin.FenlaRex.Core.Interface.Services;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using System;

namespace PelreLin.FenlaRex.HarmonyHub
{
	internal static class APEnvironment
	{
		public static void Initialize()
		{}

		public static ILanguageModelManager LanguageModelMgr
		{
			get
			{
				return s_bag.Value.LanguageModelMgrProvider.Value;
			}
		}


		public static ILogWrapper LogWrapper
		{
			get
			{
				// Calls Create on the factory at every read instead of keeping a wrapper.
				return s_bag.Value.LogWrapperFactory.Value.Create();
			}
		}

		public static IObjectManager20 ObjectMgr
		{
			get
			{
				return s_bag.Value.ObjectMgrProvider.Value;
			}
		}

		private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => { return new DependencyBag(); });
	}

	internal class DependencyBag : IDependencyInjectable
	{
		public DependencyBag()
		{
			ComponentModel.Singleton.InjectDependencies(this, GetType());
		}
		public void InjectionComplete()
		{

		}

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILogWrapperFactory> LogWrapperFactory { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManager20> ObjectMgrProvider { get; private set; }

	}
}
