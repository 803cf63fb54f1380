// Written for this build: 184's access to the host services it uses (the part's generated APEnvironment was not shipped).
namespace PELTELOR.ElreVia.ProjectArchive
{
    using System;
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;

    /// <exclude/>
    static class APEnvironment
    {
        public static IEngine3 Engine
        {
            get { return s_bag.Value.EngineProvider.Value; }
        }

        public static IObjectManager ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        /// <summary>Every archive category the program has loaded.</summary>
        public static IEnumerable<IProjectArchiveCategory> ProjectArchiveCategories
        {
            get { return s_bag.Value.ProjectArchiveCategoriesProvider.Value; }
        }

        /// <summary>Creates the archive category of the type guid; throws when no loaded category has it.</summary>
        public static IProjectArchiveCategory CreateProjectArchiveCategory(Guid typeGuid)
        {
            IProjectArchiveCategory category = s_bag.Value.AnyProjectArchiveCategoryProvider.TryCreate(typeGuid);
            if (category == null)
                throw new ArgumentException("No project archive category has the type guid " + typeGuid.ToString("B") + ".", nameof(typeGuid));
            return category;
        }

        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }
}
