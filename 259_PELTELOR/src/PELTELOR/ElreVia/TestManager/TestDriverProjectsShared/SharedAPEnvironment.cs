/*
 * Gives test-driver project code lazy, injected access to option storage. The first read of
 * OptionStorage builds the bag, whose constructor runs injection. Reset discards the bag, so the
 * next read injects again.
 */
using PELTELOR.ElreVia.TestManager.Storage;
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Project;
using PELTELOR.ElreVia.TestManager.Exceptions;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Factories;
using PELTELOR.ElreVia.TestManager.Inf;
using PELTELOR.ElreVia.TestManager.MessageService;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.ObjectsWin;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VersionCompatibilityManager;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.TestManager.Online;
using PELTELOR.ElreVia.ProjectArchive;
using PELTELOR.ElreVia.MessageServiceWin;

namespace PELTELOR.ElreVia.TestManager.TestDriverProjectsShared
{
    internal static class SharedAPEnvironment
    {
        /// <summary>
        /// Lazy&lt;T&gt; with only a factory runs injection once even with concurrent first reads,
        /// and caches any exception it throws until Reset replaces it.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        public static IOptionStorage OptionStorage { get { return s_bag.Value.OptionStorageProvider.Value; } }
        /// <summary>
        /// Only the next access after this builds a new bag; an OptionStorage reference taken
        /// earlier keeps pointing where it did.
        /// </summary>
        public static void Reset()
        {
            s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
        }
    }

    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Passing the runtime type lets the injector find the attributed property below.
            ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        void IDependencyInjectable.InjectionComplete()
        {
        }

        /// <summary>
        /// Injected as a shared single-instance provider, not marked optional.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }
    }
}
