/*
 * Builds and keeps an in-memory list of browser data for each library of a file-based managed
 * library repository, backed by XML files named browsercache. LocalLibraryBrowser asks the
 * repository for its libraries, can keep only the highest version per title and company, then
 * reads the cache file beside each library file or, when allowed, generates and writes it.
 * LibraryBrowserLibrary holds a name and top-level nodes, loaded from cache XML, from an auxiliary
 * entry of a read-only opened project, or from a temporarily loaded library. AddLibrary,
 * RemoveLibrary and WriteCache keep the list current and rewrite a combined cache file in the
 * repository root, but only if that file already exists.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Xml;
using System.Globalization;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.ProjectArchive;
using PELTELOR.ElreVia.Utilities;

using System.Collections;

namespace PELTELOR.ElreVia.LibManObject
{
	#region DisplayNameComparer
	/// <summary>
	/// Treats display names as equal when they match after trimming surrounding whitespace and
	/// ignoring case, e.g. " Util " and "util"; the hash trims and lowercases as well, so such
	/// pairs hash alike. A null argument throws, because Trim is called on it.
	/// </summary>
	class DisplayNameComparer : IEqualityComparer<string>
	{
		#region IEqualityComparer<string> Member

		public bool Equals(string x, string y)
		{
			return string.Equals(x.Trim(), y.Trim(), StringComparison.OrdinalIgnoreCase);
		}

		public int GetHashCode(string obj)
		{
			return obj.Trim().ToLowerInvariant().GetHashCode();
		}

		#endregion

		/// <summary>
		/// The comparer keeps no state, so one shared instance serves every caller.
		/// </summary>
		internal static readonly DisplayNameComparer Singleton = new DisplayNameComparer();
	}
	#endregion

	#region CachedLibraryCategory
	class CachedLibraryCategory : ILibraryCategory
	{
		/// <summary>
		/// Id and ParentCategoryId are parsed as GUIDs, so a missing or malformed attribute makes
		/// the constructor throw. Each LocalizedName child is handled on its own: one whose Culture
		/// can't be turned into a CultureInfo is dropped by the empty catch, and the others are
		/// still read. The dictionary is created only once a first localized name is read.
		/// </summary>
		internal CachedLibraryCategory(XmlElement xmlElement)
		{
			Debug.Assert(xmlElement != null);

			_id = new Guid(xmlElement.GetAttribute("Id"));
			_parentCategoryId = new Guid(xmlElement.GetAttribute("ParentCategoryId"));
			_stDefaultName = xmlElement.GetAttribute("DefaultName");
			_version.FromString(xmlElement.GetAttribute("Version"));

			foreach (XmlNode node in xmlElement.ChildNodes)
			{
				try
				{
					if ((node is XmlElement) && (node.Name == "LocalizedName"))
					{
						CultureInfo cultureInfo = new CultureInfo(((XmlElement)node).GetAttribute("Culture"));
						string stValue = ((XmlElement)node).GetAttribute("Value");

						if (_localizedNames == null)
							_localizedNames = new LDictionary<CultureInfo, string>();

						// If a culture appears twice, the later value replaces the earlier one.
						_localizedNames[cultureInfo] = stValue;
					}
				}
				catch
				{
				}
			}
		}

		#region ILibraryCategory
		public Guid Id
		{
			get
			{
				return _id;
			}
		}

		public Guid ParentCategoryId
		{
			get
			{
				return _parentCategoryId;
			}
		}

		public string DefaultName
		{
			get
			{
				return _stDefaultName;
			}
		}

		/// <summary>
		/// Only an exact match on the given culture is used; there is no fallback to a parent
		/// culture. On a miss, including when no localized names were read at all, the flag decides
		/// between the default name and null.
		/// </summary>
		public string GetLocalizedName(CultureInfo cultureInfo, bool bReturnDefaultNameIfNotPresent)
		{
			if (cultureInfo == null)
				throw new ArgumentNullException("cultureInfo");

			if (_localizedNames != null)
			{
				string stLocalizedName;

				_localizedNames.TryGetValue(cultureInfo, out stLocalizedName);
				if (stLocalizedName == null)
				{
					if (bReturnDefaultNameIfNotPresent)
						return _stDefaultName;
					else
						return null;
				}
				else
					return stLocalizedName;
			}
			else
			{
				if (bReturnDefaultNameIfNotPresent)
					return _stDefaultName;
				return null;
			}
		}

		public IVersion Version
		{
			get
			{
				return _version;
			}
		}
		#endregion

		#region Internal Methods
		/// <summary>
		/// Writes one LibraryCategory element that the XmlElement constructor reads back; the GUIDs
		/// use the braced "B" format. Every known culture is probed with the default-name fallback
		/// turned off, so only cultures that have a real entry produce LocalizedName children.
		/// </summary>
		internal static void Save(XmlWriter writer, ILibraryCategory libraryCategory)
		{
			Debug.Assert(writer != null);
			Debug.Assert(libraryCategory != null);

			writer.WriteStartElement("LibraryCategory");

			writer.WriteAttributeString("Id", libraryCategory.Id.ToString("B"));
			writer.WriteAttributeString("ParentCategoryId", libraryCategory.ParentCategoryId.ToString("B"));
			writer.WriteAttributeString("DefaultName", libraryCategory.DefaultName);
			writer.WriteAttributeString("Version", libraryCategory.Version.ToString());

			foreach (CultureInfo cultureInfo in ALL_CULTURES)
			{
				string stLocalizedName = libraryCategory.GetLocalizedName(cultureInfo, false);
				if (stLocalizedName != null)
				{
					writer.WriteStartElement("LocalizedName");
					writer.WriteAttributeString("Culture", cultureInfo.Name);
					writer.WriteAttributeString("Value", stLocalizedName);
					writer.WriteEndElement();
				}
			}

			writer.WriteEndElement();
		}
		#endregion

		#region Private Fields
		private Guid _id;
		private Guid _parentCategoryId;
		private string _stDefaultName;
		private LDictionary<CultureInfo, string> _localizedNames;
		private IVersion _version = APEnvironment.CreateVersionImpl();

		/// <summary>
		/// Computed once for the type; Save walks this whole list for each category it writes.
		/// </summary>
		private static readonly CultureInfo[] ALL_CULTURES = CultureInfo.GetCultures(CultureTypes.AllCultures);
		#endregion
	}
	#endregion


	class LocalLibraryBrowser : ILibraryBrowser
	{
		/// <summary>
		/// _libraries is filled only if every library yields browser data and the progress callback
		/// does not abort. Otherwise it stays null, and AddLibrary and RemoveLibrary treat that as
		/// not initialized. Progress is reported only when completeIfNecessary is set and a
		/// callback is given.
		/// </summary>
		internal LocalLibraryBrowser(AbstractFileBasedManagedLibraryRepository repository, IProgressCallback callback, bool newestVersionsOnly, bool completeIfNecessary)
		{
			if (repository == null)
				throw new ArgumentNullException("repository");

			_repository = repository;

			// load system librarys from the repository
			LList<LibraryBrowserLibrary> browserLibraries = new LList<LibraryBrowserLibrary>();
			bool bBrowserCacheFilesCreated = false;
			bool bMultipleVersionsFound = false;
			IManagedLibrary[] repoLibraries = repository.GetAllLibraries();
			if (newestVersionsOnly)
			{
				LDictionary<string, IManagedLibrary> newestLibraries = new LDictionary<string, IManagedLibrary>();
				foreach (IManagedLibrary lib in repoLibraries)
				{
					// The key groups versions of one library, e.g. two entries "Util (C)" at 1.0
					// and 2.0 leave only 2.0. Versions are compared as System.Version.
					string name = string.Format("{0} ({1})", lib.Title, lib.Company);
					newestLibraries.TryGetValue(name, out IManagedLibrary existingLib);
					if (existingLib == null || (Version)existingLib.Version < (Version)lib.Version)
					{
						newestLibraries[name] = lib;
					}
				}

				// Any key that had more than one entry makes the filtered count smaller than the
				// original count.
				if (repoLibraries.Length != newestLibraries.Count)
				{
					// Multiple versions of a library exist, which are filtered out now.
					// This implies that at least one browser cache file needs to be updated.
					bMultipleVersionsFound = true;
				}

				repoLibraries = new IManagedLibrary[newestLibraries.Count];
				newestLibraries.Values.CopyTo(repoLibraries, 0);
			}

			if (completeIfNecessary && callback != null)
			{
				callback.NextTask(Strings.GeneratingSearchIndex_Text, repoLibraries.Length, Strings.GeneratingSearchIndex_Unit);
			}

			foreach (IManagedLibrary lib in repoLibraries)
			{
				if (completeIfNecessary && callback != null)
				{
					callback.TaskProgress(lib.DisplayName);

					if (callback.Aborting)
					{
						// An abort discards everything collected so far, so no partial list is
						// kept.
						browserLibraries = null;
						break;
					}
				}

				LibraryBrowserLibrary browserLib = GetLibrary(lib);
                if (browserLib == null)
                {
					// no cached library found, try to load it
					if (completeIfNecessary)
                    {
						browserLib = CreateLibrary(lib); // create cached library
						bBrowserCacheFilesCreated = true;
					}
				}

				if (browserLib == null)
				{
					// A library with neither a readable cache nor permission to generate one
					// leaves the whole browser without a list.
					browserLibraries = null;
					break;
				}

				browserLibraries.Add(browserLib);
			}

			if (browserLibraries != null)
			{
				_libraries = browserLibraries.ToArray();
			}

			// The root cache is rewritten only when a per-library cache was newly generated and no
			// versions were filtered out. WriteLegacyCache also does nothing when the list is null
			// or the root file is missing.
			if (bBrowserCacheFilesCreated && !bMultipleVersionsFound)
			{
				string stFile = Path.Combine(_repository.RootFolder, CACHE_FILE);
				WriteLegacyCache(stFile, _libraries);
			}
		}
        // Load cached library nodes from disk.
        private LibraryBrowserLibrary GetLibrary(IManagedLibrary manlib)
        {
            // The cache is the browsercache file in the directory of the library file. A null
            // path, a missing file or any load or parse error all return null, which the
            // constructor treats as no cache.
            string stPath = _repository.GetFilePath(manlib);

            if (stPath == null)
                return null;

            string stCache = Path.Combine(Path.GetDirectoryName(stPath), CACHE_FILE);
            if (File.Exists(stCache))
            {
                try
                {
                    XmlDocument dom = new XmlDocument();
                    dom.XmlResolver = null;
                    dom.Load(stCache);
                    XmlElement rootNode = dom.DocumentElement;
                    return new LibraryBrowserLibrary(rootNode);
                }
                catch
                {
                    return null;
                }
            }
            return null;
        }

        private LibraryBrowserLibrary CreateLibrary(IManagedLibrary manlib)
        {
            // Unlike GetLibrary, errors from loading the library or writing the file propagate.
            // Null is returned only when the repository has no path for the library.
            string stPath = _repository.GetFilePath(manlib);
            if (stPath == null)
                return null;

            string stCache = Path.Combine(Path.GetDirectoryName(stPath), CACHE_FILE);

            LibraryBrowserLibrary libary = new LibraryBrowserLibrary(manlib, stPath);
            // Overwrites any existing browsercache beside the library with an indented UTF-8
            // document.
            XmlTextWriter writer = new XmlTextWriter(stCache, Encoding.UTF8);
            writer.Formatting = Formatting.Indented;
            writer.WriteStartDocument();
            libary.Save(writer);
            writer.WriteEndDocument();
            writer.Close();
            return libary;
        }
		#region ILibraryBrowser
		/// <summary>
		/// Null when the constructor did not finish building the list.
		/// </summary>
		public ILibraryBrowserLibrary[] Libraries
		{
			get
			{
				return _libraries;
			}
		}
        #endregion

		#region Internal Methods
		/// <summary>
		/// Adds a library to the library browser. This method also writes the newly added archive to the cache file if <paramref name="writeImmediately"/> is <b>true</b>.
		/// </summary>
		/// <param name="library">The library to add.</param>
		/// <param name="stPath">The path to the library to add. Optional, may be <b>null</b>.</param>
		/// <param name="writeCache">If set to <b>true</b>, the changes are written to the legacy cache file.</param>
		internal void AddLibrary(IManagedLibrary library, string stPath, bool writeCache)
		{
			if (library == null)
				throw new ArgumentNullException("library");

			// With no list, only the per-library cache file is written and the list stays null.
			if (_libraries == null)
			{
				// LocalLibraryBrowser was not correctly initialized.
				CreateLibrary(library);
				return;
			}

			bool bReplacedExisting = false;
			for (int i = 0; i < _libraries.Length; i++)
			{
				// Matching is an exact, case-sensitive comparison, unlike DisplayNameComparer.
				// Only the first match is replaced.
				if (_libraries[i].Name == library.DisplayName)
				{
					_libraries[i] = CreateLibrary(library);

					bReplacedExisting = true;
					break;
				}
			}

			if (!bReplacedExisting)
			{
				// Array.Resize allocates a new array, so arrays handed out earlier by Libraries no
				// longer see later changes.
				Array.Resize(ref _libraries, _libraries.Length + 1);
				_libraries[_libraries.Length - 1] = CreateLibrary(library);
			}

			if (writeCache)
			{
				string stFile = Path.Combine(_repository.RootFolder, CACHE_FILE);
				WriteLegacyCache(stFile, _libraries);
			}
		}

		/// <summary>
		/// Removes a library from the library browser. This method also writes the changes to the cache file if <paramref name="writeImmediately"/> is <b>true</b>.
		/// </summary>
		/// <param name="library">The library to remove.</param>
		/// <param name="writeImmediately">If set to <b>true</b>, the changes are immediately written to the legacy cache file.</param>
		internal void RemoveLibrary(IManagedLibrary library, bool writeImmediately)
		{
			if (library == null)
				throw new ArgumentNullException("library");

			if (_libraries == null)
			{
				// LocalLibraryBrowser was not correctly initialized, but this does not mean that the library was added.
				return;
			}

			// Removes the first entry whose name equals the display name exactly. Later entries
			// move down one place, e.g. removing B from [A, B, C] gives [A, C]. The cache is still
			// rewritten when requested, even if nothing matched.
			int iLibraryToRemove = -1;
			for (int i = 0; i < _libraries.Length; i++)
			{
				if (_libraries[i].Name == library.DisplayName)
				{
					iLibraryToRemove = i;
					break;
				}
			}

			if (iLibraryToRemove >= 0)
			{
                for (int i = iLibraryToRemove + 1; i < _libraries.Length; ++i)
                {
                    _libraries[i - 1] = _libraries[i];
                }
                Array.Resize(ref _libraries, _libraries.Length - 1);
			}

			if (writeImmediately)
			{
				string stFile = Path.Combine(_repository.RootFolder, CACHE_FILE);
				WriteLegacyCache(stFile, _libraries);
			}
		}

		/// <summary>
		/// Triggers a write of the legacy cache file. This is required to remove installed libraries from the browser cache file.
		/// </summary>
		internal void WriteCache()
		{
			string stFile = Path.Combine(_repository.RootFolder, CACHE_FILE);
			WriteLegacyCache(stFile, _libraries);
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Writes the legacy cache file with support for the old library manager.
		/// </summary>
		/// <param name="stFile">The path to the cache file under which the given library nodes need to be cached.</param>
		/// <param name="libraries">The library node for the legacy cache file.</param>
		private static void WriteLegacyCache(string stFile, ILibraryBrowserLibrary[] libraries)
		{
			// This method only overwrites an existing root cache file and never creates one. It
			// writes a LibraryBrowser element holding one Library element per entry and adds no
			// XML declaration.
			if (libraries == null)
				return;

			// Do not save the browser cache if the file no longer exists.
			if (!File.Exists(stFile))
				return;

			Debug.Assert(stFile != null);
			Debug.Assert(libraries != null);

			XmlTextWriter writer = new XmlTextWriter(stFile, Encoding.UTF8);
			writer.Formatting = Formatting.Indented;
			writer.WriteStartElement("LibraryBrowser");
			foreach (ILibraryBrowserLibrary library in libraries)
			{
				LibraryBrowserLibrary realLibrary = (LibraryBrowserLibrary)library;
				realLibrary.Save(writer);
			}
			writer.WriteEndElement();
			writer.Close();
		}
		#endregion

		#region Private Fields
		private AbstractFileBasedManagedLibraryRepository _repository;
        private LibraryBrowserLibrary[] _libraries;

		/// <summary>
		/// The same name is used for the file beside each library and for the combined file in the
		/// repository root.
		/// </summary>
		private static readonly string CACHE_FILE = "browsercache";
		#endregion
	}

	class LibraryBrowserLibrary : ILibraryBrowserLibrary
	{
		internal LibraryBrowserLibrary(XmlElement element)
		{
			if (element == null)
				throw new ArgumentNullException("element");

			// A missing Name attribute gives an empty name rather than null.
			_stName = element.GetAttribute("Name");
			_nodes = GetNodesFromXml(element);
		}

		internal LibraryBrowserLibrary(IManagedLibrary library, string stPath)
		{
            if (library == null)
                throw new ArgumentNullException("library");

            _stName = library.DisplayName;

			// A library of type IManagedLibrary5 that carries license requirements is not loaded.
			// Instead its project file is opened read-only and precomputed XML is read from its
			// "__browser_cache__" auxiliary entry; without that entry, the library gets no nodes.
			bool notLoadedLibraries = library is IManagedLibrary5 && ((IManagedLibrary5)library).RequiredLicenseInfo != null;

			if (notLoadedLibraries)
			{
				IProject project = null;
				try
				{
					project = APEnvironment.Engine.Projects.OpenProject(stPath, new Guid[] { ProjectAttributes.ReadOnly });
					if (APEnvironment.ObjectMgr.ExistsAuxiliaryFileEntry(project.Handle, "__browser_cache__"))
					{
						using (ChunkedMemoryStream cms = new ChunkedMemoryStream())
						{
							APEnvironment.ObjectMgr.GetAuxiliaryFileEntry(project.Handle, "__browser_cache__", cms);
							// The stream has just been written, so it is rewound before
							// XmlDocument reads it from the start.
							cms.Position = 0;

							XmlDocument dom = new XmlDocument();
							dom.XmlResolver = null;
							dom.Load(cms);
							_nodes = GetNodesFromXml(dom.DocumentElement);
						}
					}
				}
				finally
				{
					if (project != null)
						project.Close();
				}
			}
			else
			{
				string stTempContext = null;
				try
				{
					IFileReference reference;
					// The returned context string is matched against project Ids, and
					// case-insensitively against compile-context library paths. The finally block
					// unloads the library even when building the nodes throws; the exception
					// itself still propagates.
					stTempContext = APEnvironment.LibraryLoader.LoadTemporaryLibrary(library, stPath, out reference);

					// find project
					IProject project = null;
					foreach (IProject existingProject in APEnvironment.Engine.Projects.Projects)
					{
						if (existingProject.Id == stTempContext)
						{
							project = existingProject;
							break;
						}
					}

					// find precompilecontext
					IPreCompileContext pcc = null;
					foreach (IPreCompileContext existingPcc in APEnvironment.LanguageModelMgr.LibraryContexts)
					{
						if (string.Equals(existingPcc.LibraryPath, stTempContext, StringComparison.OrdinalIgnoreCase))
						{
							pcc = existingPcc;
							break;
						}
					}

					// If no project matched, the nodes stay null and the fallback below applies.
					// If no context matched, pcc is passed on as null.
					if (project != null)
					{
						_nodes = GetNodesFromCompileContext(project.Handle, pcc);
					}
				}
				finally
				{
					if (stTempContext != null)
						APEnvironment.LibraryLoader.UnloadTemporaryLibrary(stTempContext);
				}
			}

			// After this, Nodes is never null for a library built by this constructor.
			if (_nodes == null)
				_nodes = new LibraryBrowserNode[0];
		}

		/// <summary>
		/// Builds nodes from a project that is already open and its compile context, with no
		/// loading, unloading or cache writing.
		/// </summary>
		internal LibraryBrowserLibrary(int projectHandle, IPreCompileContext pcc, string name)
		{
			_stName = name;

			_nodes = GetNodesFromCompileContext(projectHandle, pcc);
        }

		#region ILibraryBrowserLibrary
		public string Name
		{
			get
			{
				return _stName;
			}
		}

		public ILibraryBrowserNode[] Nodes
		{
			get
			{
				return _nodes;
			}
		}
		#endregion

		#region Internal Methods
		/// <summary>
		/// The output is the form that the XmlElement constructor reads back, with each node
		/// serializing itself inside the Library element.
		/// </summary>
		internal void Save(XmlWriter writer)
		{
			writer.WriteStartElement("Library");
			writer.WriteAttributeString("Name", _stName);

			foreach (LibraryBrowserNode node in _nodes)
			{
				node.Save(writer);
			}

			writer.WriteEndElement();
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Only direct child elements named Node are read, each as a root node with no parent. A
		/// node whose parsing throws is silently dropped, and a null element gives an empty array.
		/// </summary>
		private static LibraryBrowserNode[] GetNodesFromXml(XmlElement element)
		{
			LList<LibraryBrowserNode> nodes = new LList<LibraryBrowserNode>();
			if (element != null)
			{
				foreach (XmlNode node in element.ChildNodes)
				{
					if ((node is XmlElement) && (node.Name == "Node"))
					{
						try
						{
							LibraryBrowserNode libNode = new LibraryBrowserNode(null, (XmlElement)node);
							nodes.Add(libNode);
						}
						catch
						{
						}
					}
				}
			}
			return nodes.ToArray();
		}

		/// <summary>
		/// Every object in the project is visited, but only objects whose ParentObjectGuid is empty
		/// become top-level nodes. An object whose stub lookup or node construction throws is
		/// skipped.
		/// </summary>
		private static LibraryBrowserNode[] GetNodesFromCompileContext(int projectHandle, IPreCompileContext pcc)
		{
			LList<LibraryBrowserNode> nodes = new LList<LibraryBrowserNode>();

			foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(projectHandle))
			{
				try
				{
					IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, guid);

					if (stub.ParentObjectGuid == Guid.Empty)
					{
						LibraryBrowserNode node = new LibraryBrowserNode(null, stub, pcc);
						nodes.Add(node);
					}
				}
				catch
				{
				}
			}

			return nodes.ToArray();
		}
		#endregion

		#region Private Fields
		private string _stName;
		private LibraryBrowserNode[] _nodes;
		#endregion
	}
}
