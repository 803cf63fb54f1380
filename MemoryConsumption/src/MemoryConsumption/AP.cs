// Missing vendor code (namespace MemoryConsumption: the part's access point to the host's services), written for this
// build with only the members that part 195 uses; not the vendor's own file. Compiled into 195_MemoryConsumption.
using System;
using System.Collections.Generic;
using NextoSet;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace MemoryConsumption
{
    /// <summary>
    /// The host's services and the memory-consumption constraints of the other plug-ins; the constraints are
    /// injected once, on first use.
    /// </summary>
    internal static class AP
    {
        class DependencyBag : IDependencyInjectable
        {
            public DependencyBag()
            {
                ComponentModel.Singleton.InjectDependencies(this, GetType());
            }

            /// <summary>Optional: with no plug-in that supplies a constraint, the provider creates none.</summary>
            [InjectMultipleInstances(Optional = true)]
            public IMultipleInstancesProvider<IMemoryConsumptionConstraint> MemoryConsumptionConstraintProviders { get; private set; }

            public void InjectionComplete() { }
        }

        static readonly Lazy<DependencyBag> LazyBag = new Lazy<DependencyBag>(() => new DependencyBag());

        public static ILanguageModelManager LanguageModelMgr
        {
            get { return ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>(); }
        }

        public static IProject PrimaryProject
        {
            get { return ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects.PrimaryProject; }
        }

        /// <summary>The constraints that the plug-ins register; created anew on each access.</summary>
        public static IEnumerable<IMemoryConsumptionConstraint> MemoryConsumptionConstraints
        {
            get { return LazyBag.Value.MemoryConsumptionConstraintProviders.Create(); }
        }

        /// <summary>The set of every controller family of the system (all tags).</summary>
        public static INextoSet NextoSystem
        {
            get { return ComponentManager.Singleton.GetSystemInstance<INextoSetRepository>().GetNextoSet<INextoTag>(); }
        }
    }
}
