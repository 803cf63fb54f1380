using System;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.ComponentModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Core.Options;
using _3S.ElreVia.ProjectArchive;
using _3S.ElreVia.TestManager.TestDriverProjectsShared;
using _3S.ElreVia.VersionCompatibilityManager;

namespace _3S.ElreVia.TestManager.TestDriverProjectsShared
{
	/// <summary>
	/// Static holder for shared IDE services used by the test driver projects.
	/// </summary>
	internal static class SharedAPEnvironment
	{
		static System.Lazy<DependencyBag> s_bag = new System.Lazy<DependencyBag>(() => { return new DependencyBag(); });

		public static IOptionStorage OptionStorage
		{
			get             { return s_bag.Value.OptionStorageProvider.Value; }
		}

		public static void Reset()
		{
			// Replacing the lazy bag makes the next access build a new DependencyBag and inject
			// its dependencies again; earlier instances are not reused.
			s_bag = new System.Lazy<DependencyBag>(() => { return new DependencyBag(); });
		}
	}
}
