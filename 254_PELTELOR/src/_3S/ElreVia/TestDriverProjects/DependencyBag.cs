using _3S.ElreVia.Core;
using _3S.ElreVia.Core.ComponentModel;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.ProjectArchive;
using _3S.ElreVia.ProjectInfoObject;
using _3S.ElreVia.VersionCompatibilityManager;

namespace _3S.ElreVia.TestDriverProjects
{
	/// <summary>
	/// Holds the injected service providers; APEnvironment builds it lazily on first access, so
	/// injection runs only when a service is first needed.
	/// </summary>
	class DependencyBag: IDependencyInjectable
	{
		public DependencyBag()
		{
			_3S.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
		}
		
#region IDependencyInjectable Members
		public void InjectionComplete()
		{
		}
#endregion

		[_3S.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
		public _3S.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<_3S.ElreVia.Core.IEngine9> EngineProvider { get; private set; }

		[_3S.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
		public _3S.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<_3S.ElreVia.Core.LanguageModel.ILanguageModelManager> LanguageModelMgrProvider { get; private set; }

		/// <summary>
		/// Optional, so dependency injection does not fail when no version compatibility manager is
		/// registered.
		/// </summary>
		[_3S.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true, Optional = true)]
		public _3S.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<IVersionCompatibilityManager2> VersionCompatibilityManagerProvider { get; private set; }

		[_3S.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
		public _3S.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<_3S.ElreVia.Core.Online.IOnlineManager> OnlineMgrProvider { get; private set; }

		[_3S.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
		public _3S.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<_3S.ElreVia.Core.Objects.IObjectManager> ObjectMgrProvider { get; private set; }
		
		/// <summary>
		/// These providers are bound to a specific class ID rather than found by interface, and are
		/// not marked as shared.
		/// </summary>
		[_3S.ElreVia.Core.ComponentModel.InjectSpecificInstance("{47B44770-18B8-4f47-92CC-AD8DD6B5B1B9}")] // CLSID_CompactXmlArchiveWriter
		public _3S.ElreVia.Core.ComponentModel.ISingleInstanceProvider<_3S.ElreVia.Core.Objects.IArchiveWriter> CompactXmlArchiveWriterProvider { get; private set; }
		
		[_3S.ElreVia.Core.ComponentModel.InjectSpecificInstance("{6F129F88-6420-403f-B776-7752427BD61F}")] // CLSID_CompactXmlArchiveReader
		public _3S.ElreVia.Core.ComponentModel.ISingleInstanceProvider<_3S.ElreVia.Core.Objects.IArchiveReader> CompactXmlArchiveReaderProvider { get; private set; }
		
		[_3S.ElreVia.Core.ComponentModel.InjectSpecificInstance("{F23B52AD-F5EC-4785-BC13-F1FB7F998DB5}")] // CLSID_ProjectArchiveService
		public _3S.ElreVia.Core.ComponentModel.ISingleInstanceProvider<IProjectArchiveService> ProjectArchiveServiceProvider { get; private set; }
		
		[_3S.ElreVia.Core.ComponentModel.InjectSpecificInstance("{085AFE48-C5D8-4ea5-AB0D-B35701FA6009}")] // CLSID_ProjectInfoObject
		public _3S.ElreVia.Core.ComponentModel.ISingleInstanceProvider<IProjectInfoObject> ProjectInfoObjectProvider { get; private set; }
		
		[_3S.ElreVia.Core.ComponentModel.InjectSpecificInstance("{DB43064F-B11D-4294-B32A-900B2C21A333}")] // CLSID_ProjectInfoServices
		public _3S.ElreVia.Core.ComponentModel.ISingleInstanceProvider<IProjectInfoServices> ProjectInfoServicesProvider { get; private set; }
	}
}
