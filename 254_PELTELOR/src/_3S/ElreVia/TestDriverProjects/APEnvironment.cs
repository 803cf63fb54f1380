/*
 * Gives the test driver static access to engine services. Each property reads a shared instance
 * from one lazily built DependencyBag. Each Create method instead asks the bag's provider for an
 * object through Create, rather than reading a cached Value. Nothing is resolved until a member is
 * first used.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ProjectArchive;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.TestDriverProjects;
using PELTELOR.ElreVia.TestManager.TestDriverProjectsShared;
using PELTELOR.ElreVia.VersionCompatibilityManager;

namespace PELTELOR.ElreVia.TestDriverProjects
{
	static class APEnvironment
	{
		/// <summary>
		/// The bag is built when any member is first used. Lazy's default mode runs the
		/// DependencyBag constructor, and so the injection, at most once even with concurrent
		/// callers.
		/// </summary>
		static System.Lazy<DependencyBag> s_bag = new System.Lazy<DependencyBag>(() => { return new DependencyBag(); });

		public static IEngine9 Engine
		{
			get { return s_bag.Value.EngineProvider.Value; }
		}

		public static IProjects4 ProjectsOrNull
		{
			// The as-cast yields null when the engine's Projects object does not implement
			// IProjects4, so callers must test the result.
			get { return Engine.Projects as IProjects4; }
		}

		public static ILanguageModelManager LanguageModelMgr
		{
			get { return s_bag.Value.LanguageModelMgrProvider.Value; }
		}

		public static IVersionCompatibilityManager2 VersionCompatibilityManagerOrNull
		{
			get { return s_bag.Value.VersionCompatibilityManagerProvider.Value; }
		}

		public static IOnlineManager OnlineMgr
		{
			get { return s_bag.Value.OnlineMgrProvider.Value; }
		}

		public static IObjectManager ObjectMgr
		{
			get { return s_bag.Value.ObjectMgrProvider.Value; }
		}

		public static IArchiveWriter CreateCompactXmlArchiveWriter()
		{
			return s_bag.Value.CompactXmlArchiveWriterProvider.Create();
		}
		public static IArchiveReader CreateCompactXmlArchiveReader()
		{
			return s_bag.Value.CompactXmlArchiveReaderProvider.Create();
		}

		public static IProjectArchiveService CreateProjectArchiveService()
		{
			return s_bag.Value.ProjectArchiveServiceProvider.Create();
		}

		public static IProjectInfoObject CreateProjectInfoObject()
		{
			return s_bag.Value.ProjectInfoObjectProvider.Create();
		}

		public static IProjectInfoServices CreateProjectInfoServices()
		{
			return s_bag.Value.ProjectInfoServicesProvider.Create();
		}
	}
}
