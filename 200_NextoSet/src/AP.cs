/*
 * Gives the rest of the assembly static access to injected components. A private bag object asks
 * the component model to fill its properties when it is built. A Lazy holds that bag, so injection
 * runs once, on the first use of any member, not when the type loads. The two repository
 * properties return the shared single instances, and the three Create methods ask the matching
 * multiple-instance providers for their instances.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.DeviceObject;
using INDEPProvider = PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<NextoSet.INextoSetDefinitionRepository>;

namespace NextoSet {
	static class AP {
		class DependencyBag: IDependencyInjectable {
			public DependencyBag() {
				ComponentModel.Singleton.InjectDependencies(this, GetType());
			}

			[InjectSingleInstance(Shared = true)]
			public ISharedSingleInstanceProvider<IDeviceRepository> DeviceRepositoryProvider { get; private set; }
			[InjectMultipleInstances(Optional = true)]
			public IMultipleInstancesProvider<INextoSetDefinition> NextoPlcDefinitionProviders { get; private set; }
			[InjectMultipleInstances(Optional = true)]
			public IMultipleInstancesProvider<INextoSetDefinitionProvider> NextoPlcDefinitionProvideProviders { get; private set; }
			[InjectSingleInstance(Shared = true)]
			public INDEPProvider NextoSetDefinitionRepositoryProvider { get; private set; }
			[InjectMultipleInstances(Optional = true)]
			public IMultipleInstancesProvider<INextoTag> NextoTagsProviders { get; private set; }

			public void InjectionComplete() { }
		};

		/// <summary>
		/// With its default mode, Lazy&lt;T&gt; builds the bag only once, even when several threads
		/// ask for it at the same time.
		/// </summary>
		static readonly Lazy<DependencyBag> LazyBag = new Lazy<DependencyBag>(() => new());
		public static IDeviceRepository DeviceRepository => Bag.DeviceRepositoryProvider.Value;
		public static INextoSetDefinitionRepository NextoSetDefinitionRepo => Bag.NextoSetDefinitionRepositoryProvider.Value;
		static DependencyBag Bag => LazyBag.Value;

		public static IEnumerable<INextoSetDefinition> CreateNextoPlcDefinitions() {
			return LazyBag.Value.NextoPlcDefinitionProviders.Create();
		}

		public static IEnumerable<INextoSetDefinitionProvider> CreateNextoPlcDefinitionProviders() {
			return LazyBag.Value.NextoPlcDefinitionProvideProviders.Create();
		}

		public static IEnumerable<INextoTag> CreateNextoTags() {
			return LazyBag.Value.NextoTagsProviders.Create();
		}
	}
}
