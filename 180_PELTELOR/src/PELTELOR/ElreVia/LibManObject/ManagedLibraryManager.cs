using System;
using System.Security.Cryptography;
using System.IO;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.ProjectInfoObject;

namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>
	/// Zentrale Komponente für Instanzen des LibraryManagers.
	/// </summary>
	[TypeGuid("{2846AD45-4AB1-4511-8FB7-FA0376C588D6}")]
	public partial class ManagedLibraryManager: IManagedLibraryManager10
	{
		/// <summary>
		/// Singleton der zugrunde liegende Klasse <see cref="UnderlyingManagedLibraryManager"/>,
		/// an welches alle Aufrufe weitergeleitet werden.
		/// </summary>
		private static UnderlyingManagedLibraryManager s_underlying;
		
		/// <summary>
		/// Konstruktor
		/// </summary>
		static ManagedLibraryManager()
		{
		
			// Singleton von UnderlyingManagedLibraryManager erzeugen
			s_underlying = new UnderlyingManagedLibraryManager();
			// Runs once per AppDomain, before the first instance or static member is used, so the
			// blacklisted libraries are quarantined before any caller can reach the repositories.
			// A null callback means no progress is reported during this start-up pass.
			s_underlying.MoveBlacklistLibrariesIntoQuarantine(null);
		
		}

		/// <summary>
		/// Konstruktor
		/// </summary>
		public ManagedLibraryManager()
		{
			// Eventhandler anlegen
			s_underlying.Installed += new EventHandler<GlobalManagedLibraryEventArgs>(this.HandleInstalled);
			// Every instance subscribes to the shared static singleton, and nothing here
			// unsubscribes. The singleton therefore keeps each instance reachable for its whole
			// lifetime, and every instance created re-raises each notification to its own
			// listeners.
			s_underlying.Uninstalled += new EventHandler<GlobalManagedLibraryEventArgs>(this.HandleUninstalled);
		}

		/// <summary>
		/// Save library With Binary format and required dependencies
		/// </summary>
		/// <param name="stPath">Dateipfad</param>
		/// <param name="profile">Profil</param>
		/// <param name="reporter">Reporter</param>
		public void SavePrimaryProjectAsCompiledLibrary(string stPath, Profile profile, 
			IArchiveReporter reporter)
		{
			// All instances share one static underlying manager, so this class holds no state of
			// its own. Repositories, mappings and categories changed through any instance are
			// visible through all of the others.
			s_underlying.SavePrimaryProjectAsCompiledLibrary(stPath, profile, reporter);
		}
		
		/// <summary>
		/// Save library With Binary format and required dependencies
		/// </summary>
		/// <param name="stPath">Dateipfad</param>
		/// <param name="profile">Profil</param>
		/// <param name="reporter">Reporter</param>
		/// <param name="strongName">Strongname</param>
		public void SavePrimaryProjectAsCompiledLibrary(string stPath, Profile profile, 
			IArchiveReporter reporter, RSA strongName)
		{
			// The RSA key signs the saved library. A key from LoadStrongNameFile or a newly
			// created strong-name file can be passed here.
			s_underlying.SavePrimaryProjectAsCompiledLibrary(stPath, profile, reporter, strongName);
		}
		
		/// <summary>
		/// Create Strongname File
		/// </summary>
		/// <param name="path">Pfad</param>
		public void CreateStrongNameFile(string path)
		{
			s_underlying.CreateStrongNameFile(path);
		}

		/// <summary>
		/// Load strongname File
		/// </summary>
		/// <param name="path">Pfad</param>
		/// <returns>Rückgabewert</returns>
		public RSA LoadStrongNameFile(string path)
		{
			return s_underlying.LoadStrongNameFile(path);
		}
		
		/// <summary>
		/// Get public key token string (similar to .NET-Assemblies)
		/// </summary>
		/// <param name="strongName">Strongname</param>
		/// <returns>Rückgabewert</returns>
		public string GetPublicKeyToken(RSA strongName)
		{
			// The token is derived from the public part of the given key. The same key always
			// yields the same token, which identifies the library's signer.
			return s_underlying.GetPublicKeyToken(strongName);
		}
		
		/// <summary>
		/// Save library in legacy format
		/// </summary>
		/// <param name="stPath">Dateipfad</param>
		public void SavePrimaryProjectAsCompiledLibraryInLegacyFormat(string stPath)
		{
			s_underlying.SavePrimaryProjectAsCompiledLibraryInLegacyFormat(stPath);
		}
			
		/// <summary>
		/// Save library in new Binary format and required dependencies
		/// </summary>
		/// <param name="stPath">Filepath</param>
		public void SavePrimaryProjectAsCompiledLibrary(string stPath)
		{
			s_underlying.SavePrimaryProjectAsCompiledLibrary(stPath);
		}

		/// <summary>
		/// Returns the mapping sources of the library mapper
		/// </summary>
		public string[] GetLibraryMappingSources()
		{
			return s_underlying.GetLibraryMappingSources();
		}

		/// <summary>
		/// Returns the with <paramref name="stMappingSource"/> assigned
		/// library mapping target for the location of the Managed Libraries.
		/// </summary>
		public bool GetLibraryMappingTarget(string stMappingSource, out string stMappingTarget)
		{
			// The bool result reports whether a target is assigned to the source. Check it before
			// using the out value.
			return s_underlying.GetLibraryMappingTarget(stMappingSource, out stMappingTarget);
		}

		/// <summary>
		/// Sets the with stMappingSource assigned  library mapping target for the location
		/// of the Managed Libraries.
		/// If another target for a Source already exists, it will be overwritten.
		/// </summary>
		public void SetLibraryMappingTarget(string stMappingSource, string stMappingTarget)
		{
			// An existing target for the same source is overwritten, as the summary states, so
			// calling this twice leaves only the last target.
			s_underlying.SetLibraryMappingTarget(stMappingSource, stMappingTarget);
		}

		/// <summary>
		/// Removes the with stMappingSource assigned library mapping target for the location
		/// of the Managed Libraries.
		/// </summary>
		public void RemoveLibraryMappingTarget(string stMappingSource)
		{
			s_underlying.RemoveLibraryMappingTarget(stMappingSource);
		}

		/// <summary>
		/// Returns a library category given its id. If no category with the given id
		/// is found, null is returned.
		/// </summary>
		public ILibraryCategory GetLibraryCategory(Guid categoryId)
		{
			return s_underlying.GetLibraryCategory(categoryId);
		}

		/// <summary>
		/// Returns an array of all library categories. If <paramref name="bTopLevelOnly"/>
		/// is true, only top level categories are returned. Otherwise, child
		/// categories are returned too.
		/// </summary>
		public ILibraryCategory[] GetAllLibraryCategories(bool bTopLevelOnly)
		{
			return s_underlying.GetAllLibraryCategories(bTopLevelOnly);
		}

		/// <summary>
		/// Returns the actual amount of library repositories.
		/// </summary>
        public int RepositoryCount
        {
            get
            {
                return s_underlying.RepositoryCount;
            }
        }

		/// <summary>
		/// Returns the library repository with a defined Index.
		/// </summary>
		public IManagedLibraryRepository GetRepository(int nIndex)
		{
			return s_underlying.GetRepository(nIndex);
		}

		/// <summary>
		/// Returns all with the actual Library Manager assigned managed library repositories.
		/// </summary>
		public IManagedLibraryRepository[] GetAllRepositories()
		{
			return s_underlying.GetAllRepositories();
		}

		/// <summary>
		/// Returns the index of a libraryr repository that is assigend with the actual library manager.
		/// </summary>
		public int FindRepository(IManagedLibraryRepository repos)
		{
			return s_underlying.FindRepository(repos);
		}

		/// <summary>
		/// Creates and registeres a new Managed Library Repository in this library manager.
		/// </summary>
		public IManagedLibraryRepository InsertRepository(int nIndex, string stRootFolder, string stName)
		{
			return s_underlying.InsertRepository(nIndex, stRootFolder, stName);
		}

		/// <summary>
		/// Inserts an existing Managed Library Repository in this library manager.
		/// </summary>
		public void InsertRepository(int nIndex, IManagedLibraryRepository repos)
		{
			s_underlying.InsertRepository(nIndex, repos);
		}

		/// <summary>
		/// Removes a Managed Library Repository from this library manager and if bDestroy is
		/// true delets the corresponding physical folder that might contain Managed Libraries.
		/// </summary>
		public void RemoveRepository(IManagedLibraryRepository repos, bool bDestroy)
		{
			// When bDestroy is true, the repository's physical folder is deleted along with any
			// libraries it contains. When it is false, the repository is only unregistered.
			s_underlying.RemoveRepository(repos, bDestroy);
		}

		/// <summary>
		/// Moves a Library Repository to a new Index.
		/// </summary>
		public void MoveRepository(IManagedLibraryRepository repos, int nNewIndex)
		{
			// Repositories are held in order by index, and FindRepository and GetRepository follow
			// that order after the move.
			s_underlying.MoveRepository(repos, nNewIndex);
		}

		/// <summary>
		/// Return the amount of Libraries assigned to a repository.
		/// </summary>
		public int GetLibraryCount(IManagedLibraryRepository repos)
		{
			return s_underlying.GetLibraryCount(repos);
		}

		/// <summary>
		/// Returns the ManagedLibrary in repository with given display name.
		/// </summary>
		public IManagedLibrary GetLibrary(IManagedLibraryRepository repos, string stDisplayName)
		{
			return s_underlying.GetLibrary(repos, stDisplayName);
		}
		
		/// <summary>
		/// Returns all IManagedLibrary instances of the given repository
		/// </summary>
		public IManagedLibrary[] GetAllLibraries(IManagedLibraryRepository repos)
		{
			return s_underlying.GetAllLibraries(repos);
		}

		/// <summary>
		/// Installs the library at <paramref name="stPath"/> into the given repository
		/// and returns the Managed Library.
		/// </summary>
		public IManagedLibrary InstallLibrary(IManagedLibraryRepository repos, string stPath, 
			bool bOverwrite)
		{
			// Installed is raised through the singleton once the installation succeeds, and every
			// instance forwards it.
			return s_underlying.InstallLibrary(repos, stPath, bOverwrite);
		}

		/// <summary>
		/// Installs the library at <paramref name="stPath"/> into the given repository.
		/// <paramref name="queryOverwriteCallback"/> decides about overwriting.
		/// </summary>
		public IManagedLibrary InstallLibrary(IManagedLibraryRepository repos, string stPath,
			Func<bool> queryOverwriteCallback)
		{
			// Overwriting is decided by the callback. This lets the caller ask the user only when
			// a conflicting library actually exists.
			return s_underlying.InstallLibrary(repos, stPath, queryOverwriteCallback);
		}

		/// <summary>
		/// Uninstalls a Library from a Library Repository.
		/// </summary>
		public void UninstallLibrary(IManagedLibraryRepository repos, IManagedLibrary managedLibrary)
		{
			// Uninstalled is raised through the singleton once the uninstall succeeds, and every
			// instance forwards it.
			s_underlying.UninstallLibrary(repos, managedLibrary);
		}

		/// <summary>
		/// Searches the repositories for a managed library with given display name.
		/// </summary>
		public IManagedLibrary FindLibrary(string stDisplayName, out IManagedLibraryRepository repos)
		{
			return s_underlying.FindLibrary(stDisplayName, out repos);
		}

		/// <summary>
		/// Searches the repositories for a managed library with given display name,
		/// using the given resolution context.
		/// </summary>
		public IManagedLibrary FindLibrary(ILibraryResolutionContext ctx, string displayName, out IManagedLibraryRepository repos)
		{
			// The resolution context comes from CreateResolutionContext and decides how display
			// names are resolved across repositories.
			return s_underlying.FindLibrary(ctx, displayName, out repos);
		}

		/// <summary>
		/// Returns an array of all known Libraries.
		/// </summary>
		public IManagedLibrary[] GetAllLibraries(bool bExcludeShadowedLibs)
		{
			return s_underlying.GetAllLibraries(bExcludeShadowedLibs);
		}

		/// <summary>
		/// Returns Library file path
		/// </summary>
		/// <param name="managedLibrary">Bibliothek</param>
		public string GetFilePath(IManagedLibrary managedLibrary)
		{
			return s_underlying.GetFilePath(managedLibrary);
		}

		/// <summary>
		/// Checks the consistency of a repository. Inconsitencies are reported in
		/// <paramref name="messages"/>.
		/// </summary>
		public bool CheckConsistency(IManagedLibraryRepository repos, out string[] messages)
		{
			return s_underlying.CheckConsistency(repos, out messages);
		}

		/// <summary>
		/// Checks the consistency of a repository folder. Inconsitencies are reported in
		/// <paramref name="messages"/>.
		/// </summary>
		public bool CheckConsistency(string stRootFolder, out string[] messages)
		{
			return s_underlying.CheckConsistency(stRootFolder, out messages);
		}
		
		/// <summary>
		/// Singleton instance of the underlying Library Manager implementation
		/// </summary>
		internal static UnderlyingManagedLibraryManager Singleton
		{
			get
			{
				// Internal access to the same object that all public members forward to. Calls
				// made through it affect every ManagedLibraryManager instance, because they share
				// one underlying state.
				return s_underlying;
			}
		}

		/// <summary>
		/// Provides access to the library profile manager.
		/// </summary>
		public ILibraryProfileManager LibraryProfileMgr
		{
			get
			{
				return s_underlying.LibraryProfileMgr;
			}
		}

		/// <summary>
		/// Returns an ILibraryBrowser instance
		/// </summary>
		public ILibraryBrowser GetLibraryBrowser(IProgressCallback callback)
		{
			return s_underlying.GetLibraryBrowser(callback);
		}

		/// <summary>
		/// Returns an ILibraryBrowser instance
		/// </summary>
		/// <param name="callback">Progress callback</param>
		/// <param name="newestVersionsOnly">Only newest versions of each library are included</param>
		public ILibraryBrowser GetLibraryBrowser(IProgressCallback callback, bool newestVersionsOnly)
		{
			return s_underlying.GetLibraryBrowser(callback, newestVersionsOnly);
		}

		/// <summary>
		/// Moves all black listed libraries into the quarantine. The callback parameter
		/// is optional and can be null.
		/// Returns the file names that have been moved into quarantine.
		/// </summary>
		public string[] MoveBlacklistLibrariesIntoQuarantine(IProgressCallback callback)
		{
			// This call can be repeated after start-up, for example with a progress callback. The
			// returned array lists only the files moved during this call.
			return s_underlying.MoveBlacklistLibrariesIntoQuarantine(callback);
		}
		
		/// <summary>
		/// Occurs after successfully installing a ManagedLibrary
		/// </summary>
		public event EventHandler<GlobalManagedLibraryEventArgs> Installed;

		/// <summary>
		/// Occurs when a ManagedLibrary has been uninstalled successfully
		/// </summary>
		public event EventHandler<GlobalManagedLibraryEventArgs> Uninstalled;

		/// <summary>
		/// Begins a compound operation on the given repository.
		/// </summary>
		public void BeginCompoundOperation(IManagedLibraryRepository repos)
		{
			// Each Begin must be matched by an EndCompoundOperation on the same repository. Use
			// IsInCompoundOperation to query whether one is active.
			s_underlying.BeginCompoundOperation(repos);
		}

		/// <summary>
		/// Ends a started CompoundOperation (BeginCompoundOperation).
		/// </summary>
		public void EndCompoundOperation(IManagedLibraryRepository repos)
		{
			s_underlying.EndCompoundOperation(repos);
		}

		/// <summary>
		/// Returns whether the given repository is in a compound operation.
		/// </summary>
		public bool IsInCompoundOperation(IManagedLibraryRepository repos)
		{
			return s_underlying.IsInCompoundOperation(repos);
		}

		/// <summary>
		/// Raises the <see cref="Installed"/> event.
		/// </summary>
		protected virtual void OnInstalled(GlobalManagedLibraryEventArgs e)
		{
			// If no listener is attached, the event field is null and the notification is dropped.
			// Overrides of this method should keep the null check or call the base implementation.
			if (Installed != null)
			{
				// The delegate is read twice, once for the check and once for the call. A listener
				// removed on another thread between the two reads could leave the field null at
				// the point of the call.
				Installed(this, e);
			}
		}
		
		/// <summary>
		/// Raises the <see cref="Uninstalled"/> event.
		/// </summary>
		protected virtual void OnUninstalled(GlobalManagedLibraryEventArgs e)
		{
			if (Uninstalled != null)
			{
				Uninstalled(this, e);
			}
		}
		
		/// <summary>
		/// Methode zum Werfen des Events Installed
		/// </summary>
		private void HandleInstalled(object sender, GlobalManagedLibraryEventArgs e)
		{
			// The singleton is the sender of the underlying event. This instance passes itself on
			// as the sender, so listeners see the object they subscribed to, and the event args
			// are forwarded unchanged.
			OnInstalled(e);
		}

		/// <summary>
		/// Methode zum Werfen des Events Uninstalled
		/// </summary>
		private void HandleUninstalled(object sender, GlobalManagedLibraryEventArgs e)
		{
			OnUninstalled(e);
		}

        #region IManagedLibraryManager8 Members

        /// <summary>
        /// Creates a Library Resolution Context. This object is used to resolve library
        /// names across repositories.
        /// For details on how library resolution works see ILibraryResolutionContext.
        /// </summary>
        public ILibraryResolutionContext CreateResolutionContext()
        {
            return s_underlying.CreateResolutionContext();
        }

        #endregion

        #region IManagedLibraryManager9 Members

        /// <summary>
        /// Documentation provider.
        /// </summary>
        public ILibraryDocumentationProvider DocumentationProvider
        {
            get { return s_underlying.DocumentationProvider; }
        }

        #endregion
    }

}
