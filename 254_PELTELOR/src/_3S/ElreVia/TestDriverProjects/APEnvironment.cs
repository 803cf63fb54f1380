using System;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.ComponentModel;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.ProjectArchive;
using _3S.ElreVia.ProjectInfoObject;
using _3S.ElreVia.TestDriverProjects;
using _3S.ElreVia.TestManager.TestDriverProjectsShared;
using _3S.ElreVia.VersionCompatibilityManager;

namespace _3S.ElreVia.TestDriverProjects
{
	static class APEnvironment
	{
		static System.Lazy<DependencyBag> s_bag = new System.Lazy<DependencyBag>(() => { return new DependencyBag(); });

		public static IEngine9 Engine
		{
			get { return s_bag.Value.EngineProvider.Value; }
		}

		public static IProjects4 ProjectsOrNull
		{
			// Null when the engine's projects object does not implement IProjects4.
			get { return Engine.Projects as IProjects4; }
		}

		public static ILanguageModelManager LanguageModelMgr
		{
			get { return s_bag.Value.LanguageModelMgrProvider.Value; }
		}

		public static IVersionCompatibilityManager2 VersionCompatibilityManagerOrNull
		{
			// Its provider is injected as optional, so callers must be ready for no version
			// compatibility manager.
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

		/// <summary>
		/// The Create methods call Create on providers bound to a specific class ID, unlike the
		/// shared Value properties above.
		/// </summary>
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
