/*
 * Gives this assembly static access to services that the component model's dependency injection
 * resolves. One DependencyBag is created lazily on the first use of any member. Its constructor
 * asks ComponentModel.Singleton to fill its provider properties. The public members then read
 * shared single instances from those providers, or create the set of initializers.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.ComponentModel;
using NextoSet;

namespace NextoVickie
{
    internal static class AP
    {
        public static INextoSetFactory NextoSetFactory
            => Bag.NextoSetFactoryProvider.Value;

        public static INextoSpecialModule NextoSpecialModule
            => LazyBag.Value.NextoSpecialModuleProvider.Value;

        private static DependencyBag Bag
            => LazyBag.Value;

        public static IEnumerable<IVickieSetDefinitionInitializer> CreateVickieInitializers()
            => Bag.VickieInitializersProvider.Create();

        private class DependencyBag : IDependencyInjectable
        {
            public DependencyBag()
                => ComponentModel.Singleton.InjectDependencies(this, GetType());

            [InjectMultipleInstances(Optional = true)]
            public IMultipleInstancesProvider<IVickieSetDefinitionInitializer> VickieInitializersProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<INextoSetFactory> NextoSetFactoryProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<INextoSpecialModule> NextoSpecialModuleProvider { get; private set; }

            public void InjectionComplete()
            {
            }
        }

        /// <summary>
        /// Lazy defaults to thread-safe creation, so injection runs once even when first calls are
        /// concurrent.
        /// </summary>
        private static readonly Lazy<DependencyBag> LazyBag = new Lazy<DependencyBag>(() => new DependencyBag());
    }
}
