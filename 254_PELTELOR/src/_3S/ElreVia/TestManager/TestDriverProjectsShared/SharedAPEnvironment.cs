/*
 * Exposes the option storage through a lazily built shared DependencyBag.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.ProjectArchive;
using PELTELOR.ElreVia.TestManager.TestDriverProjectsShared;
using PELTELOR.ElreVia.VersionCompatibilityManager;

namespace PELTELOR.ElreVia.TestManager.TestDriverProjectsShared
{
	internal static class SharedAPEnvironment
	{
		static System.Lazy<DependencyBag> s_bag = new System.Lazy<DependencyBag>(() => { return new DependencyBag(); });

		public static IOptionStorage OptionStorage
		{
			get             { return s_bag.Value.OptionStorageProvider.Value; }
		}

		public static void Reset()
		{
			// Swaps in a fresh Lazy, so the next OptionStorage read builds a new bag and injects
			// again. Storage objects already handed out are not changed.
			s_bag = new System.Lazy<DependencyBag>(() => { return new DependencyBag(); });
		}
	}
}
