using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using System.Security.Cryptography;
using System.Xml;

using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.ApplicationObjectService;
using PELTELOR.ElreVia.Compression.Zip;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject.Properties;
using PELTELOR.ElreVia.LibraryLoaderService;
using PELTELOR.ElreVia.CodeMeter;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManObject
{
	#region Class UnderlyingManagedLibraryManager

	/// <summary>
	/// Global interface to the Library Manager.
	/// </summary>
	internal partial class UnderlyingManagedLibraryManager : IManagedLibraryManager10
	{
		#region Construction etc.

		/// <summary>
		/// Creates a new instance of the UnderlyingManagedLibraryManager class.
		/// </summary>
		public UnderlyingManagedLibraryManager()
		{
			// Prepare the list of repositories; the system repository is added if it is missing
			_repositories = OptionsHelper.Repositories;
			bool bHaveGlobalSystemRepository = false;
			foreach (AbstractManagedLibraryRepository repos in _repositories)
			{
				if (repos is SystemManagedLibraryRepository)
				{
					bHaveGlobalSystemRepository = true;
					break;
				}
			}
			// The system repository is appended at the end when missing. Being last, it loses ties
			// in FindLibrary and is shadowed by earlier repositories in GetAllLibraries.
			if (!bHaveGlobalSystemRepository)
				_repositories.Add(new SystemManagedLibraryRepository());

			// Do the consistency check (that verifies that the directory and the installed libraries are consistent).
			// That check is done only once per process.
			if (!s_bConsistencyChecked)
			{
				// The flag is set before the check runs, so a failing or throwing check is not
				// repeated by later instances in the same process.
				s_bConsistencyChecked = true;
				foreach (AbstractManagedLibraryRepository repos in _repositories)
				{
					string[] as_messages;

					bool b_ok = repos.CheckConsistency(out as_messages);
					// A warning needs both a failed check and at least one message. A failure
					// without messages stays silent.
					if (!b_ok && as_messages != null && as_messages.Length > 0)
					{
						String s_urgs = String.Format((string)APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ConsistencyCheckFailed1"), repos.Name, repos.RootFolder);
						String s_gehts = (string)APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ConsistencyCheckFailed2");

						// Only mention the first ten problems
						LStringBuilder sb = new LStringBuilder();

						sb.Append(s_urgs);
						sb.Append(Environment.NewLine);
						sb.Append(Environment.NewLine);
						// At most ten problems are listed. Example: 14 messages give 10 bullet
						// lines and one "<...>" line.
						for (int i = 0; i < Math.Min(as_messages.Length, 10); i++)
						{
							sb.Append("• ");    // U+2022 BULLET
							sb.Append(as_messages[i]);
							sb.Append(Environment.NewLine);
						}
						if (as_messages.Length > 10)
						{
							sb.Append("<...>");
							sb.Append(Environment.NewLine);
						}
						sb.Append(Environment.NewLine);
						sb.Append(s_gehts);

						APEnvironment.MessageService.Warning(sb.ToString(), "ConsistencyCheckFailed");
					}
				}
			}

			// Hook notifications from InterprocessReliableRepository 
			Common.InterprocessReliableRepositoryEvents.Installed += new EventHandler<ReliableRepositoryEventArgs>(HandleInstalled);
			Common.InterprocessReliableRepositoryEvents.Uninstalled += new EventHandler<ReliableRepositoryEventArgs>(HandleUninstalled);
			Common.DongleWatcher.Changed += HandleDongleChanged;
		}

		#endregion

		#region Repository list management interface

		/// <summary>
		/// Gets the number of repositories configured.
		/// </summary>
		public int RepositoryCount
		{
			get { return _repositories.Count; }
		}

		/// <summary>
		/// Gets a repository by index.
		/// </summary>
		/// <param name="nIndex">The 0-based index of the repository to return.</param>
		/// <returns>The repository at the index given.</returns>
		public IManagedLibraryRepository GetRepository(int nIndex)
		{
			return (IManagedLibraryRepository)_repositories[nIndex];
		}

		/// <summary>
		/// Gets all managed library repositories.
		/// </summary>
		/// <returns>An array of all managed library repositories.</returns>
		public IManagedLibraryRepository[] GetAllRepositories()
		{
			IManagedLibraryRepository[] arrRepositories = new IManagedLibraryRepository[_repositories.Count];
			_repositories.CopyTo(arrRepositories);
			return arrRepositories;
		}

		/// <summary>
		/// Gets the index of a repository.
		/// </summary>
		/// <param name="repos">The repository to find.</param>
		/// <returns>The 0-based index of the repository, or -1 if it wasn't found.</returns>
		public int FindRepository(IManagedLibraryRepository repos)
		{
			return _repositories.IndexOf(repos);
		}

		/// <summary>
		/// Inserts a repository into the list of repositories at a specified position.
		/// </summary>
		/// <param name="nIndex">The 0-based index where the repository is to be inserted.</param>
		/// <param name="repos">The repository to insert.</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="repos"/> is
		/// <see langword="null"/>.</exception>
		/// <exception cref="System.InvalidOperationException"><paramref name="repos"/> is not
		/// writable.</exception>
		public void InsertRepository(int nIndex, IManagedLibraryRepository repos)
		{
			if (repos == null)
				throw new ArgumentNullException("repos");

			// Only editable repositories can be inserted. The same check in RemoveRepository keeps
			// the system repository in the list.
			if (!repos.Editable)
				throw new InvalidOperationException("Cannot insert a non-editable repository.");

			_repositories.Insert(nIndex, repos);
			// The whole list is written back to the options after every change so the order
			// persists.
			OptionsHelper.Repositories = _repositories;
		}

		/// <summary>
		/// Inserts a new repository based in a specified directory at a specified position.
		/// </summary>
		/// <param name="nIndex">The 0-based index where the repository is to be inserted.</param>
		/// <param name="stRootFolder">The root directory of the new repository.</param>
		/// <param name="stName">The display name of the repository to create.</param>
		/// <returns>The newly created repository.</returns>
		public IManagedLibraryRepository InsertRepository(int nIndex, string stRootFolder, string stName)
		{
			UserDefinedManagedLibraryRepository newRepository = new UserDefinedManagedLibraryRepository(stRootFolder, stName);
			InsertRepository(nIndex, newRepository);
			return newRepository;
		}

		/// <summary>
		/// Removes a repository from the list of repositories.
		/// </summary>
		/// <param name="repos">The repository to remove.</param>
		/// <param name="bDestroy">If <see langword="true"/>, any temporary files and directories
		/// associated with the repository will be deleted.</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="repos"/> is
		/// <see langword="null"/>.</exception>
		/// <exception cref="System.InvalidOperationException"><paramref name="repos"/> is not
		/// writable.</exception>
		public void RemoveRepository(IManagedLibraryRepository repos, bool bDestroy)
		{
			if (repos == null)
				throw new ArgumentNullException("repos");

			if (!repos.Editable)
				throw new InvalidOperationException("Cannot remove a non-editable repository.");

			// Remove does nothing if the repository is not in the list, but the list is still
			// stored, and Destroy still runs when requested.
			_repositories.Remove(repos);
			OptionsHelper.Repositories = _repositories;

			if (bDestroy)
				((AbstractManagedLibraryRepository)repos).Destroy();
		}

		/// <summary>
		/// Moves a repository to a new position in the list of repositories.
		/// </summary>
		/// <param name="repos">The repository to move.</param>
		/// <param name="nNewIndex">The new position of the repository.</param>
		public void MoveRepository(IManagedLibraryRepository repos, int nNewIndex)
		{
			int nIndex = _repositories.IndexOf(repos);
			if (nIndex < 0)
				throw new InvalidOperationException("The specified repository is not part of the manager.");

			// nNewIndex is applied after removal, so it counts positions in the list without the
			// moved repository. Example: moving index 1 to 3 in a five-item list puts it after the
			// item that was at index 3.
			_repositories.RemoveAt(nIndex);
			_repositories.Insert(nNewIndex, repos);
			OptionsHelper.Repositories = _repositories;
		}

		#endregion

		#region Repository management interface

		/// <summary>
		/// Returns the number of libraries contained in the specified managed library repository.
		/// </summary>
		/// <param name="repos">Must be the library repository itself, not any of its libraries (!) but one from which they are loaded.</param>
		/// <returns>The number of libraries; can be 0, but never less.</returns>
		public int GetLibraryCount(IManagedLibraryRepository repos)
		{
			AbstractManagedLibraryRepository reposManaged = repos as AbstractManagedLibraryRepository;
			// Any repository of an unsupported type is reported as null.
			if (reposManaged == null)
				throw new ArgumentNullException("repos");

			return reposManaged.GetLibraryCount();
		}

		/// <summary>
		/// Search for a library in the specified library repository.
		/// </summary>
		/// <param name="repos">Must be the library repository itself, not any of its libraries (!) but one from which they are loaded.</param>
		/// <param name="stDisplayName">Display name of the library to look for.</param>
		/// <returns>An IManagedLibrary-Interface if the library has been found, otherwise null.</returns>
		public IManagedLibrary GetLibrary(IManagedLibraryRepository repos, string stDisplayName)
		{
			AbstractManagedLibraryRepository reposManaged = repos as AbstractManagedLibraryRepository;
			if (reposManaged == null)
				throw new ArgumentNullException("repos");

			return reposManaged.GetLibrary(stDisplayName);
		}

		/// <summary>
		/// Gets all libraries located in the repository as an array of IManagedLibraryInterface.
		/// </summary>
		/// <param name="repos">The repository whose libraries are to be returned.</param>
		/// <returns>An array of all libraries in the repository specified.</returns>
		public IManagedLibrary[] GetAllLibraries(IManagedLibraryRepository repos)
		{
			AbstractManagedLibraryRepository reposManaged = repos as AbstractManagedLibraryRepository;
			if (reposManaged == null)
				throw new ArgumentNullException("repos");

			return reposManaged.GetAllLibraries();
		}

		/// <summary>
		/// Installs a new library in the specified library repository.
		/// </summary>
		/// <param name="repos">Must be the library repository itself, not any of its libraries (!) but one from which they are loaded.</param>
		/// <param name="stPath">Path of the Projectarchive-File of the Library to be installed.</param>
		/// <returns>The installed library (which need not be the one specified and may different from the one
		/// installed before due to overwriting).</returns>
		public IManagedLibrary InstallLibrary(IManagedLibraryRepository repos, string stPath, bool bOverwrite)
		{
			AbstractManagedLibraryRepository reposManaged = repos as AbstractManagedLibraryRepository;
			if (reposManaged == null)
				throw new ArgumentNullException("repos");

			return reposManaged.InstallLibrary(stPath, bOverwrite);
		}

		/// <summary>
		/// Installs a new library in the specified library repository.
		/// </summary>
		/// <param name="repos">Must be the library repository itself, not any of its libraries (!) but one from which they are loaded.</param>
		/// <param name="stPath">Path of the Projectarchive-File of the Library to be installed.</param>
		/// <param name="queryOverwriteCallback"><para>The callback that is invoked if the library is
		/// already installed with a newer version (or with the same version, but a later date, if
		/// it has no version information).</para>
		/// <para>If that happens, <see cref="InstallLibrary(IManagedLibraryRepository,string,System.Func{bool})"/>
		/// first invokes the callback without overwriting the existing version and, if the callback
		/// returns <see langword="true"/>, the library version installed is overwritten.</para>
		/// <para>If this parameter is <see langword="null"/>, the behavior is as if the callback
		/// always returned false.</para></param>
		/// <returns>The installed library (which need not be the one specified and may differ from
		/// the one already installed; see the description of the <paramref name="queryOverwriteCallback"/>
		/// parameter).</returns>
		public IManagedLibrary InstallLibrary(IManagedLibraryRepository repos, string stPath, Func<bool> queryOverwriteCallback)
		{
			AbstractManagedLibraryRepository reposManaged = repos as AbstractManagedLibraryRepository;
			if (reposManaged == null)
				throw new ArgumentNullException("repos");

			return reposManaged.InstallLibrary(stPath, queryOverwriteCallback);
		}

		/// <summary>
		/// Uninstalls a library from the specified library repository.
		/// </summary>
		/// <param name="repos">Must be the library repository itself, not any of its libraries (!) but one from which they are loaded.</param>
		/// <param name="library">A loaded library.</param>
		public void UninstallLibrary(IManagedLibraryRepository repos, IManagedLibrary library)
		{
			AbstractManagedLibraryRepository reposManaged = repos as AbstractManagedLibraryRepository;
			if (reposManaged == null)
				throw new ArgumentNullException("repos");

			reposManaged.UninstallLibrary(library);
		}

		#endregion

		#region Client interface

		/// <summary>
		/// Returns the library with the specified name from all library repositories.
		/// This function may also return non-working instances.
		/// </summary>
		/// <param name="stDisplayName">Display name of the library to look for.</param>
		/// <param name="repos">The library repository that contained the library instance, or null if the library was not found (regardless of the returned value).</param>
		/// <returns>An IManagedLibrary-Interface if the library has been found, otherwise null.</returns>
		public IManagedLibrary FindLibrary(string stDisplayName, out IManagedLibraryRepository repos)
		{
			return FindLibrary(null, stDisplayName, out repos);
		}

		/// <summary>
		/// <para>Returns the library with the specified name from all library repositories.</para>
		/// <para>The context object returned from <see cref="CreateResolutionContext"/> may
		/// significantly boost performance if this function is called multiple times within a short
		/// period of time.</para>
		/// <para>This function may also return non-working instances.</para>
		/// </summary>
		/// <param name="ctx">The resolution context to use, or <see langword="null"/>.</param>
		/// <param name="displayName">Display name of the library to look for.</param>
		/// <param name="repos">The library repository that contained the library instance, or <see langword="null"/>
		/// if the library was not found (regardless of the returned value).</param>
		/// <returns>A library object that implements the <see cref="IManagedLibrary"/> interface if the
		/// library has been found; otherwise <see langword="null"/>.</returns>
		public IManagedLibrary FindLibrary(ILibraryResolutionContext ctx, string displayName, out IManagedLibraryRepository repos)
		{
			if (displayName == null)
				throw new ArgumentNullException("stDisplayName");

			IManagedLibrary resolvedLibrary;
			// A cached answer from the resolution context is returned as is, including a cached
			// "not found" (null). Later changes to the repositories are not seen by that context.
			if (ctx is LibraryResolutionContext && ((LibraryResolutionContext)ctx).GetFindLibraryResult(displayName, out resolvedLibrary, out repos))
				return resolvedLibrary;

			// A name without "*" is an exact lookup, and the search stops at the first repository
			// that has it. A wildcard name searches every repository and keeps the highest
			// version.
			bool bExact = !displayName.Contains("*");

			IManagedLibrary libResult = null;
			IManagedLibraryRepository reposResult = null;

			foreach (AbstractManagedLibraryRepository curRepos in _repositories)
			{
				// In general, this algorithm will take the latest version present in all
				// repositories.
				// If the same version is available in multiple repositories, the one
				// chosen depends on the order of the repositories, but by default,
				// the global repository wins.

				IManagedLibrary curLib;

				try
				{
					// The repository interprets a wildcard pattern itself and returns at most one
					// library per repository.
					curLib = curRepos.GetLibrary(displayName);
				}
				catch
				{
					// A failure is passed on only if the repository reports itself available.
					// Otherwise the repository is skipped silently, as if it had no match.
					if (curRepos.CheckAvailability(false))
						throw;
					else
						continue;
				}

				if (curLib != null)
				{
					// Only a strictly higher version replaces the current candidate. For equal
					// versions the earlier repository in list order wins. Example: 3.5.2 in
					// repository 0 and 3.5.2 in repository 2 gives repository 0; 3.5.2 and 3.5.4
					// gives the one with 3.5.4.
					if (libResult == null || (Version)libResult.Version < (Version)curLib.Version)
					{
						// if the candidate is newer than our current one
						reposResult = curRepos;
						libResult = curLib;
					}
				}

				// Stop here if precise names have been looked for and these have
				// been found
				if (curLib != null && bExact)
					break;
			}

			// repos is the repository of the chosen library, or null when nothing matched.
			repos = reposResult;

			// Store new result
			if (ctx is LibraryResolutionContext)
				((LibraryResolutionContext)ctx).PutFindLibraryResult(displayName, libResult, repos);

			return libResult;
		}

		/// <summary>
		/// Returns all libraries from all library repositories.
		/// This function may also return non-working instances.
		/// </summary>
		/// <param name="bExcludeShadowedLibs">If <see langword="true"/>, repeated displayName occurances
		/// are excluded.</param>
		/// <returns>All libraries from all library repositories.</returns>
		public IManagedLibrary[] GetAllLibraries(bool bExcludeShadowedLibs)
		{
			LList<IManagedLibrary> list = new LList<IManagedLibrary>();
			LHashSet<string> names = new LHashSet<string>();

			foreach (AbstractManagedLibraryRepository repos in _repositories)
			{
				IManagedLibrary[] libs;

				try
				{
					libs = repos.GetAllLibraries();
					Debug.Assert(libs != null);
				}
				catch
				{
					// An available repository that fails rethrows; an unavailable one is skipped.
					if (repos.CheckAvailability(false))
						throw;
					else
						continue;
				}

				foreach (IManagedLibrary lib in libs)
				{
					try
					{
						// Repositories are visited in list order, so the first repository holding
						// a display name shadows later ones. Names are recorded even when shadowed
						// libraries are kept, so a later call with true behaves the same.
						if (bExcludeShadowedLibs && names.Contains(lib.DisplayName))
							continue;
						names.Add(lib.DisplayName);
						list.Add(lib);
					}
					catch
					{
						// Be robust against invalid library instances
					}
				}
			}

			return list.ToArray();
		}

		/// <summary>
		/// Returns the physical file path of a library.
		/// </summary>
		/// <param name="managedLibrary">A managed library instance.</param>
		/// <returns>The path to the .library file that forms the source of this library instance.</returns>
		public string GetFilePath(IManagedLibrary managedLibrary)
		{
			if (managedLibrary == null)
				throw new ArgumentNullException("managedLibrary");

			ManagedLibrary l = (ManagedLibrary)managedLibrary;
			return l.Path;
		}

		/// <summary>
		/// Checks a repository for consistency.
		/// </summary>
		/// <param name="repos">The repository to check.</param>
		/// <param name="messages">If the method returns <see langword="false" />, contains a
		/// list of consistency violations that were found; otherwise, <see langword="null" />.</param>
		/// <returns><see langword="true" />, if the repository is consistent; otherwise,
		/// <see langword="false" />.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="repos" /> is <see langword="null" />.</exception>
		public bool CheckConsistency(IManagedLibraryRepository repos, out string[] messages)
		{

			if (repos == null)
				throw new ArgumentNullException("repos");

			// A non-null repository of another type makes this cast throw InvalidCastException
			// rather than an argument exception.
			return ((AbstractManagedLibraryRepository)repos).CheckConsistency(out messages);
		}

		public bool CheckConsistency(string stRootPath, out string[] messages)
		{
			// A missing folder counts as consistent, with messages null, so a repository can be
			// configured before its folder exists.
			if (Directory.Exists(stRootPath))
			{
				// Create a temporary repository so the user can check a repository before installing it and ...
				UserDefinedManagedLibraryRepository reposTemp =
					new UserDefinedManagedLibraryRepository(stRootPath, "<<TEMPORARY>>");
				return reposTemp.CheckConsistency(out messages) == EConsistencyResult.Consistent;
				// ... then (automatically) discard the temporary repository object afterwards without having
				// installed it.
			}
			else
			{
				// If it doesn't exist, it surely must be consistent
				messages = null;
				return true;
			}
		}

		#endregion

		#region Library Mapping

		public string[] GetLibraryMappingSources()
		{
			Hashtable mapping;
			// With no mapping stored, an empty array is returned, never null.
			if ((mapping = OptionsHelper.UnmanagedLibraryMapping) != null)
			{
				string[] arrMappingSources = new string[mapping.Count];
				mapping.Keys.CopyTo(arrMappingSources, 0);
				return arrMappingSources;
			}

			return new string[0];
		}

		public bool GetLibraryMappingTarget(string stMappingSource, out string stMappingTarget)
		{
			if (stMappingSource == null)
				throw new ArgumentNullException("stMappingSource");

			// Keys are stored canonicalized, so lookups must canonicalize the same way to match
			// the set and remove methods.
			stMappingSource = Common.CanonicalizePath(stMappingSource);

			Hashtable mapping;
			if ((mapping = OptionsHelper.UnmanagedLibraryMapping) != null && mapping.ContainsKey(stMappingSource))
			{
				stMappingTarget = (string)mapping[stMappingSource];
				return true;
			}

			stMappingTarget = null;
			return false;
		}

		public void SetLibraryMappingTarget(string stMappingSource, string stMappingTarget)
		{
			if (stMappingSource == null)
				throw new ArgumentNullException("stMappingSource");

			Hashtable mapping = OptionsHelper.UnmanagedLibraryMapping;
			if (mapping == null)
				mapping = new Hashtable();

			// A null target is allowed and stored as is. GetLibraryMappingTarget then returns true
			// with a null target.
			mapping[Common.CanonicalizePath(stMappingSource)] = stMappingTarget;
			// Writing back is needed when a new table was created, and also persists the change.
			OptionsHelper.UnmanagedLibraryMapping = mapping;
		}

		public void RemoveLibraryMappingTarget(string stLibrary)
		{
			if (stLibrary == null)
				throw new ArgumentNullException("stLibrary");

			Hashtable mapping = OptionsHelper.UnmanagedLibraryMapping;
			if (mapping != null)
			{
				// Removing an absent key is harmless, but the table is still stored again.
				mapping.Remove(Common.CanonicalizePath(stLibrary));

				OptionsHelper.UnmanagedLibraryMapping = mapping;
			}
		}
		#endregion

		#region Library categories

		/// <summary>
		/// Gets a library category by ID.
		/// </summary>
		/// <param name="categoryId">The library category's ID.</param>
		/// <returns>The library category, or <see langword="null"/> if it wasn't found.</returns>
		public ILibraryCategory GetLibraryCategory(Guid categoryId)
		{
			InitCategoryTable();
			ILibraryCategory result;
			_categories.TryGetValue(categoryId, out result);
			return result;
		}

		/// <summary>
		/// Gets all library categories available.
		/// </summary>
		/// <param name="bTopLevelOnly">If <see langword="true"/>, only top level library categories are returned,
		/// otherwise all library categories are returned.</param>
		/// <returns>The library categories found.</returns>
		public ILibraryCategory[] GetAllLibraryCategories(bool bTopLevelOnly)
		{
			InitCategoryTable();
			LList<ILibraryCategory> categories = new LList<ILibraryCategory>();
			foreach (ILibraryCategory cat in _categories.Values)
			{
				// Top-level categories are those whose parent ID is Guid.Empty.
				if (!bTopLevelOnly || (cat.ParentCategoryId == Guid.Empty))
					categories.Add(cat);
			}

			return categories.ToArray();
		}

		/// <summary>
		/// Initializes the table of library categories.
		/// </summary>
		private void InitCategoryTable()
		{
			// The category table is built once per manager instance and then reused. Libraries
			// installed later are not reflected in it.
			if (_categories != null)
				return;

			// Collect categories from all installed libraries
			_categories = new LDictionary<Guid, ILibraryCategory>();
			foreach (IManagedLibraryRepository repos in GetAllRepositories())
			{
				if (repos is AbstractFileBasedManagedLibraryRepository)
				{
					// If the repository is available, query the category information
					// it provides directly.
					if (((AbstractFileBasedManagedLibraryRepository)repos).CheckAvailability(false))
					{
						ILibraryCategory[] lcs = ((AbstractFileBasedManagedLibraryRepository)repos).GetLibraryCategories();
						// A repository without categories adds nothing.
						if (lcs.Length != 0)
						{
							// Replace newer versions only
							foreach (ILibraryCategory lc in lcs)
							{
								if (_categories.ContainsKey(lc.Id))
								{
									ILibraryCategory existingLc = _categories[lc.Id];
									Version existingLcVersion = existingLc.Version.ToVersion();
									Version lcVersion = lc.Version.ToVersion();
									// ">=" means that for equal versions the repository visited
									// later replaces the earlier entry. This differs from
									// FindLibrary, where the earlier repository wins a tie.
									if (lcVersion >= existingLcVersion)
										_categories[lc.Id] = lc;
								}
								else
									_categories[lc.Id] = lc;
							}
						}
					}
				}
				else
				{
					// If a custom repository is available, we need to get the library instances
					// and then search for custom library category information.
					foreach (IManagedLibrary lib in GetAllLibraries(repos))
					{
						try
						{
							// Libraries from other kinds of repository declare categories through
							// their project info value "LibraryCategories". A missing or
							// differently typed value gives null and is skipped.
							ILibraryCategory[] lcs = lib.ProjectInfo.GetValue("LibraryCategories") as ILibraryCategory[];
							if (lcs == null)
								continue;

							// Replace newer versions only
							foreach (ILibraryCategory lc in lcs)
							{
								if (_categories.ContainsKey(lc.Id))
								{
									ILibraryCategory existingLc = _categories[lc.Id];
									Version existingLcVersion = existingLc.Version.ToVersion();
									Version lcVersion = lc.Version.ToVersion();
									// Same rule: on a tie the later category replaces the stored
									// one.
									if (lcVersion >= existingLcVersion)
										_categories[lc.Id] = lc;
								}
								else
									_categories[lc.Id] = lc;
							}
						}
						catch
						{
							// Be robust against invalid library instances
						}
					}
				}
			}
		}

		#endregion

		#region Archiving and legacy projects support

		#region Meta object support

		/// <summary>
		/// Releases and replaces the underlying meta object of the specified meta object.
		/// </summary>
		/// <param name="metaObject">The meta object whose underlying meta object is to be replaced.</param>
		/// <param name="obj">The object to replace with.</param>
		private void SetObject(IMetaObject metaObject, IObject obj)
		{
			// The three accessors are resolved together only once, by reflection on the
			// environment's meta object type. A later call with all three null repeats the lookup.
			if (s_setObjectMethod == null && s_setObjectMethod2 == null && s_objectSetAccessor == null)
			{
				// Settable 'Object' property
				PropertyInfo propertyInfoObject = APEnvironment.MetaObjectType.GetProperty("Object");
				s_objectSetAccessor = propertyInfoObject.GetSetMethod(true);

				// SetObject(IObject, bool)
				s_setObjectMethod = APEnvironment.MetaObjectType.GetMethod("SetObject", new Type[] { typeof(IObject), typeof(bool) });

				// SetObject(IObject, bool, long)
				s_setObjectMethod2 = APEnvironment.MetaObjectType.GetMethod("SetObject", new Type[] { typeof(IObject), typeof(bool), typeof(long) });
			}

			// Preference order: the settable Object property, then SetObject(obj, true), then
			// SetObject(obj, true, -1). Only the first one found is used.
			if (s_objectSetAccessor != null)
				s_objectSetAccessor.Invoke(metaObject, new object[] { obj });

			else if (s_setObjectMethod != null)
				s_setObjectMethod.Invoke(metaObject, new object[] { obj, true });

			else if (s_setObjectMethod2 != null)
				s_setObjectMethod2.Invoke(metaObject, new object[] { obj, true, -1 });

			else
				Debug.Fail("No way found to modify the meta-object's object.");
		}

		private static MethodInfo s_objectSetAccessor;
		private static MethodInfo s_setObjectMethod;
		private static MethodInfo s_setObjectMethod2;
		#endregion

		/// <summary>
		/// Saves the primary project as a compiled library.
		/// </summary>
		/// <param name="stPath">The path were the new compiled library is to be put.</param>
		public void SavePrimaryProjectAsCompiledLibrary(string stPath)
		{
			SavePrimaryProjectAsCompiledLibrary(stPath, null, null);
		}

		/// <summary>
		/// Saves the primary project as a compiled library.
		/// </summary>
		/// <param name="stPath">The path were the new compiled library is to be put.</param>
		/// <param name="profile">Profile that customizes the compilation process</param>
		/// <param name="reporter">Object that receives presence information about all instances
		/// of a specific set of function blocks and libraries.</param>
		public void SavePrimaryProjectAsCompiledLibrary(string stPath, Profile profile, IArchiveReporter reporter)
		{
			SavePrimaryProjectAsCompiledLibrary(stPath, profile, reporter, null);
		}

		/// <summary>
		/// Saves the primary project as a compiled library.
		/// </summary>
		/// <param name="stPath">The path were the new compiled library is to be put.</param>
		/// <param name="profile">Profile that customizes the compilation process</param>
		/// <param name="reporter">Object that receives presence information about all instances
		/// of a specific set of function blocks and libraries.</param>
		/// <param name="strongName">Strong Name key to be put into compiled library.</param>
		public void SavePrimaryProjectAsCompiledLibrary(string stPath, Profile profile, IArchiveReporter reporter, RSA strongName)
		{
			// The primary project must exist; it is the only project this method saves.
			if (APEnvironment.Engine.Projects.PrimaryProject == null)
				throw new InvalidOperationException("No primary project available");

			int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

			// Make sure the current project has a Project Info object
			string stTitleVersionCompanyTriple = CheckSufficientProjectInfo(nProjectHandle);

			// Examine licensing information
			byte[] abPassword, abInfoData;
			string stInfoDataName;
			// Licensing is read before the file is created too, so a missing dongle or OEM
			// provider fails without leaving an output file.
			GetLicensingInfo(nProjectHandle, out abPassword, out abInfoData, out stInfoDataName);

			// Prepare destination archive
			FileStream fileArchive = File.Create(stPath);

			ZipOutputStream zipStream = null;
			try
			{
				// Each object in the project gets its own entries in the ZIP output: one for the meta object
				// and one for the object itself.
				zipStream = new ZipOutputStream(fileArchive);
				zipStream.SetLevel(9); // Maximum compression.
				zipStream.SetComment("Automatically generated by ElreVia");

				// Shared data storage to be used for all ZIP entries; created with the first archive writer.
				ISharedDataStorage sharedDataStorage = null;

				// Objects whose language model needs the context
				HashSet<Guid> objectsRequiringContext = new HashSet<Guid>();

				// Start lengthy operation
				{
					IProgressCallback progressCallback = APEnvironment.Engine.StartLengthyOperation();
					try
					{
						Guid[] arrAllObjectGuids = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);
						Debug.Assert(arrAllObjectGuids != null);

						// Write each object into an entry of the destination archive
						LList<Guid> objectsToWorkOn = new LList<Guid>();
						objectsToWorkOn.AddRange(arrAllObjectGuids);
						LDictionary<Guid, bool> objectsDone = new LDictionary<Guid, bool>();
						progressCallback.NextTask(((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Strings), "CopyingObjectStubsTask"), arrAllObjectGuids.Length, ((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Strings), "CopyingObjectStubsUnit"));
						while (objectsToWorkOn.Count > 0)
						{
							// Walk the list backwards so RemoveAt(i) never shifts an index still
							// to be visited. The outer while loop repeats passes until every
							// object is settled. A child whose parent has no entry in objectsDone
							// yet is left for a later pass, so each parent is always decided
							// before its children.
							for (int i = objectsToWorkOn.Count - 1; i >= 0; i--) // backwards for fast deletion
							{
								// Skip objects whose parent still hasn't been done (reverse order is important here!)
								IMetaObjectStub metaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectsToWorkOn[i]);
								Debug.Assert(metaStub != null);
								if (metaStub.ParentObjectGuid != Guid.Empty)
								{
									bool parentDone;
									// The parent has not been decided yet, so keep this child in
									// the list for a later pass. This relies on every parent being
									// in the project's object list: a parent that never gets an
									// objectsDone entry would keep the while loop running.
									if (!objectsDone.TryGetValue(metaStub.ParentObjectGuid, out parentDone))
										continue;
									// The parent was left out of the archive, so the child is left
									// out as well. Recording it as false (instead of just dropping
									// it) passes the exclusion on to the child's own children.
									// Example: a device D with child C and grandchild G gives
									// D=false, then C=false, then G=false, over one or more
									// passes.
									if (!parentDone)
									{
										objectsDone[metaStub.ObjectGuid] = false;
										objectsToWorkOn.RemoveAt(i);
										progressCallback.TaskProgress(metaStub.Name);
										continue;
									}
								}

								// Skip device, unknown and transient objects -- compiled libraries must not contain those!
								if (typeof(IDeviceObject).IsAssignableFrom(metaStub.ObjectType) || typeof(IUnknownObject).IsAssignableFrom(metaStub.ObjectType) ||
									typeof(ITransientObject).IsAssignableFrom(metaStub.ObjectType))
								{
									objectsDone[metaStub.ObjectGuid] = false;
									objectsToWorkOn.RemoveAt(i);
									progressCallback.TaskProgress(metaStub.Name);
									continue;
								}

								// Check whether the object's contents must be kept
								bool requiresOpeningForLanguageModelProvision;
								// For providers of the second interface the object itself decides
								// whether its full contents are needed. Those that need context
								// are remembered so their language models can be removed before
								// the pre-compile context is saved and rebuilt afterwards.
								if (typeof(ILanguageModelProvider2).IsAssignableFrom(metaStub.ObjectType))
								{
									IMetaObject metaObjProvider = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectsToWorkOn[i]);
									Debug.Assert(metaObjProvider != null);
									ILanguageModelProvider2 provider = metaObjProvider.Object as ILanguageModelProvider2;
									Debug.Assert(provider != null);
									requiresOpeningForLanguageModelProvision = provider.NeedsContextForLanguageModelProvision;
									if (requiresOpeningForLanguageModelProvision)
										objectsRequiringContext.Add(metaObjProvider.ObjectGuid);
								}
								else
									requiresOpeningForLanguageModelProvision = !typeof(ILanguageModelProvider).IsAssignableFrom(metaStub.ObjectType);

								// Determine meta and object for that GUID
								IMetaObject metaObj = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectsToWorkOn[i]);
								Debug.Assert(metaObj != null);
								IObject obj = metaObj.Object;
								Debug.Assert(obj != null);
								// The meta object and its object are cloned, and the clone is
								// given the object that will be written. This leaves the project's
								// own meta object unmodified.
								IMetaObject metaObjClone = (IMetaObject)metaObj.Clone();
								Debug.Assert(metaObjClone != null);
								IObject objClone = requiresOpeningForLanguageModelProvision ? (IObject)obj.Clone() : new EmptyObject(metaStub.ObjectType, metaStub.EmbeddedObjectTypes);
								Debug.Assert(objClone != null);
								SetObject(metaObjClone, objClone);

								// Output for meta object 
								ZipEntry entry = new ZipEntry(metaObjClone.ObjectGuid.ToString() + ".meta");
								zipStream.PutNextEntry(entry);

								IArchiveWriter2 archiver = APEnvironment.CreateNewBinaryArchiveWriter();
								Debug.Assert(archiver != null);
								// Non-generic collection serialization is forced whenever the
								// writer supports it, so both entries of every object use the same
								// collection format.
								if (archiver is IArchiveWriter4)
									((IArchiveWriter4)archiver).ForceNonGenericCollectionSerialization = true;
								archiver.Initialize(zipStream, Encoding.UTF32);
								// One shared data storage is created by the first writer and
								// passed to every later Save. It collects the string and schema
								// tables for the whole archive, which is why the tables are
								// written only after all objects and the language model.
								if (sharedDataStorage == null)
									sharedDataStorage = archiver.CreateSharedDataStorage();
                                archiver.Save(metaObjClone, sharedDataStorage);
								
								// Same for object - here the archiver must be re-created (different format)!
								entry = new ZipEntry(metaObjClone.ObjectGuid.ToString() + ".object");
								zipStream.PutNextEntry(entry);

								archiver = APEnvironment.CreateNewBinaryArchiveWriter();
								Debug.Assert(archiver != null);
								if (archiver is IArchiveWriter4)
									((IArchiveWriter4)archiver).ForceNonGenericCollectionSerialization = true;
								archiver.Initialize(zipStream, Encoding.UTF32);
								if (sharedDataStorage == null)
									sharedDataStorage = archiver.CreateSharedDataStorage();
                                archiver.Save(objClone, sharedDataStorage);

								// Successfully done
								objectsDone[metaStub.ObjectGuid] = true;
								objectsToWorkOn.RemoveAt(i);
								progressCallback.TaskProgress(metaStub.Name);
							}
						}
					}
					finally
					{
						progressCallback.Finish();
					}

					// Called once, after every object has been visited and the progress operation
					// has finished.
					APEnvironment.ObjectMgr.FinishLoadProject(nProjectHandle);
				}

				// Store language model.
				{
					IProgressCallback progressCallback = ((IEngine)APEnvironment.Engine).StartLengthyOperation();
					try
					{
						progressCallback.NextTask(
							((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Strings), "StoringLanguageModel"),
							-1, null);

						if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 0))
						{
							// Remove the language models of the objects that need the context
							foreach (Guid guid in objectsRequiringContext)
								((ILanguageModelManager21)APEnvironment.LanguageModelMgr).RemoveLanguageModelOfObject(nProjectHandle, guid, false);
						}

						// Guid.Empty selects the context used for the whole save. Without the
						// second context interface the save cannot go on, and the exception leaves
						// the archive unfinished.
						IPreCompileContext2 preCompileContext = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetPrecompileContext(Guid.Empty) as IPreCompileContext2;
						if (preCompileContext == null)
							throw new NotSupportedException("This operation requires at least IPreCompileContext2");

						IArchiveWriter2 archiver = APEnvironment.CreateNewEncryptedBinaryArchiveWriter();
						Debug.Assert(archiver != null);
						ChunkedMemoryStream plain = new ChunkedMemoryStream();

						// abPassword is null exactly when the project requests neither dongle nor
						// OEM licensing. In that case the language model is serialized straight
						// into the buffer that becomes the entry.
						if (abPassword == null)
						{
							// No encryption needed, write language model directly.
							archiver.Initialize(plain, Encoding.UTF32);
							((ILanguageModelManager21)APEnvironment.LanguageModelMgr).SavePreCompileContextToArchive(preCompileContext, archiver, sharedDataStorage, profile, reporter);
						}
						else
						{
							// Encrypt the language model.
							ChunkedMemoryStream encryptionBuffer = new ChunkedMemoryStream();
							archiver.Initialize(encryptionBuffer, Encoding.UTF32);
							((ILanguageModelManager21)APEnvironment.LanguageModelMgr).SavePreCompileContextToArchive(preCompileContext, archiver, sharedDataStorage, profile, reporter);
							encryptionBuffer.Position = 0;
							EncryptionUtil.EncryptStream(encryptionBuffer, plain, abPassword);
							encryptionBuffer.Close();
						}

						// Rewind before copying. The same bytes are read again for signing, which
						// is why the position is reset a second time below.
						plain.Position = 0;

						// Store language model in compiled library
						ZipEntry entry = new ZipEntry("__languagemodel.auxiliary");
						zipStream.PutNextEntry(entry);
						plain.CopyTo(zipStream);

						// Sign library if strong name is defined.
						if (strongName != null)
						{
							plain.Position = 0;
							StrongName.Sign(zipStream, plain, strongName);
						}

						// Rebuilds the language models removed before the save, for the same set
						// of objects.
						if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 0))
						{
							// Recreate the language models of the objects that need the context
							foreach (Guid guid in objectsRequiringContext)
								((IEngine2)APEnvironment.Engine).UpdateLanguageModel(nProjectHandle, guid);
						}
					}
					finally
					{
						progressCallback.Finish();
					}
				}

				// Store shared data storage (string table and schema table)
				if (sharedDataStorage != null)
				{
					using (ChunkedMemoryStream stringTable = new ChunkedMemoryStream())
					using (ChunkedMemoryStream schemaTable = new ChunkedMemoryStream())
					{
						sharedDataStorage.Save(stringTable, schemaTable);
						byte[] abStringTable = stringTable.ToArray();
						ZipEntry zEntry = new ZipEntry("__shared_data_storage_string_table__.auxiliary");
						zipStream.PutNextEntry(zEntry);
						zipStream.Write(abStringTable, 0, abStringTable.Length);
						byte[] abSchemaTable = schemaTable.ToArray();
						zEntry = new ZipEntry("__shared_data_storage_schema_table__.auxiliary");
						zipStream.PutNextEntry(zEntry);
						zipStream.Write(abSchemaTable, 0, abSchemaTable.Length);
					}
				}

				// Store encrypted licensing information and browser cache information
				if (abPassword != null)
				{
					ZipEntry zEntry = new ZipEntry(stInfoDataName + ".auxiliary");
					zipStream.PutNextEntry(zEntry);
					zipStream.Write(abInfoData, 0, abInfoData.Length);

					IPreCompileContext lmp = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetPrecompileContext(Guid.Empty);
					// The browser cache is built from the current pre-compile context and the
					// title/version/company string checked at the start. It is stored as UTF-8
					// XML.
					LibraryBrowserLibrary lib = new LibraryBrowserLibrary(nProjectHandle, lmp, stTitleVersionCompanyTriple);

					StringBuilder strbuf = new StringBuilder();
					using (XmlTextWriter xmlwrt = new XmlTextWriter(new StringWriter(strbuf)))
						lib.Save(xmlwrt);

					byte[] abBrowserCache = Encoding.UTF8.GetBytes(strbuf.ToString());

					zEntry = new ZipEntry("__browser_cache__.auxiliary");
					zipStream.PutNextEntry(zEntry);
					zipStream.Write(abBrowserCache, 0, abBrowserCache.Length);
				}

				// Store documentation
				if (CheckHasDocumentation(nProjectHandle))
				{
					IProgressCallback progressCallback = APEnvironment.Engine.StartLengthyOperation();
					try
					{
						// Create the requested documentation
						DocumentationProvider provider = this.DocumentationProvider as DocumentationProvider;
						string stFileName = provider.CreateDocumentation(nProjectHandle, progressCallback);

						// If the request succeeded, add the returned file to the archive
						if (!String.IsNullOrEmpty(stFileName) && File.Exists(stFileName))
						{
							byte[] abDocumentationStorage = File.ReadAllBytes(stFileName);

							ZipEntry zEntry = new ZipEntry("__lmd__.auxiliary");
							zipStream.PutNextEntry(zEntry);
							zipStream.Write(abDocumentationStorage, 0, abDocumentationStorage.Length);
						}
					}
					finally
					{
						progressCallback.Finish();
					}
				}
			}
			finally
			{
				// Flushing and closing the ZIP stream writes the archive's central directory. This
				// runs on failure too, so a failed save still closes the file.
				zipStream.Flush();
				zipStream.Close();
			}
		}

		/// <summary>
		/// Creates a RSA key file, which is used to create the public key for strong names
		/// </summary>
		/// <param name="path">path to which the strong name file will be printed</param>
		public void CreateStrongNameFile(string path)
		{
			// RSA.Create uses the platform's default key size. The written blob holds the private
			// key, so the file must be treated as secret.
			RSA key = RSA.Create();
			byte[] privateKey = StrongName.ToPrivateKeyBlob(key);
			File.WriteAllBytes(path, privateKey);
		}

		/// <summary>
		/// Loads the private key from a strong name file
		/// </summary>
		/// <param name="path">path of the strong name file</param>
		/// <returns>RSA signature provider, which contains both the private and public keys</returns>
		public RSA LoadStrongNameFile(string path)
		{
			byte[] privateKey = File.ReadAllBytes(path);
			// The returned key contains both the private and the public part.
			return StrongName.FromPrivateKeyBlob(privateKey);
		}

		/// <summary>
		/// Creates a "Public Key Token" from the public key contained in the RSA key file
		/// </summary>
		/// <param name="strongName">RSA signature provider, which contains both the private and public keys</param>
		/// <returns>"Public Key Token" as specified in ECMA-335-Spec (II.22.2: Assembly : 0x20)</returns>
		public string GetPublicKeyToken(RSA strongName)
		{
			return StrongName.GetPublicKeyToken(strongName);
		}

		/// <summary>
		/// Saves the primary project as a compiled library in the legacy storage format.
		/// </summary>
		/// <param name="stPath">The path were the new compiled library is to be put.</param>
		public void SavePrimaryProjectAsCompiledLibraryInLegacyFormat(string stPath)
		{
			if (APEnvironment.Engine.Projects.PrimaryProject == null)
				throw new InvalidOperationException("No primary project available");

			int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

			// Make sure the current project has a Project Info object
			CheckSufficientProjectInfo(nProjectHandle);

			// Prepare destination archive
			FileStream fileArchive = File.Create(stPath);
			ZipOutputStream zipStream = null;
			try
			{
				zipStream = new ZipOutputStream(fileArchive);
				zipStream.SetLevel(9); // Maximum compression.
				zipStream.SetComment("Automatically generated by ElreVia");

				// Start lengthy operation
				{
					IProgressCallback progressCallback = APEnvironment.Engine.StartLengthyOperation();
					try
					{
						Guid[] arrAllObjectGuids = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);
						Debug.Assert(arrAllObjectGuids != null);

						// Write each object into an entry of the destination archive
						LList<Guid> objectsToWorkOn = new LList<Guid>();
						objectsToWorkOn.AddRange(arrAllObjectGuids);
						LDictionary<Guid, bool> objectsDone = new LDictionary<Guid, bool>();
						progressCallback.NextTask(((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Strings), "CopyingObjectStubsTask"), arrAllObjectGuids.Length, ((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Strings), "CopyingObjectStubsUnit"));
						while (objectsToWorkOn.Count > 0)
						{
							// Same parent-first pass scheme as the current format: backwards for
							// removal by index, and children wait until their parent is decided.
							for (int i = objectsToWorkOn.Count - 1; i >= 0; i--) // backwards for fast deletion
							{
								// Skip objects whose parent still hasn't been done (reverse order is important here!)
								IMetaObjectStub metaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectsToWorkOn[i]);
								Debug.Assert(metaStub != null);
								if (metaStub.ParentObjectGuid != Guid.Empty)
								{
									bool parentDone;
									// The parent is still undecided; retry on a later pass.
									if (!objectsDone.TryGetValue(metaStub.ParentObjectGuid, out parentDone))
										continue;
									// A child of an excluded parent is excluded too, so whole
									// subtrees are dropped.
									if (!parentDone)
									{
										objectsDone[metaStub.ObjectGuid] = false;
										objectsToWorkOn.RemoveAt(i);
										progressCallback.TaskProgress(metaStub.Name);
										continue;
									}
								}

								// Skip device objects and unknown objects -- compiled libraries
								// must not contain those!
								if (typeof(IDeviceObject).IsAssignableFrom(metaStub.ObjectType) || typeof(IUnknownObject).IsAssignableFrom(metaStub.ObjectType))
								{
									objectsDone[metaStub.ObjectGuid] = false;
									objectsToWorkOn.RemoveAt(i);
									progressCallback.TaskProgress(metaStub.Name);
									continue;
								}

								// Check whether the object's contents must be kept
								bool requiresOpeningForLanguageModelProvision;
								// The outcome is the same as in the current format, but no set of
								// context-needing objects is kept. The legacy save does not remove
								// or rebuild language models.
								if (typeof(ILanguageModelProvider2).IsAssignableFrom(metaStub.ObjectType))
								{
									IMetaObject metaObjProvider = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectsToWorkOn[i]);
									Debug.Assert(metaObjProvider != null);
									ILanguageModelProvider2 provider = metaObjProvider.Object as ILanguageModelProvider2;
									Debug.Assert(provider != null);
									requiresOpeningForLanguageModelProvision = provider.NeedsContextForLanguageModelProvision;
								}
								else
									requiresOpeningForLanguageModelProvision = !typeof(ILanguageModelProvider).IsAssignableFrom(metaStub.ObjectType);

								// Determine meta and object for that GUID
								IMetaObject metaObj = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectsToWorkOn[i]);
								Debug.Assert(metaObj != null);
								IObject obj = metaObj.Object;
								Debug.Assert(obj != null);
								IMetaObject metaObjClone = (IMetaObject)metaObj.Clone();
								Debug.Assert(metaObjClone != null);
								IObject objClone = requiresOpeningForLanguageModelProvision ? (IObject)obj.Clone() : new EmptyObject(metaStub.ObjectType, metaStub.EmbeddedObjectTypes);
								Debug.Assert(objClone != null);
								SetObject(metaObjClone, objClone);

								// Output for meta object 
								ZipEntry entry = new ZipEntry(metaObjClone.ObjectGuid.ToString() + ".meta");
								zipStream.PutNextEntry(entry);

								// The legacy writers take no shared data storage. Each entry is
								// self-contained, and no string or schema table entries are
								// written.
								IArchiveWriter archiver = APEnvironment.CreateBinaryArchiveWriter();
								Debug.Assert(archiver != null);
								archiver.Initialize(zipStream, Encoding.UTF32);
								archiver.Save(metaObjClone);
							
								// Same for object - here the archiver must be re-created (different format)!
								entry = new ZipEntry(metaObjClone.ObjectGuid.ToString() + ".object");
								zipStream.PutNextEntry(entry);

								archiver = APEnvironment.CreateBinaryArchiveWriter();
								Debug.Assert(archiver != null);
								archiver.Initialize(zipStream, Encoding.UTF32);
								archiver.Save(objClone);

								// Successfully done
								objectsDone[metaStub.ObjectGuid] = true;
								objectsToWorkOn.RemoveAt(i);
								progressCallback.TaskProgress(metaStub.Name);
							}
						}
					}
					finally
					{
						progressCallback.Finish();
					}

					APEnvironment.ObjectMgr.FinishLoadProject(nProjectHandle);
				}

				// Store language model.
				{
					IProgressCallback progressCallback = ((IEngine)APEnvironment.Engine).StartLengthyOperation();
					try
					{
						progressCallback.NextTask(
							((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Strings), "StoringLanguageModel"),
							-1, null);

						IPreCompileContext2 preCompileContext = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetPrecompileContext(Guid.Empty) as IPreCompileContext2;
						if (preCompileContext == null)
							throw new NotSupportedException("This operation requires at least IPreCompileContext2");

						// In the legacy format the language model goes straight into the ZIP entry
						// through the encrypting writer. There is no password, signing or
						// licensing data.
						ZipEntry entry = new ZipEntry("__languagemodel.auxiliary");
						zipStream.PutNextEntry(entry);

						IArchiveWriter archiver = APEnvironment.CreateEncryptedBinaryArchiveWriter();
						Debug.Assert(archiver != null);
						archiver.Initialize(zipStream, Encoding.UTF32);
						((ILanguageModelManager21)APEnvironment.LanguageModelMgr).SavePreCompileContextToArchive(preCompileContext, archiver);
					}
					finally
					{
						progressCallback.Finish();
					}
				}
			}
			finally
			{
				// Closing writes the ZIP directory, and runs even when an earlier step threw.
				zipStream.Flush();
				zipStream.Close();
			}
		}

		/// <summary>
		/// Checks whether the project contains sufficient information for use as managed library.
		/// </summary>
		/// <param name="nProjectHandle">Handle of the project to check.</param>
		/// <returns>"&lt;title&gt;, &lt;version&gt; (&lt;company&gt;)".</returns>
		/// <exception cref="ManagedLibraryNoProjectInfoException">The project does not
		/// contain a project information object.</exception>
		/// <exception cref="ManagedLibraryNoTitleException">The project information object's
		/// <c>Title</c> property is empty.</exception>
		/// <exception cref="ManagedLibraryNoVersionException">The project information object's
		/// <c>Version</c> property is empty.</exception>
		/// <exception cref="ManagedLibraryNoCompanyException">The project information object's
		/// <c>Company</c> property is empty.</exception>
		private static string CheckSufficientProjectInfo(int nProjectHandle)
		{
			// Make sure the current project has a Project Info object
			if (!APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, Common.GUID_PROJECTINFOOBJECT))
				throw new ManagedLibraryNoProjectInfoException();
			// The object is only read, never modified.
			IMetaObject metaObj = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, Common.GUID_PROJECTINFOOBJECT);
			Debug.Assert(metaObj != null);
			IProjectInfoObject pioProject = (IProjectInfoObject)metaObj.Object;
			Debug.Assert(pioProject != null);

			// Query the Title, Version and Company
			string title = pioProject.GetValue("Title") as string;
			IVersion version = pioProject.GetValue("Version") as IVersion;
			string company = pioProject.GetValue("Company") as string;

			// Make sure these are present
			if (title == null || title.Trim().Length == 0)
				throw new ManagedLibraryNoTitleException();
			if (version == null)
				throw new ManagedLibraryNoVersionException();
			if (company == null || company.Trim().Length == 0)
				throw new ManagedLibraryNoCompanyException();

			// The result has the form "<title>, <version> (<company>)". The version part is
			// whatever the IVersion renders as a string.
			return String.Format("{0}, {1} ({2})", title, version, company);
		}

		/// <summary>
		/// Gets the specified project info value if there is one.
		/// </summary>
		/// <typeparam name="T">The expected property type.</typeparam>
		/// <param name="projectInfo">The project information object.</param>
		/// <param name="key">The property key.</param>
		/// <returns>The value, or the default type value for
		/// <typeparamref name="T"/> if there is no value or the value's
		/// type does not match.</returns>
		private static T GetProjectInfoValue<T>(IProjectInfoObject projectInfo, string key)
		{
			// Missing keys and values of another type both give default(T), so a boolean flag read
			// this way is false unless it is set to a real bool.
			if (!projectInfo.ContainsValue(key))
				return default(T);

			object value = projectInfo.GetValue(key);
			// For T = int? a boxed int passes this test, and a missing value gives null. This is
			// how FirmCode and ProductCode tell "absent" from zero.
			if (value is T)
				return (T) value;
			else
				return default(T);
		}

		/// <summary>
		/// Examines licensing information in the project's project information object.
		/// </summary>
		/// <param name="projectHandle">The project handle.</param>
		/// <param name="password">Returns the compiled library's password, or
		/// <see langword="null"/> if the compiled library isn't protected.</param>
		/// <param name="infoData">Returns the binary auxiliary data representing the
		/// licensing information (i.e. dongle or OEM license information).</param>
		/// <param name="infoDataName">Returns the name to be pushed for <paramref name="infoData"/>.</param>
		/// <exception cref="LibraryLicenseProtectionDongleException">Dongle licensing is activated,
		/// but no valid dongle was present.</exception>
		/// <exception cref="LibraryLicenseProtectionProviderException">OEM licensing is activated,
		/// but there is no OEM component providing OEM library license hooks.</exception>
		private static void GetLicensingInfo(int projectHandle, out byte[] password, out byte[] infoData, out string infoDataName)
		{
			// Make sure the current project has a Project Info object
			if (!APEnvironment.ObjectMgr.ExistsObject(projectHandle, Common.GUID_PROJECTINFOOBJECT))
				throw new ManagedLibraryNoProjectInfoException();
			IMetaObject metaObj = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, Common.GUID_PROJECTINFOOBJECT);
			Debug.Assert(metaObj != null);
			IProjectInfoObject piObject = (IProjectInfoObject) metaObj.Object;
			Debug.Assert(piObject != null);

			// Query the licensing method
			bool dongleLicensing = GetProjectInfoValue<bool>(piObject, "ActivateDongleLicensing");
			bool oemLicensing = GetProjectInfoValue<bool>(piObject, "ActivateOEMLicensing");
			// Dongle licensing takes precedence when both dongle and OEM licensing are set.
			if (dongleLicensing)
			{
				// Make sure dongle information is available
				int? firmCode = GetProjectInfoValue<int?>(piObject, "FirmCode");
				if (!firmCode.HasValue)
					throw new ManagedLibraryUnknownLicensingFirmCodeException();
				int? productCode = GetProjectInfoValue<int?>(piObject, "ProductCode");
				if (!productCode.HasValue)
					throw new ManagedLibraryUnknownLicensingProductCodeException();

				// Find the dongle and encrypt the randomized library password
				password = EncryptionUtil.GenerateRandomBytes(32);
				byte[] encryptedPassword;
				try
				{
					// Any failure while finding the dongle or encrypting with it is reported as a
					// dongle exception with the firm and product codes.
					using (CodeMeterDongle cmDongle = CodeMeterDongle.FindByProductCode((uint)firmCode.Value, (uint)productCode.Value, false, false))
						encryptedPassword = cmDongle.Encrypt(password);
				}
				catch
				{
					throw new LibraryLicenseProtectionDongleException(firmCode.Value, productCode.Value);
				}

				// Produce the licensing information (here: dongle licensing information data);
				// this is an XML file.
				StringBuilder sb = new StringBuilder();
				using (XmlTextWriter xmlw = new XmlTextWriter(new StringWriter(sb)))
				{
					xmlw.Formatting = Formatting.Indented;
					xmlw.WriteStartElement("DongleInformation");
					// The codes are written as numbers; the encrypted password is written as
					// Base64.
					xmlw.WriteElementString("FirmCode", XmlConvert.ToString(firmCode.Value));
					xmlw.WriteElementString("ProductCode", XmlConvert.ToString(productCode.Value));
					xmlw.WriteElementString("EncryptedPassword", Convert.ToBase64String(encryptedPassword));
					xmlw.WriteEndElement();
				}

				infoData = Encoding.UTF8.GetBytes(sb.ToString());
				infoDataName = "__dongle_licensing__";
			}
			else if (oemLicensing)
			{
				// Make sure library license provider is available
				IOEMLibraryLicenseProvider provider = APEnvironment.OEMLibraryLicenseProviderOrNull;
				if (provider == null)
					throw new LibraryLicenseProtectionProviderException();

				// Let the provider encrypt the randomized library password
				password = EncryptionUtil.GenerateRandomBytes(32);
				string titleVersionCompanyTriple = CheckSufficientProjectInfo(projectHandle);
				byte[] encryptedPassword;
				IDictionary<string, string> additionalData;
				provider.EncryptLicensePassword(titleVersionCompanyTriple, password, out encryptedPassword, out additionalData);

				// Produce the licensing information (here: OEM licensing information data);
				// this is an XML file.
				StringBuilder sb = new StringBuilder();
				using (XmlTextWriter xmlw = new XmlTextWriter(new StringWriter(sb)))
				{
					xmlw.Formatting = Formatting.Indented;
					xmlw.WriteStartElement("OEMLicenseInformation");
					// Additional data from the provider becomes extra elements before
					// EncryptedPassword. Keys must be valid XML element names.
					if (additionalData != null)
						foreach (KeyValuePair<string, string> item in additionalData)
							xmlw.WriteElementString(item.Key, item.Value);
					xmlw.WriteElementString("EncryptedPassword", Convert.ToBase64String(encryptedPassword));
					xmlw.WriteEndElement();
				}

				infoData = Encoding.UTF8.GetBytes(sb.ToString());
				infoDataName = "__oem_licensing__";
			}
			else
			{
				// All three outputs are null for an unprotected library. The save method tests
				// only the password for this.
				password = null;
				infoData = null;
				infoDataName = null;
			}
		}

		/// <summary>
		/// Checks whether the project requests documentation to be included.
		/// </summary>
		/// <param name="nProjectHandle">The project's handle.</param>
		/// <returns><see langword="true"/> if the project requests that documentation should be included
		/// in the compiled library, <see langword="false"/> otherwise.</returns>
		/// <exception cref="ManagedLibraryNoProjectInfoException">The project does not
		/// contain a project information object.</exception>
		public static bool CheckHasDocumentation(int nProjectHandle)
		{
			// Make sure the current project has a Project Info object
			if (!APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, Common.GUID_PROJECTINFOOBJECT))
				throw new ManagedLibraryNoProjectInfoException();
			IProjectInfoObject pioProject = null;
			try
			{
				// Any failure while reading the project info object is reported as a missing
				// project info object.
				IMetaObject metaObj = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, Common.GUID_PROJECTINFOOBJECT);
				Debug.Assert(metaObj != null);
				pioProject = (IProjectInfoObject)metaObj.Object;
				Debug.Assert(pioProject != null);
			}
			catch
			{
				throw new ManagedLibraryNoProjectInfoException();
			}

			// Documentation is present if the user set it
			if (pioProject.ContainsValue("DocFormat"))
			{
				string docFormat = pioProject.GetValue("DocFormat") as string;
				if (!String.IsNullOrEmpty(docFormat))
				{
					// The comparison ignores case: "reST", "REST" and "RestructuredText" all
					// enable documentation.
					if (docFormat.ToUpperInvariant() == "RESTRUCTUREDTEXT" || docFormat.ToUpperInvariant() == "REST")
					{
						return true;
					}
				}
			}

			return false;
		}

		#endregion

		#region Library browser support

		/// <summary>
		/// The library profile manager.
		/// </summary>
		public ILibraryProfileManager LibraryProfileMgr
		{
			get
			{
				return _libraryProfileMgr;
			}
		}

		/// <summary>
		/// Creates a new library browser to the installed libraries
		/// (managed, as well as unmanaged).
		/// </summary>
		/// <param name="callback">A progress callback to use, or <see langword="null"/>.</param>
		/// <returns>The new library browser instance.</returns>
		public ILibraryBrowser GetLibraryBrowser(IProgressCallback callback)
		{
			return new GlobalLibraryBrowser(this, callback, false);
		}

		/// <summary>
		/// <para>Creates a new library browser to the installed libraries (managed, as well as
		/// unmanaged).</para>
		/// <para>This overload allows only the 'Newest library versions' to be shown.</para>
		/// </summary>
		/// <param name="callback">A progress callback to use, or <see langword="null"/>.</param>
		/// <param name="newestVersionsOnly">If <see langword="true"/>, older versions of any given library
		/// than the one the <see cref="ILibraryBrowser.ActiveLibrary"/> resolved to are suppressed.</param>
		/// <returns>The new library browser instance.</returns>
		public ILibraryBrowser GetLibraryBrowser(IProgressCallback callback, bool newestVersionsOnly)
		{
			return new GlobalLibraryBrowser(this, callback, newestVersionsOnly);
		}

		/// <summary>
		/// Attempts to move all libraries that match the library profile manager's blacklist
		/// into the quarantine.
		/// </summary>
		/// <param name="callback">The callback to use for long-running operations.</param>
		/// <returns>An array containing the names of moved libraries in the form of <c>Repository: DisplayName</c>.</returns>
		public string[] MoveBlacklistLibrariesIntoQuarantine(IProgressCallback callback)
		{
			// Get all repositories
			IManagedLibraryRepository[] reposAllRepos = GetAllRepositories();

			// Retrieve library syntax from the library profile manager
			string[] arrSyntax = _libraryProfileMgr.Blacklist.GetEntries();

			// Relatively accurate input for IProgressCallback
			if (callback != null)
				callback.NextTask(Strings.MovingBlacklistLibrariesIntoQuarantineTask, arrSyntax.Length * reposAllRepos.Length, Strings.MovingBlacklistLibrariesIntoQuarantineUnit);

			// Now for each item in the blacklist, move the matching library of each
			// repository into quarantine.
			LList<string> llsMovedLibraries = new LList<string>();
			foreach (string sSyntax in arrSyntax)
			{
				for (int i = 0; i < reposAllRepos.Length; ++i)
				{
					IManagedLibrary library;
					IManagedLibraryRepository repos = reposAllRepos[i];
					try
					{
						library = GetLibrary(repos, sSyntax);
						// Only repositories that support quarantine are affected. Elsewhere a
						// match is silently ignored.
						if (library != null && repos is IManagedLibraryRepository4)
						{
							if (callback != null)
								callback.TaskProgress(library.DisplayName);
							((IManagedLibraryRepository4)repos).MoveLibraryIntoQuarantine(library);
							llsMovedLibraries.Add(String.Format("{0}: {1}", repos.Name, library.DisplayName));
						}
					}
					catch
					{
						// Let it be. We don't even need to check for availability here...
					}
				}
			}

			// The list is sorted before it is given to the OEM hook and returned, so both see the
			// same order.
			llsMovedLibraries.Sort();

			// Invoke OEM hook
			if (APEnvironment.Engine.OEMCustomization.HasValue("LibManObject", "MoveBlacklistLibrariesIntoQuarantine"))
			{
				// The hook runs only when the customization value is an Action over the names; any
				// other value is ignored.
				Action<IEnumerable<string>> cb = APEnvironment.Engine.OEMCustomization.GetValue("LibManObject", "MoveBlacklistLibrariesIntoQuarantine") as Action<IEnumerable<string>>;
				if (cb != null)
					cb(llsMovedLibraries);
			}

			return llsMovedLibraries.ToArray();
		}

		#endregion

		#region Library events

		/// <summary>
		/// Raised when a library is installed.
		/// </summary>
		public event EventHandler<GlobalManagedLibraryEventArgs> Installed;

		/// <summary>
		/// Raised when a library is uninstalled.
		/// </summary>
		public event EventHandler<GlobalManagedLibraryEventArgs> Uninstalled;

		#endregion

		#region Repository operations support

		/// <summary>
		/// Begins a compound operation on the specified repository.
		/// </summary>
		/// <param name="repos">The repository.</param>
		public void BeginCompoundOperation(IManagedLibraryRepository repos)
		{
			AbstractManagedLibraryRepository reposManaged = repos as AbstractManagedLibraryRepository;
			if (reposManaged == null)
				throw new ArgumentNullException("repos");

			reposManaged.BeginCompoundOperation();
		}

		/// <summary>
		/// Ends a compound operation on the specified repository.
		/// </summary>
		/// <param name="repos">The repository.</param>
		public void EndCompoundOperation(IManagedLibraryRepository repos)
		{
			AbstractManagedLibraryRepository reposManaged = repos as AbstractManagedLibraryRepository;
			if (reposManaged == null)
				throw new ArgumentNullException("repos");

			reposManaged.EndCompoundOperation();
		}

		/// <summary>
		/// Determines whether a compound operation is currently in progress.
		/// </summary>
		/// <param name="repos">The repository.</param>
		/// <returns><see langword="true" /> if there is an outstanding compound
		/// operation; <see langword="false" /> otherwise.</returns>
		public bool IsInCompoundOperation(IManagedLibraryRepository repos)
		{
			AbstractManagedLibraryRepository reposManaged = repos as AbstractManagedLibraryRepository;
			if (reposManaged == null)
				throw new ArgumentNullException("repos");

			return reposManaged.IsInCompoundOperation;
		}

		#endregion

		#region Private framework

		/// <summary>
		/// Raises the <see cref="Installed" /> event.
		/// </summary>
		/// <param name="e">The arguments to the <see cref="Installed" /> event.</param>
		protected virtual void OnInstalled(GlobalManagedLibraryEventArgs e)
		{
			// Event - trigger it
			if (Installed != null) Installed(this, e);
		}

		/// <summary>
		/// Raises the <see cref="Uninstalled" /> event.
		/// </summary>
		/// <param name="e">The arguments to the <see cref="Uninstalled" /> event.</param>
		protected virtual void OnUninstalled(GlobalManagedLibraryEventArgs e)
		{
			// Event - trigger it
			if (Uninstalled != null) Uninstalled(this, e);
		}

		/// <summary>
		/// Stores whether the repositories' consistency has already been checked.
		/// </summary>
		private static bool s_bConsistencyChecked = false;

		/// <summary>
		/// Handles an installation event of the interprocess repository and re-raises
		/// it for the managed library manager API.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The arguments to the event.</param>
		private void HandleInstalled(object sender, ReliableRepositoryEventArgs e)
		{
			// The repository is null when the path lies in no configured repository. The library
			// loader and the event subscribers are still notified, with a null repository.
			IManagedLibraryRepository repos = FindRepositoryByLibraryPath(e.Path);
			if (repos is AbstractManagedLibraryRepository)
				((AbstractManagedLibraryRepository)repos).HandleInstalled(e);
			APEnvironment.LibraryLoader.HandleInstalled(e);
			GlobalManagedLibraryEventArgs newE = new GlobalManagedLibraryEventArgs(e.DisplayName, repos);
			OnInstalled(newE);
		}

		/// <summary>
		/// Handles an uninstallation event of the interprocess repository and re-raises
		/// it for the managed library manager API.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The arguments to the event.</param>
		private void HandleUninstalled(object sender, ReliableRepositoryEventArgs e)
		{
			// The same order as installation: the repository first, then the loader, then
			// subscribers.
			IManagedLibraryRepository repos = FindRepositoryByLibraryPath(e.Path);
			if (repos is AbstractManagedLibraryRepository)
				((AbstractManagedLibraryRepository)repos).HandleUninstalled(e);
			APEnvironment.LibraryLoader.HandleUninstalled(e);
			GlobalManagedLibraryEventArgs newE = new GlobalManagedLibraryEventArgs(e.DisplayName, repos);
			OnUninstalled(newE);
		}

		/// <summary>
		/// Handles a change in any plugged in hardware locking key.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The arguments to the event.</param>
		private void HandleDongleChanged(object sender, DongleWatcherEventArgs e)
		{
			APEnvironment.LibraryLoader.HandleDongleChanged(e);
		}

		/// <summary>
		/// Finds the repository in which a path is located.
		/// </summary>
		/// <param name="path">The path to check.</param>
		/// <returns>The instance of <see cref="IManagedLibraryRepository" />, or
		/// <see langword="null" /> if not found.</returns>
		private IManagedLibraryRepository FindRepositoryByLibraryPath(string path)
		{
			// A null path becomes empty and matches only a repository whose canonical root is
			// empty.
			path = path == null ? string.Empty : Common.CanonicalizePath(path);
			foreach (IManagedLibraryRepository repos in _repositories)
			{
				string rootPath = Common.CanonicalizePath(repos.RootFolder);
				// A plain prefix match, with the first repository in list order winning. A root
				// that is a prefix of another folder name can also match; for example, a root
				// "C:\Lib" matches a path under "C:\Libs".
				if (path.StartsWith(rootPath))
					return repos;
			}

			return null;
		}

		#endregion

		/// <summary>
		/// Creates a new library resolution context.
		/// </summary>
		/// <returns>The created context.</returns>
		public ILibraryResolutionContext CreateResolutionContext()
		{
			return new LibraryResolutionContext();
		}

		/// <summary>
		/// Gets the documentation provider.
		/// </summary>
		/// <value>The documentation provider.</value>
		public ILibraryDocumentationProvider DocumentationProvider
		{
			get
			{
				// The provider is created on first access and reused afterwards.
				if (_libDocProvider == null)
					_libDocProvider = new DocumentationProvider();
				return _libDocProvider;
			}
		}

		/// <summary>
		/// The repositories we attempt to search in order.
		/// </summary>
		private ArrayList _repositories = new ArrayList();

		/// <summary>
		/// LibraryProfileManager's instance.
		/// </summary>
		private LibraryProfileManager _libraryProfileMgr = new LibraryProfileManager();

		/// <summary>
		/// Table of cached library category instances
		/// </summary>
		private LDictionary<Guid, ILibraryCategory> _categories = null;

		/// <summary>
		/// The documentation provider.
		/// </summary>
		private ILibraryDocumentationProvider _libDocProvider = null;
	}

	#endregion
}
