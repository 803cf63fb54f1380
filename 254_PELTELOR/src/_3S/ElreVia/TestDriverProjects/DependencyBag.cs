/*
 * Collects the component providers that APEnvironment reads. The constructor hands the bag to the
 * component model's singleton, which fills the attributed properties; their private setters mean
 * nothing else in this class assigns them. Shared single-instance providers expose one common
 * object through Value. The specific-instance providers are chosen by the class identifier in
 * their attribute and hand out objects through Create.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ProjectArchive;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.VersionCompatibilityManager;

namespace PELTELOR.ElreVia.TestDriverProjects
{
	class DependencyBag: IDependencyInjectable
	{
		public DependencyBag()
		{
			// Passing GetType() lets injection read the attributes of the runtime type. The
			// auto-properties hold null until this call fills them.
			PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
		}
		
#region IDependencyInjectable Members
		/// <summary>
		/// Required by IDependencyInjectable; the bag has nothing to do once its properties are
		/// set, so the body is empty.
		/// </summary>
		public void InjectionComplete()
		{
		}
#endregion

		[PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
		public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.IEngine9> EngineProvider { get; private set; }

		[PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
		public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager> LanguageModelMgrProvider { get; private set; }

		/// <summary>
		/// This is the only attribute here with Optional = true, and APEnvironment exposes it as
		/// VersionCompatibilityManagerOrNull.
		/// </summary>
		[PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true, Optional = true)]
		public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<IVersionCompatibilityManager2> VersionCompatibilityManagerProvider { get; private set; }

		[PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
		public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Online.IOnlineManager> OnlineMgrProvider { get; private set; }

		[PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
		public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IObjectManager> ObjectMgrProvider { get; private set; }
		
		/// <summary>
		/// Each InjectSpecificInstance attribute below names one implementation by its class
		/// identifier string, so changing a string changes which component the matching Create call
		/// builds.
		/// </summary>
		[PELTELOR.ElreVia.Core.ComponentModel.InjectSpecificInstance("{47B44770-18B8-4f47-92CC-AD8DD6B5B1B9}")] // CLSID_CompactXmlArchiveWriter
		public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IArchiveWriter> CompactXmlArchiveWriterProvider { get; private set; }
		
		[PELTELOR.ElreVia.Core.ComponentModel.InjectSpecificInstance("{6F129F88-6420-403f-B776-7752427BD61F}")] // CLSID_CompactXmlArchiveReader
		public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IArchiveReader> CompactXmlArchiveReaderProvider { get; private set; }
		
		[PELTELOR.ElreVia.Core.ComponentModel.InjectSpecificInstance("{F23B52AD-F5EC-4785-BC13-F1FB7F998DB5}")] // CLSID_ProjectArchiveService
		public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<IProjectArchiveService> ProjectArchiveServiceProvider { get; private set; }
		
		[PELTELOR.ElreVia.Core.ComponentModel.InjectSpecificInstance("{085AFE48-C5D8-4ea5-AB0D-B35701FA6009}")] // CLSID_ProjectInfoObject
		public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<IProjectInfoObject> ProjectInfoObjectProvider { get; private set; }
		
		[PELTELOR.ElreVia.Core.ComponentModel.InjectSpecificInstance("{DB43064F-B11D-4294-B32A-900B2C21A333}")] // CLSID_ProjectInfoServices
		public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<IProjectInfoServices> ProjectInfoServicesProvider { get; private set; }
	}
}
