/*
 * Keeps a repository of managed libraries in a folder tree laid out as root, company, title and
 * version, with an XML index file in the root that lists each installed library and library
 * category. Reads go through CachedLibraries and CachedLibraryCategories, which load the index
 * under _cacheLock. They rebuild the index from a folder scan and rewrite it whenever it is
 * absent, unreadable or older than the legacy index. A background thread drops the in-memory copy
 * when the index file changes on disk, and install or uninstall events from another process do the
 * same. Installing opens the library as a project, checks its identity, blacklist entry, signature
 * and, for interface libraries, compatibility with neighbouring versions through a sandboxed copy,
 * then copies the file with its project info, dependency list and documentation. Between
 * BeginCompoundOperation and the outermost matching EndCompoundOperation, the index write and the
 * install and uninstall events are held back.
 */
using System;
using System.IO;
using System.Xml;
using System.Linq;
using System.Text;
using System.Threading;
using System.Diagnostics;
using System.Collections;
using System.Globalization;
using System.IO.Compression;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Security;

using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ProjectInfoObject;

namespace PELTELOR.ElreVia.LibManObject
{
  [SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification = "Should be resolved with CDS-78428")]
  public abstract class AbstractFileBasedManagedLibraryRepository : AbstractManagedLibraryRepository
  {
    private const string CACHE_FILE_VERSION = "3-5-15-0";
    /// <summary>
    /// The index name carries a format tag. WriteCache with bDeleteOtherCacheFiles removes every
    /// root file whose name before its first dot is "cache", except this one, e.g. the legacy
    /// "cache" or "cache.old".
    /// </summary>
    private const string CACHE_FILE = "cache.3-5-15-0";
    /// <summary>
    /// Name of the library profile file in the root, opened whole by CreateLibraryProfileStream and
    /// OpenLibraryProfileStream.
    /// </summary>
    private const string PROFILE_FILE = "profile";

    // before 3.5.15
    private const string CACHE_FILE_BEFORE_SP15 = "cache";

    //
    // CACHE
    //

    private readonly object _cacheLock = new object();
    /// <summary>
    /// Fields with the RequiresLock suffix are read and written only while _cacheLock is held. A
    /// null library map means the cache must be reloaded, which the next CachedLibraries or
    /// CachedLibraryCategories access does.
    /// </summary>
    private LDictionary<string, IManagedLibrary> _cachedLibrariesRequiresLock;
    /// <summary>
    /// Categories by id; loaded and rebuilt together with the library map.
    /// </summary>
    private LDictionary<Guid, ILibraryCategory> _cachedLibraryCategoriesRequiresLock;
    /// <summary>
    /// Results of EvaluateVersion for newest-version requests, keyed by "Title, Company"; emptied
    /// by HandleInstalled and HandleUninstalled.
    /// </summary>
    private readonly LDictionary<string, Version> _cachedNewestVersions = new LDictionary<string, Version>();
    /// <summary>
    /// Write time of the index as last loaded or written by this instance; the watcher thread
    /// compares the file's current write time against it.
    /// </summary>
    private DateTime _cacheFileTimestampRequiresLock = DateTime.MinValue;

    // data guarded by _cacheLock
    private readonly LDictionary<string, string> _cachedFilePaths = new LDictionary<string, string>();

    // data guarded by _cacheLock
    private readonly LList<CompoundOperationItem> _compoundOperationItems = new LList<CompoundOperationItem>();
    /// <summary>
    /// Nesting depth of compound operations; zero means install and uninstall write the index and
    /// raise events immediately.
    /// </summary>
    private int _compoundOperationDepth;

    /// <summary>
    /// Created lazily by GetLibraryBrowserInternal under _libraryBrowserLock.
    /// </summary>
    private LocalLibraryBrowser _libraryBrowser;
    private readonly object _libraryBrowserLock = new object();

    /// <summary>
    /// Each instance starts one watcher thread whose loop never ends; as a background thread it
    /// does not keep the process alive.
    /// </summary>
    protected AbstractFileBasedManagedLibraryRepository()
    {
      // periodically check if the cache file has changed on disk
      new Thread(UpdateCacheFileTimestampThreadFunc) { IsBackground = true }.Start();
    }

    /// <summary>
    /// True only when the root folder exists and the repository is enabled; otherwise throws
    /// ManagedLibraryRepositoryNotAvailableException when asked to, or returns false. The catch
    /// blocks of the query methods call it with true, so a lost folder replaces whatever error was
    /// thrown.
    /// </summary>
    public override bool CheckAvailability(bool bThrowOnFailure)
    {
      if (Directory.Exists(RootFolder) && Enabled)
        return true;

      if (bThrowOnFailure)
        throw new ManagedLibraryRepositoryNotAvailableException(Name, RootFolder);

      return false;
    }

    /// <summary>
    /// Deletes only the current-format index. The in-memory cache stays as it is until the watcher
    /// thread sees the file is gone and drops it.
    /// </summary>
    internal override void DeleteCache()
    {
      string filepath = Path.Combine(RootFolder, CACHE_FILE);
      if (AuthFile.Exists(filepath))
        AuthFile.Delete(filepath);
    }

    /// <summary>
    /// Flattens the message providers of the full check into plain message strings.
    /// </summary>
    public EConsistencyResult CheckConsistency(out string[] messages)
    {
      ConsistencyCheckResult ccr = CheckConsistency();
      messages = ccr.Messages.Select(mp => mp.Message).ToArray();

      return ccr.Result;
    }

    /// <summary>
    /// Judges the folder in stages. A readable, current index is consistent. With no index at all,
    /// a scan that finds at least one library is consistent. An empty root folder is consistent.
    /// Anything else returns the ReadCache status, or Inconsistent when no index existed, with at
    /// least one message.
    /// </summary>
    public override ConsistencyCheckResult CheckConsistency()
    {
      try
      {
        LList<MessageProvider> messages = new LList<MessageProvider>();
        EConsistencyResult runResult = EConsistencyResult.Inconsistent;

        string cacheFilePath = Path.Combine(RootFolder, CACHE_FILE);

        // Check if the cache file can be read and is up to date.
        if (AuthFile.Exists(cacheFilePath))
        {
          // The parsed maps are discarded; only the status matters. A present but stale or broken
          // index keeps its status, e.g. OutdatedCache, and the scan below is skipped.
          runResult = ReadCache(RootFolder, out var _, out var _);
          if (EConsistencyResult.Consistent == runResult)
            return new ConsistencyCheckResult(EConsistencyResult.Consistent, messages);
        }

        // At this point, either there is no valid cache file or the cache cannot be read.
        // Check if we can create a valid cache file.
        if (!AuthFile.Exists(cacheFilePath))
        {
          // Creating the root here means the emptiness test below succeeds for a repository that
          // did not exist yet.
          if (!Directory.Exists(RootFolder))
          {
            Directory.CreateDirectory(RootFolder);
          }

          // The scan result is not written to disk here. CollectCache returns empty maps plus
          // messages when any library lacks project info.
          messages.AddRange(CollectCache(RootFolder, out var cachedLibraries, out var cachedLibraryCategories));
          if (cachedLibraries != null)
          {
            if (cachedLibraries.Count > 0)
              return new ConsistencyCheckResult(EConsistencyResult.Consistent, messages);
          }
        }

        // An empty root, including one just created, is treated as a fresh repository.
        if (Directory.GetFileSystemEntries(RootFolder).Length == 0)
          return new ConsistencyCheckResult(EConsistencyResult.Consistent, messages);

        // Guarantees the caller gets at least one explanation when the result is not Consistent.
        if (!messages.Any())
          messages.Add(new MessageProvider(string.Format(Strings.FolderDoesNotAppearToBeARepository, RootFolder)));

        return new ConsistencyCheckResult(runResult, messages);
      }
      catch
      {
        // Check whether the file source no longer exists
        // this allows for consistent check to ignore whether the last checked repository was the network drive
        if (!CheckAvailability(false))
          return new ConsistencyCheckResult(EConsistencyResult.Consistent, Array.Empty<MessageProvider>());

        // Any other failure while the repository is still available reaches the caller unchanged.
        throw;
      }
    }

    /// <summary>
    /// Polls once a second for as long as the process runs. It checks the disk only while a cache
    /// is loaded, and drops that cache when the index was deleted or rewritten after the recorded
    /// timestamp, e.g. by another process; the next cache access then reloads it.
    /// </summary>
    private void UpdateCacheFileTimestampThreadFunc()
    {
      while (true)
      {
        lock (_cacheLock)
        {
          if (_cachedLibrariesRequiresLock != null)
          {
            FileInfo fiCacheFile = new FileInfo(Path.Combine(RootFolder, CACHE_FILE));
            // LastWriteTime is local time, the same clock used for the recorded timestamp by
            // AssertUpToDateCache and the writers.
            if (!fiCacheFile.Exists || fiCacheFile.LastWriteTime > _cacheFileTimestampRequiresLock)
              _cachedLibrariesRequiresLock = null;
          }
        }

        Thread.Sleep(1000);
      }
    }

    /// <summary>
    /// Returns the live dictionary, not a copy. The lock covers only the load, so callers that
    /// enumerate it later do so outside the lock.
    /// </summary>
    private IDictionary<string, IManagedLibrary> CachedLibraries
    {
      get
      {
        lock (_cacheLock)
        {
          AssertUpToDateCache();
          return _cachedLibrariesRequiresLock;
        }
      }
    }

    private IDictionary<Guid, ILibraryCategory> CachedLibraryCategories
    {
      get
      {
        lock (_cacheLock)
        {
          AssertUpToDateCache();
          return _cachedLibraryCategoriesRequiresLock;
        }
      }
    }

    /// <summary>
    /// Must run with _cacheLock held. First tries the index file; if that yields anything but
    /// Consistent, it scans the folder tree and writes a fresh index without removing older-format
    /// files.
    /// </summary>
    private void AssertUpToDateCache()
    {
      var cacheStatus = _cachedLibrariesRequiresLock != null ? EConsistencyResult.Consistent : EConsistencyResult.Inconsistent;
      if (cacheStatus != EConsistencyResult.Consistent)
      {
        string cacheFilePath = Path.Combine(RootFolder, CACHE_FILE);

        cacheStatus = ReadCache(RootFolder, out _cachedLibrariesRequiresLock, out _cachedLibraryCategoriesRequiresLock);
        // Records the file's own write time so the watcher does not treat this load as a change.
        _cacheFileTimestampRequiresLock = new FileInfo(cacheFilePath).LastWriteTime;
      }

      if (cacheStatus != EConsistencyResult.Consistent)
      {
        // ReadCache leaves the maps null or incomplete on failure, so both are always replaced
        // here by the scan result, which may be empty.
        CollectCache(RootFolder, out _cachedLibrariesRequiresLock, out _cachedLibraryCategoriesRequiresLock);
        WriteCache(RootFolder, _cachedLibrariesRequiresLock, _cachedLibraryCategoriesRequiresLock, bDeleteOtherCacheFiles: false);
        // Taken right after the write so that this instance's own write is not seen as an outside
        // change.
        _cacheFileTimestampRequiresLock = DateTime.Now;
      }
    }

    /// <summary>
    /// Must be called with _cacheLock held; CachedLibraries takes the same lock again, which
    /// Monitor allows for the owning thread. Entries are keyed by display name, so a library with
    /// the same display name replaces the earlier one.
    /// </summary>
    private void AddLibraryToCache(IManagedLibrary managedLibrary, string path)
    {
      Debug.Assert(managedLibrary != null);
      CachedLibraries[managedLibrary.DisplayName] = managedLibrary;
      // Categories from the library's project info merge by id. An incoming category replaces a
      // cached one with the same id when its version is equal or higher, e.g. 1.2 replaces 1.1 and
      // another 1.2, but not 1.3.
      if (managedLibrary.ProjectInfo.GetValue("LibraryCategories") is ILibraryCategory[] libraryCategories)
      {
        foreach (ILibraryCategory libraryCategory in libraryCategories)
        {
          if (CachedLibraryCategories.ContainsKey(libraryCategory.Id))
          {
            Version existingLibraryCategoryVersion = CachedLibraryCategories[libraryCategory.Id].Version.ToVersion();
            if (libraryCategory.Version.ToVersion() >= existingLibraryCategoryVersion)
            {
              CachedLibraryCategories[libraryCategory.Id] = libraryCategory;
            }
          }
          else
          {
            CachedLibraryCategories[libraryCategory.Id] = libraryCategory;
          }
        }
      }

      // Remembers where the file was copied so GetFilePath can skip its directory search.
      _cachedFilePaths[managedLibrary.DisplayName] = path;
    }

    /// <summary>
    /// Leaves the cache untouched when it is not loaded, since the next load reads the disk state
    /// anyway. The old cached instance has its signature info invalidated before it is removed.
    /// </summary>
    private void RemoveLibraryFromCache(IManagedLibrary managedLibrary)
    {
      Debug.Assert(managedLibrary != null);

      lock (_cacheLock)
      {
        if (_cachedLibrariesRequiresLock != null)
        {
          _cachedLibrariesRequiresLock.TryGetValue(managedLibrary.DisplayName, out IManagedLibrary oldMgdLib);
          if (oldMgdLib is ManagedLibrary oldMgdLibImpl)
            oldMgdLibImpl.InvalidateSignatureInfo();

          _cachedLibrariesRequiresLock.Remove(managedLibrary.DisplayName);
        }
      }

      _cachedFilePaths.Remove(managedLibrary.DisplayName);
    }

    /// <summary>
    /// Removes the documentation of one version, then prunes upward. It deletes the version folder,
    /// then the library's documentation root if GetNewestVersion finds no version left, then the
    /// parent folder if it has no subfolders left. Nothing happens when the provider gives no root
    /// or the root does not exist.
    /// </summary>
    internal static void RemoveLibraryDocumentation(IManagedLibrary managedLibrary)
    {
      Debug.Assert(managedLibrary != null);

      Version dummy = null;
      DocumentationProvider documentationProvider = ((IManagedLibraryManager10)APEnvironment.ManagedLibraryMgr).DocumentationProvider as DocumentationProvider;
      string docRoot = documentationProvider
        .LibraryRootPath(managedLibrary.DisplayName, out int _, out string _, out string _, out dummy);
      if (!string.IsNullOrEmpty(docRoot) && Directory.Exists(docRoot))
      {
        string docVersionRoot = managedLibrary.Version.ToString();
        string docTitleFolder = Path.Combine(docRoot, docVersionRoot);
        DeleteDirectory(docTitleFolder);

        if (documentationProvider.GetNewestVersion(docRoot) == null)
          DeleteDirectory(docRoot);

        string parentDir = Path.GetDirectoryName(docRoot);
        if (Directory.GetDirectories(parentDir).Length == 0)
          DeleteDirectory(parentDir);
      }
    }

    /// <summary>
    /// Parses the index into fresh maps. Returns InvalidCache for a wrong root element or a missing
    /// or non-numeric legacy timestamp, and OutdatedCache when the legacy index was written after
    /// this one. Returns ExpectedFolderMissing on DirectoryNotFoundException and Inconsistent for
    /// any other exception; in those two cases both maps are set to null.
    /// </summary>
    private static EConsistencyResult ReadCache(string stRootFolder, out LDictionary<string, IManagedLibrary> cachedLibraries, out LDictionary<Guid, ILibraryCategory> cachedLibraryCategories)
    {
      string cacheFile = Path.Combine(stRootFolder, CACHE_FILE);
      try
      {
        cachedLibraries = new LDictionary<string, IManagedLibrary>(DisplayNameComparer.Singleton);
        cachedLibraryCategories = new LDictionary<Guid, ILibraryCategory>();

        string stBaseDir = Path.GetDirectoryName(cacheFile);
        XmlDocument doc = new XmlDocument();
        // FileShare.ReadWrite lets the read proceed while another process holds the file open for
        // writing.
        using (AuthFileStream fileStream = AuthFile.Open(cacheFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
          doc.Load(fileStream);

        if (doc.DocumentElement.Name != "LibraryRepository")
          return EConsistencyResult.InvalidCache;

        // determine if there is newer modified legacy cache file in the repository
        long timestampLegacyCache = GetTimestampLegacyCacheTimestamp(stRootFolder);

        // --- check whether the timestamp in the cache file is invalid ---
        string timestampLegacyCacheInCacheFile = doc.DocumentElement.GetAttribute("TimestampLegacyCache");
        long timestampLegacyCacheInCacheFileTicks = -1;

        // The stored value is the legacy index's UTC write time in ticks at the time this index
        // was written, or -1 when there was none. Example: stored -1 with a legacy file now
        // present gives -1 < its ticks, so OutdatedCache; once the legacy file is deleted both
        // sides are -1 and the check passes.
        if (long.TryParse(timestampLegacyCacheInCacheFile, out timestampLegacyCacheInCacheFileTicks))
        {
          // Timestamp in cache indicates that the cache cache is outdated
          if (timestampLegacyCacheInCacheFileTicks < timestampLegacyCache)
            return EConsistencyResult.OutdatedCache;
        }
        else
        {
          return EConsistencyResult.InvalidCache;
        }

        foreach (XmlNode node in doc.DocumentElement.ChildNodes)
        {
          if (node is XmlElement && node.Name == "Library")
          {
            // Relative paths are resolved against the root folder; rooted paths are used as they
            // stand.
            string stPath = MakeAbsolute(stBaseDir, ((XmlElement)node).GetAttribute("Path"));
            string stTitle = ((XmlElement)node).GetAttribute("Title");
            string stVersion = ((XmlElement)node).GetAttribute("Version");
            string stCompany = ((XmlElement)node).GetAttribute("Company");
            string stDefaultNamespace = ((XmlElement)node).GetAttribute("DefaultNamespace");
            string stCategoryIds = ((XmlElement)node).GetAttribute("CategoryIds");
            string stFirmCode = ((XmlElement)node).GetAttribute("FirmCode");
            string stProductCode = ((XmlElement)node).GetAttribute("ProductCode");
            string stActivationUrl = ((XmlElement)node).GetAttribute("ActivationUrl");
            string stActivationMail = ((XmlElement)node).GetAttribute("ActivationMail");
            string sAlternativeFirmCodes = ((XmlElement)node).GetAttribute("AlternativeFirmCodes");

            // An empty or malformed version throws, and the whole read ends as Inconsistent.
            Version version = new Version(stVersion);
            Guid[] categoryIds;
            if (stCategoryIds.Trim().Length > 0)
            {
              // Ids are separated by ';' as WriteCache joins them; an unparsable id also fails the
              // whole read.
              string[] stCategoryIdArray = stCategoryIds.Split(';');
              categoryIds = new Guid[stCategoryIdArray.Length];
              for (int i = 0; i < stCategoryIdArray.Length; i++)
                categoryIds[i] = new Guid(stCategoryIdArray[i]);
            }
            else
            {
              categoryIds = new Guid[0];
            }

            ILibraryLicenseInfo licenseInfo = null;
            // License info is built only when both codes are present. A parse failure is
            // swallowed, and the library is then loaded without license info.
            if (!string.IsNullOrEmpty(stFirmCode) && !string.IsNullOrEmpty(stProductCode))
            {
              try
              {
                uint firmCode = uint.Parse(stFirmCode);
                uint productCode = uint.Parse(stProductCode);
                string description = string.Format("{0}, {1} ({2})", stTitle, stVersion, stCompany);
                IEnumerable<uint> alternativeFirmCodes = Common.ParseFirmCodes(sAlternativeFirmCodes);
                licenseInfo = new CodeMeterLibraryLicenseInfo(description, firmCode, productCode, stActivationUrl, stActivationMail, alternativeFirmCodes);
              }
              catch { }
            }

            // check if a library file exists in the described directory
            DirectoryInfo dirLib = new DirectoryInfo(Path.GetDirectoryName(stPath));
            var files = new List<FileInfo>();
            // A library folder that no longer exists throws DirectoryNotFoundException here, so
            // one vanished folder makes the whole read ExpectedFolderMissing and forces a rescan.
            foreach (string ext in ManagedLibraryManager.ALL_LIB_EXTENSIONS)
            {
              files.AddRange(dirLib.GetFiles("*." + ext));
            }
            // An entry whose folder holds no library file is skipped. The remaining entries are
            // still read.
            if (!files.Any())
              continue;

            // The stored file name itself is not used: the library is the first file found,
            // searching extensions in ALL_LIB_EXTENSIONS order. A path recorded as
            // .compiled-library therefore still finds a file with another library extension in
            // that folder.
            stPath = files.First().FullName;

            ManagedLibrary managedLibrary = new ManagedLibrary(
              stPath: stPath,
              stTitle: stTitle,
              version: version,
              stCompany: stCompany,
              stDefaultNamespace:  stDefaultNamespace,
              categoryIds: categoryIds,
              requiredLicenseInfo: licenseInfo);

            // Later entries with the same display name overwrite earlier ones.
            cachedLibraries[managedLibrary.DisplayName] = managedLibrary;
          }
          else if (node is XmlElement && node.Name == "LibraryCategory")
          {
            // The element is parsed by CachedLibraryCategory. The last element with a given id
            // wins, without the version comparison used when scanning.
            CachedLibraryCategory libraryCategory = new CachedLibraryCategory((XmlElement)node);
            cachedLibraryCategories[libraryCategory.Id] = libraryCategory;
          }
        }

        return EConsistencyResult.Consistent;
      }
      catch (DirectoryNotFoundException)
      {
        cachedLibraries = null;
        cachedLibraryCategories = null;
        return EConsistencyResult.ExpectedFolderMissing;
      }
      catch
      {
        cachedLibraries = null;
        cachedLibraryCategories = null;
        return EConsistencyResult.Inconsistent;
      }
    }

    /// <summary>
    /// Lists the read results that callers may treat as routine: a missing folder, or an index that
    /// the legacy file has overtaken.
    /// </summary>
    internal static bool IsConsistencyResultToIgnoreSilently(EConsistencyResult eConsistencyResultToCheck)
    {
      return EConsistencyResult.ExpectedFolderMissing == eConsistencyResultToCheck ||
             EConsistencyResult.OutdatedCache == eConsistencyResultToCheck;

    }
    /// <summary>
    /// Returns the legacy index's last write time in UTC ticks, or -1 when that file does not
    /// exist; ReadCache compares this value and WriteCache stores it.
    /// </summary>
    private static long GetTimestampLegacyCacheTimestamp(string stRootFolder)
    {
      long timestampLegacyCache = -1;
      string cacheFileBeforeSP15 = Path.Combine(stRootFolder, CACHE_FILE_BEFORE_SP15);
      if (AuthFile.Exists(cacheFileBeforeSP15))
      {
        timestampLegacyCache = AuthFile.GetLastWriteTimeUtc(cacheFileBeforeSP15).Ticks;
      }

      return timestampLegacyCache;
    }

    /// <summary>
    /// Serializes both maps as indented UTF-16 XML: one Library element per library, with
    /// root-relative path, identity, category ids and optional license attributes, then one element
    /// per category. Does nothing when either map is null, e.g. a cache that was never loaded or
    /// was just dropped by the watcher; the file on disk is then left as it was.
    /// </summary>
    private static void WriteCache(
      string stRootFolder, 
      IDictionary<string, IManagedLibrary> cachedLibraries,
      IDictionary<Guid, ILibraryCategory> cachedLibraryCategories,
      bool bDeleteOtherCacheFiles)
    {
      if (cachedLibraries == null || cachedLibraryCategories == null)
        return;

      string cacheFile = Path.Combine(stRootFolder, CACHE_FILE);
      string stBaseDir = Path.GetDirectoryName(cacheFile);
      // The writer creates or truncates the file, so no bytes of an older document remain. The
      // file is UTF-16, and a failed write leaves the writer unclosed.
      var xmlWriter = new XmlTextWriter(AuthFile.Create(cacheFile), Encoding.Unicode);
      xmlWriter.Formatting = Formatting.Indented;

      xmlWriter.WriteStartElement("LibraryRepository");

      long timestampLegacyCache = GetTimestampLegacyCacheTimestamp(stRootFolder);
      xmlWriter.WriteAttributeString("TimestampLegacyCache", XmlConvert.ToString(timestampLegacyCache));

      // The foreach casts each value to ManagedLibrary, so a value of any other IManagedLibrary
      // type throws InvalidCastException.
      foreach (ManagedLibrary managedLibrary in cachedLibraries.Values)
      {
        Guid[] idArray = managedLibrary.CategoryIds;
        string[] stArray = new string[idArray != null ? idArray.Length : 0];
        for (int i = 0; i < stArray.Length; i++)
          stArray[i] = idArray[i].ToString("B");

        // try getting the path of the compiled library first for backwards compatibility
        string stLibPath = managedLibrary.Path;
        // Any non-.library path is recorded as .compiled-library. ReadCache looks only at the
        // folder, so the real extension is found again on load.
        if (!string.Equals(Path.GetExtension(stLibPath), ".library", StringComparison.OrdinalIgnoreCase))
          stLibPath = Path.ChangeExtension(stLibPath, ".compiled-library");

        xmlWriter.WriteStartElement("Library");
        xmlWriter.WriteAttributeString("Path", MakeRelative(stBaseDir, stLibPath));
        xmlWriter.WriteAttributeString("Title", managedLibrary.Title);
        xmlWriter.WriteAttributeString("Version", managedLibrary.Version.ToString());
        xmlWriter.WriteAttributeString("Company", managedLibrary.Company);
        xmlWriter.WriteAttributeString("DefaultNamespace", managedLibrary.DefaultNamespace);
        xmlWriter.WriteAttributeString("CategoryIds", string.Join(";", stArray));
        if (((IManagedLibrary5)managedLibrary).RequiredLicenseInfo is ICodeMeterLibraryLicenseInfo codeMeterLibraryLicenseInfo)
        {
          // Written as plain invariant digits so uint.Parse reads them back.
          xmlWriter.WriteAttributeString("FirmCode", codeMeterLibraryLicenseInfo.FirmCode.ToString(CultureInfo.InvariantCulture));
          xmlWriter.WriteAttributeString("ProductCode", codeMeterLibraryLicenseInfo.ProductCode.ToString(CultureInfo.InvariantCulture));
          xmlWriter.WriteAttributeString("ActivationUrl", codeMeterLibraryLicenseInfo.ActivationUrl ?? string.Empty);
          xmlWriter.WriteAttributeString("ActivationMail", codeMeterLibraryLicenseInfo.ActivationMail ?? string.Empty);
        }

        if (((IManagedLibrary5)managedLibrary).RequiredLicenseInfo is ICodeMeterLibraryLicenseInfo2 codeMeterLibraryLicenseInfo2 &&
            codeMeterLibraryLicenseInfo2.AlternativeFirmCodes != null &&
            codeMeterLibraryLicenseInfo2.AlternativeFirmCodes.Any())
        {
          // Alternative codes are joined with ',' and parsed back by Common.ParseFirmCodes; the
          // attribute is left out when there are none.
          xmlWriter.WriteAttributeString("AlternativeFirmCodes", string.Join<uint>(",", codeMeterLibraryLicenseInfo2.AlternativeFirmCodes));
        }

        xmlWriter.WriteEndElement();
      }

      foreach (var libraryCategory in cachedLibraryCategories.Values)
        CachedLibraryCategory.Save(xmlWriter, libraryCategory);

      xmlWriter.WriteEndElement();
      xmlWriter.Close();

      // Removes older index files in the root and leaves the current one; a file that cannot be
      // deleted is skipped. The legacy timestamp was already stored above, before any deletion.
      if (bDeleteOtherCacheFiles)
      {
        foreach (string stFilePath in Directory.EnumerateFiles(stRootFolder))
        {
          string stFileName = MakeRelative(stRootFolder, stFilePath);
          var strSplittedByDot = stFileName.Split('.');
          if (strSplittedByDot.Length == 0)
            continue;

          if (CACHE_FILE_BEFORE_SP15.Equals(strSplittedByDot[0]) &&
              !CACHE_FILE.Equals(stFileName, StringComparison.InvariantCultureIgnoreCase))
          {
            try
            {
              AuthFile.Delete(stFilePath);
            }
            catch { }
          }
        }
      }
    }

    private static string MakeRelative(string stBaseDir, string stPath)
    {
      if (stBaseDir == null)
        throw new ArgumentNullException("stBaseDir");
      if (stPath == null)
        throw new ArgumentNullException("stPath");

      if (Path.IsPathRooted(stPath))
        return stPath.Substring(stBaseDir.Length).Trim(new char[] { '\\', '/' });

      return stPath;
    }

    /// <summary>
    /// Inverse of MakeRelative: a rooted path is kept, and a relative one is combined with the
    /// base.
    /// </summary>
    private static string MakeAbsolute(string stBaseDir, string stPath)
    {
      if (stBaseDir == null)
        throw new ArgumentNullException("stBaseDir");
      if (stPath == null)
        throw new ArgumentNullException("stPath");

      if (Path.IsPathRooted(stPath))
        return stPath;

      return Path.Combine(stBaseDir, stPath);
    }

    public override int GetLibraryCount()
    {
      try
      {
        // Reading CachedLibraries may load the index or rebuild it from disk first.
        return CachedLibraries.Count;
      }
      catch
      {
        CheckAvailability(true);
        throw;
      }
    }

    /// <summary>
    /// Resolves a display name, whose version part is an exact version or a newest-version
    /// constraint, to a concrete version, rebuilds the name and looks it up. Returns null when no
    /// version resolves or no library has that name; a malformed name throws FormatException.
    /// </summary>
    public override IManagedLibrary GetLibrary(string stDisplayName)
    {
      if (stDisplayName == null)
        throw new ArgumentNullException("stDisplayName");
      if (!Common.ParseDisplayName(stDisplayName, out string stTitle, out AbstractVersion version, out string stCompany))
        throw new FormatException("stDisplayName");

      try
      {
        // A memoized null from an earlier call reads as no result, so the second call recomputes
        // from the current cache before giving up.
        Version v = EvaluateVersion(stTitle, version, stCompany, bAllowCacheLookup: true);
        if (v == null)
        {
          v = EvaluateVersion(stTitle, version, stCompany, bAllowCacheLookup: false);
          if (v == null)
            return null;
        }

        if (stCompany == null)
          stDisplayName = string.Format("{0}, {1}", stTitle, v);
        else
          stDisplayName = string.Format("{0}, {1} ({2})", stTitle, v, stCompany);

        CachedLibraries.TryGetValue(stDisplayName, out IManagedLibrary managedLibrary);
        return managedLibrary;
      }
      catch
      {
        CheckAvailability(true);
        throw;
      }
    }

    /// <summary>
    /// Turns a version constraint into a concrete version. An exact version is returned as it is,
    /// and the '=' constraint throws NotImplementedException. A newest-version constraint collects
    /// the versions of cached libraries with that title and company, lets the constraint choose,
    /// and memoizes the result.
    /// </summary>
    private Version EvaluateVersion(string stTitle, AbstractVersion version, string stCompany, bool bAllowCacheLookup)
    {
      Debug.Assert(stTitle != null);
      Debug.Assert(version != null);
      Debug.Assert(stCompany != null);

      if (version is ExactVersion)
      {
        return ((ExactVersion)version).ToVersion();
      }
      else if (version is SameAsContainerVersion)
      {
        throw new NotImplementedException("The '=' version constraint for libraries has not been implemented yet.");
      }
      else if (version is NewestVersion)
      {
        string stKey = stTitle + ", " + stCompany;
        if (bAllowCacheLookup && _cachedNewestVersions.TryGetValue(stKey, out Version cachedVersion))
          return cachedVersion;

        LList<Version> versions = new LList<Version>();
        IList<IManagedLibrary> statement = GetAllLibraries(stTitle, stCompany);
        Debug.Assert(statement != null);
        foreach (IManagedLibrary managedLibrary in statement)
        {
          if (string.Compare(stTitle, managedLibrary.Title, StringComparison.OrdinalIgnoreCase) == 0
              && string.Compare(stCompany, managedLibrary.Company, StringComparison.OrdinalIgnoreCase) == 0)
          {
            versions.Add(managedLibrary.Version);
          }
        }

        cachedVersion = ((NewestVersion)version).Evaluate(versions);
        // The memo lasts until an install or uninstall reaches HandleInstalled or
        // HandleUninstalled.
        _cachedNewestVersions[stKey] = cachedVersion;
        return cachedVersion;
      }
      else
      {
        throw new InvalidOperationException("Unknown version contraint.");
      }
    }

    public override IManagedLibrary[] GetAllLibraries()
    {
      try
      {
        // Returns a snapshot array, so later cache changes do not alter what the caller holds.
        IManagedLibrary[] managedLibraries = new IManagedLibrary[CachedLibraries.Count];
        CachedLibraries.Values.CopyTo(managedLibraries, 0);
        return managedLibraries;
      }
      catch
      {
        CheckAvailability(true);
        throw;
      }
    }

    /// <summary>
    /// Trims both arguments, maps a null or blank company to "(General)", and compares
    /// case-insensitively with each cached library's title and company.
    /// </summary>
    private IList<IManagedLibrary> GetAllLibraries(string stTitle, string stCompany)
    {
      Debug.Assert(stTitle != null);
      if (stCompany == null || stCompany.Trim().Length == 0)
        stCompany = "(General)";

      stCompany = stCompany.Trim();

      stTitle = stTitle.Trim();

      LList<IManagedLibrary> libraries = new LList<IManagedLibrary>();
      foreach (IManagedLibrary lib in CachedLibraries.Values)
      {
        if (string.Equals(stTitle, lib.Title, StringComparison.OrdinalIgnoreCase)
            && string.Equals(stCompany, lib.Company, StringComparison.OrdinalIgnoreCase))
        {
          libraries.Add(lib);
        }
      }

      return libraries;
    }

    /// <summary>
    /// Same matching rules as GetAllLibraries(title, company), stopping at the first hit.
    /// </summary>
    private bool ContainsLibraries(string stTitle, string stCompany)
    {
      Debug.Assert(stTitle != null);
      if (stCompany == null || stCompany.Trim().Length == 0)
        stCompany = "(General)";

      stCompany = stCompany.Trim();
      stTitle = stTitle.Trim();

      foreach (IManagedLibrary lib in CachedLibraries.Values)
      {
        if (string.Equals(stTitle, lib.Title, StringComparison.OrdinalIgnoreCase)
            && string.Equals(stCompany, lib.Company, StringComparison.OrdinalIgnoreCase))
        {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Company-only variant with the same "(General)" default and case-insensitive match.
    /// </summary>
    private IList<IManagedLibrary> GetAllLibraries(string stCompany)
    {
      if (stCompany == null || stCompany.Trim().Length == 0)
        stCompany = "(General)";

      stCompany = stCompany.Trim();

      LList<IManagedLibrary> libraries = new LList<IManagedLibrary>();
      foreach (IManagedLibrary lib in CachedLibraries.Values)
      {
        if (string.Equals(stCompany, lib.Company, StringComparison.OrdinalIgnoreCase))
          libraries.Add(lib);
      }

      return libraries;
    }

    /// <summary>
    /// Used after an uninstall to decide whether the company folder still holds any library.
    /// </summary>
    private bool ContainsLibraries(string stCompany)
    {
      if (stCompany == null || stCompany.Trim().Length == 0)
        stCompany = "(General)";

      stCompany = stCompany.Trim();

      foreach (IManagedLibrary lib in CachedLibraries.Values)
      {
        if (string.Equals(stCompany, lib.Company, StringComparison.OrdinalIgnoreCase))
          return true;
      }

      return false;
    }

    /// <summary>
    /// Opens the file as a project to read its identity before any install step, and returns the
    /// handle so InstallLibrary can reuse the open project and close it at the end. A certificate
    /// usage failure during opening becomes ManagedLibraryNotVerifiedException, and other opening
    /// errors become ManagedLibraryLoadException. A missing title, version or company each throws
    /// its own exception.
    /// </summary>
    private void GetInterfaceLibraryInfo(string path, out string title, out Version version, out string company, out bool isInterfaceLibrary, out int? projectHandle)
    {
      Debug.Assert(path != null);

      projectHandle = null;

      IProject openedProject = null;
      try
      {
        openedProject = APEnvironment.Engine.Projects.OpenProject(path);
        Debug.Assert(openedProject != null);
        projectHandle = openedProject.Handle;
      }
      catch (SilentOperationCancelledException ex)
      {
        if (ex.InnerException is X509UsageException)
          throw new ManagedLibraryNotVerifiedException(path);
      }
      catch (Exception e)
      {
        throw new ManagedLibraryLoadException(e);
      }

      IProjectInfoObject projectInfoObject = null;
      try
      {
        IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(openedProject.Handle, Common.GUID_PROJECTINFOOBJECT);
        Debug.Assert(metaObject != null);
        projectInfoObject = (IProjectInfoObject)metaObject.Object;
        Debug.Assert(projectInfoObject != null);
      }
      catch
      {
        throw new ManagedLibraryNoProjectInfoException();
      }

      title = projectInfoObject.GetValue("Title") as string;
      version = (projectInfoObject.GetValue("Version") as IVersion)?.ToVersion();
      company = projectInfoObject.GetValue("Company") as string;

      if (string.IsNullOrWhiteSpace(title))
        throw new ManagedLibraryNoTitleException();
      if (version == null)
        throw new ManagedLibraryNoVersionException();
      if (string.IsNullOrWhiteSpace(company))
        throw new ManagedLibraryNoCompanyException();

      // A missing or non-bool IsInterfaceLibrary value counts as false.
      isInterfaceLibrary = projectInfoObject != null && projectInfoObject.GetValue("IsInterfaceLibrary") is bool value && value;
    }

    /// <summary>
    /// Tries a plain install first. A null result means a library is already in the destination
    /// folder, and only then is the callback asked whether to overwrite; if it answers false, the
    /// result stays null.
    /// </summary>
    private IManagedLibrary DoInstallLibrary(string path, QueryOverwriteDelegate queryOverwriteCallback, bool sandbox, int? projectHandle = null)
    {
      IManagedLibrary installedLibrary = DoInstallLibrary(path, false, sandbox, projectHandle);
      if (installedLibrary == null && queryOverwriteCallback())
        installedLibrary = DoInstallLibrary(path, true, sandbox, projectHandle);
      return installedLibrary;
    }

    /// <summary>
    /// Performs one install attempt and returns null when overwrite is false and the destination
    /// already holds a library. Identity, blacklist, signature and extension checks run before the
    /// library file is copied. Files are copied before project info and dependencies are written,
    /// and the cache is updated before documentation and events.
    /// </summary>
    private IManagedLibrary DoInstallLibrary(string path, bool overwrite, bool sandbox, int? projectHandle)
    {
      Debug.Assert(path != null);
      CheckAvailability(true);

      IProject project = null;
      bool projectOpenedBeforeReading = false;
      try
      {
        try
        {
          // A handle passed in reuses the project InstallLibrary already opened; only a project
          // opened here is closed in the finally block.
          if (projectHandle.HasValue)
          {
            project = APEnvironment.Engine.Projects.GetProjectByHandle(projectHandle.Value);
          }
          else
          {
            project = APEnvironment.Engine.Projects.OpenProject(path);
            projectOpenedBeforeReading = true;
          }
          // A handle that no longer maps to a project falls back to opening the file.
          if (project == null)
          {
            project = APEnvironment.Engine.Projects.OpenProject(path);
            projectOpenedBeforeReading = true;
          }
          Debug.Assert(project != null);
        }
        catch (Exception e)
        {
          throw new ManagedLibraryLoadException(e);
        }

        IProjectInfoObject projectInfo = null;
        try
        {
          IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(project.Handle, Common.GUID_PROJECTINFOOBJECT);
          Debug.Assert(metaObject != null);
          projectInfo = (IProjectInfoObject)metaObject.Object;
          Debug.Assert(projectInfo != null);
        }
        catch
        {
          throw new ManagedLibraryNoProjectInfoException();
        }

        string title = projectInfo.GetValue("Title") as string;
        IVersion version = projectInfo.GetValue("Version") as IVersion;
        string company = projectInfo.GetValue("Company") as string;

        if (title == null || title.Trim().Length == 0)
          throw new ManagedLibraryNoTitleException();
        if (version == null)
          throw new ManagedLibraryNoVersionException();
        if (company == null || company.Trim().Length == 0)
          throw new ManagedLibraryNoCompanyException();

        string stDisplayName = string.Format("{0}, {1} ({2})", title, version, company);
        if (APEnvironment.ManagedLibraryMgr.LibraryProfileMgr is ILibraryProfileManager2 libraryProfileMgr2
            && libraryProfileMgr2.Blacklist.Contains(stDisplayName))
        {
          throw new ManagedLibraryIsInBlacklistException(stDisplayName);
        }

        if (sandbox)
        {
          title = "SANDBOX_" + title;
          company = "SANDBOX_" + company;

          projectInfo.PutValue("Title", title);
          projectInfo.PutValue("Company", company);
        }

        string stDestFolder = GetLibFolder(title, version.ToVersion(), company);
        FileSystemHelper.CreateDirectoryIfNotExisting(stDestFolder);

        string libFilename = Path.GetFileName(path);

        string stLibDestPath = Path.Combine(stDestFolder, libFilename);

        // A project counts as compiled when it carries either language-model auxiliary entry.
        bool isCompiledLibrary = APEnvironment.ObjectMgr.ExistsAuxiliaryFileEntry(project.Handle, "__languagemodel")
          || APEnvironment.ObjectMgr.ExistsAuxiliaryFileEntry(project.Handle, "__languagemodel2");

        string signingInformationResult = null;

        // Signatures are checked only for compiled libraries whose project info turns signing on.
        // An unverified archive stops the install before the library file is copied.
        if (isCompiledLibrary && APEnvironment.ProjectInfoServices.GetActivateSigning(projectInfo, out signingInformationResult))
        {
          bool isVerified;
          using (var fileStream = AuthFile.OpenRead(path))
          {
            using (var zipArchive = new AuthZipArchive(fileStream))
            {
              var verificationInfo = new SignatureVerificationInfo(zipArchive, path);
              isVerified = verificationInfo.IsVerified;
            }
          }
          if (isVerified == false)
            throw new ManagedLibraryNotVerifiedException(stDisplayName);
        }


        // Compiled content must have a compiled-library extension, and anything else must be
        // .library; the exception carries the extension found or required.
        if (isCompiledLibrary)
        {
          var ext = Path.GetExtension(path);
          if (!ManagedLibraryManager.StaticIsCompiledLibraryPath(path))
            throw new ManagedLibraryWrongExtensionException($".{ext}");
        }
        else if (!string.Equals(Path.GetExtension(path), ".library", StringComparison.OrdinalIgnoreCase))
        {
          throw new ManagedLibraryWrongExtensionException(".library");
        }

        // Overwriting first unloads the source path from the library loader. Compiled installs
        // then delete every .library file in the folder; source installs delete every compiled
        // file and any .library file whose base name differs from the source's.
        if (overwrite)
        {
          APEnvironment.LibraryLoader.UnloadLibrary(path);
          if (isCompiledLibrary)
          {
            DeleteLibrary(stDestFolder);
            DeleteDifferentlyNamedCompiledLibrary(stDestFolder, Path.GetFileNameWithoutExtension(path));
          }
          else
          {
            DeleteCompiledLibrary(stDestFolder);
            DeleteDifferentlyNamedLibrary(stDestFolder, Path.GetFileNameWithoutExtension(path));
          }
        }
        else if (ManagedLibraryManager.ALL_LIB_EXTENSIONS.Any(libExt => Directory.GetFiles(stDestFolder, "*." + libExt).Length > 0))
        {
          return null;
        }

        // regardless of the extension found in the library (.library or .compiled-library), we take
        // the extension chosen while building the library.
        if (isCompiledLibrary && Path.GetExtension(path).Equals(".compiled-library")
            && APEnvironment.ObjectMgr.ExistsAuxiliaryFileEntry(project.Handle, "__shared_data_storage_schema_table__"))
        {
          // Example: Util.compiled-library with that schema entry is stored as
          // Util.compiled-library-ge33.
          stLibDestPath = Path.ChangeExtension(stLibDestPath, ".compiled-library-ge33");
        }

        if (AuthFile.Exists(stLibDestPath))
        {
          // The read-only flag is cleared so the overwriting copy can replace the file.
          AuthFile.SetAttributes(stLibDestPath, AuthFile.GetAttributes(stLibDestPath) & ~FileAttributes.ReadOnly);
        }

        // if the shim file is already existing then the library is already installed
        if (!AuthFile.Exists(stLibDestPath) | overwrite)
        {
          AuthFile.Copy(path, stLibDestPath, true);
        }
        else
        {
          return null;
        }

        // this calls are allowed to fail
        try
        {
          // Gives the installed file the source's creation, access and write times; failures are
          // ignored.
          var dt = AuthFile.GetCreationTimeUtc(path);
          AuthFile.SetCreationTimeUtc(stLibDestPath, dt);
          dt = AuthFile.GetLastAccessTimeUtc(path);
          AuthFile.SetLastAccessTimeUtc(stLibDestPath, dt);
          dt = AuthFile.GetLastWriteTimeUtc(path);
          AuthFile.SetLastWriteTimeUtc(stLibDestPath, dt);
        }
        catch { }

        if (AuthFile.Exists(stLibDestPath))
        {
          // The copy may carry the source's read-only flag, so it is cleared again so that later
          // overwrites and uninstalls can delete the file.
          AuthFile.SetAttributes(stLibDestPath, AuthFile.GetAttributes(stLibDestPath) & ~FileAttributes.ReadOnly);
        }

        var stProjectInfoFilePath = Path.Combine(stDestFolder, ManagedLibrary.PROJECTINFO_FILENAME);

        IArchiveWriter writer = APEnvironment.CreateBinaryArchiveWriter();
        Debug.Assert(writer != null);
        // Project info is saved beside the library through a binary archive writer with Unicode
        // encoding.
        writer.Initialize(stProjectInfoFilePath, Encoding.Unicode);
        writer.Save(projectInfo);

        string stDepenciesFilePath = Path.Combine(stDestFolder, ManagedLibrary.DEPENDENCIES_FILENAME);
        List<string> dependencies = new List<string>();

        // Dependencies come from every top-level library-manager object in the project, one name
        // per line of the dependencies file.
        Guid[] ids = APEnvironment.ObjectMgr.GetAllObjects(project.Handle);
        Debug.Assert(ids != null);
        foreach (Guid id in ids)
        {
          IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, id);
          Debug.Assert(metaObjectStub != null);

          // handling of specific lib man objects
          if (typeof(ILibManObject).IsAssignableFrom(metaObjectStub.ObjectType))
          {
            // handle only top-level lib man objects
            if (metaObjectStub.ParentObjectGuid != Guid.Empty)
              continue;

            IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(project.Handle, id);
            Debug.Assert(metaObject != null);
            ILibManObject plugin = metaObject.Object as ILibManObject;
            Debug.Assert(plugin != null);

            ILibManItem[] libraries = plugin.GetAllLibraries(false);
            Debug.Assert(libraries != null);

            foreach (ILibManItem libItem in libraries)
            {
              // Every reference must be managed or a placeholder. Anything else aborts the install
              // and removes the files already copied.
              if (!(libItem is IManagedLibManItem) && !(libItem is IPlaceholderLibManItem))
              {
                DeleteDirectory(stDestFolder);
                throw new ManagedLibraryReferencesUnmanagedLibraryException();
              }

              string displayName = libItem.Name;
              // Placeholders with a non-default resolver get "#" plus the resolver guid appended,
              // so the line records which resolver applies.
              if (libItem is IPlaceholderLibManItem2 placeholderLibManItem2
                  && placeholderLibManItem2.ResolverGuid != PlaceholderResolution.TypeGuid)
              {
                displayName = displayName + "#" + placeholderLibManItem2.ResolverGuid.ToString();
              }
              dependencies.Add(displayName);

            }
          }
        }
        AuthFile.WriteAllLines(stDepenciesFilePath, dependencies);

        ManagedLibrary managedLibrary = new ManagedLibrary(stLibDestPath);
        // If a ManagedLibrary with the same display name is already cached, it is updated in place
        // and returned instead of the new object.
        managedLibrary = UpdateLibraryOrAddToCache(managedLibrary, stLibDestPath);

        if (isCompiledLibrary)
        {
          string rootPath = DocumentationProvider.GetLibraryDocumentationRoot(title, company, version.ToVersion());
          // Materialize documentation
          foreach (string aux in APEnvironment.ObjectMgr.GetAuxiliaryFileEntries(project.Handle))
          {
            // Each auxiliary entry whose trimmed, lower-cased name starts with "__lmd__" is a
            // zipped documentation set, and the rest of the name is the culture; e.g. "__LMD__de"
            // unzips into rootPath\de.
            if (aux.Trim().ToLowerInvariant().IndexOf("__lmd__") == 0)
            {
              string culture = aux.Trim().ToLowerInvariant().Substring("__lmd__".Length);
              if (culture == string.Empty)
                culture = DocumentationProvider.DEFAULT_CULTURE; // Materialize old libraries and non-localized documentation to the default culture (invariant culture name)
              ChunkedMemoryStream stream = new ChunkedMemoryStream();
              APEnvironment.ObjectMgr.GetAuxiliaryFileEntry(project.Handle, aux, stream);
              stream.Seek(0, SeekOrigin.Begin);
              DocumentationProvider.Unzip(stream, Path.Combine(rootPath, culture));
            }
          }
        }

        // Inside a compound operation, the index file, the browser's cache file and the Installed
        // event wait for EndCompoundOperation. The browser still learns of the library now, unless
        // OmitUpdateLibraryBrowserCache is set.
        if (IsInCompoundOperation)
        {
          if (!OmitUpdateLibraryBrowserCache)
            GetLibraryBrowserInternal(null, false, false).AddLibrary(managedLibrary, stLibDestPath, writeCache: false);

          _compoundOperationItems.Add(new CompoundOperationItem(true, managedLibrary));
        }
        else
        {
          lock (_cacheLock)
          {
            // The new entry is already in memory, so the whole map is written, and older-format
            // index files in the root are removed.
            WriteCache(RootFolder, _cachedLibrariesRequiresLock, _cachedLibraryCategoriesRequiresLock, bDeleteOtherCacheFiles: true);
            _cacheFileTimestampRequiresLock = DateTime.Now;
          }

          if (!OmitUpdateLibraryBrowserCache)
            GetLibraryBrowserInternal(null, false, false).AddLibrary(managedLibrary, stLibDestPath, writeCache: true);

          OnInstalled(new ManagedLibraryEventArgs(managedLibrary, this));
        }

        return managedLibrary;
      }
      finally
      {
        // Only projects opened by this method are closed; a project passed by handle stays open
        // for its owner.
        if (project != null && projectOpenedBeforeReading)
          project.Close();
      }
    }

    //return the same reference if the existing library is not AbstractManagedLibrary
    private ManagedLibrary UpdateLibraryOrAddToCache(ManagedLibrary newLibrary, string stLibDestPath)
    {
      // Keeps one object per display name. An existing cached ManagedLibrary absorbs the new data
      // through Update, so references held elsewhere see it; a cached object of any other type is
      // replaced.
      ManagedLibrary retVal = newLibrary;

      lock (_cacheLock)
      {
        IManagedLibrary oldLibrary;
        if (_cachedLibrariesRequiresLock != null && _cachedLibrariesRequiresLock.TryGetValue(newLibrary.DisplayName, out oldLibrary))
        {
          var oldLibAsAbstractLib = oldLibrary as ManagedLibrary;
          if (oldLibAsAbstractLib == null)
          {
            RemoveLibraryFromCache(newLibrary);
            AddLibraryToCache(newLibrary, stLibDestPath);
          }
          else
          {
            oldLibAsAbstractLib.Update(newLibrary);
            retVal = oldLibAsAbstractLib;
          }
        }
        else
        {
          AddLibraryToCache(newLibrary, stLibDestPath);
        }
      }

      return retVal;
    }

    /// <summary>
    /// Turns a yes/no flag into the callback form. With bOverwrite false, an existing library
    /// raises IOException instead of returning null.
    /// </summary>
    public virtual IManagedLibrary InstallLibrary(string stPath, bool bOverwrite)
    {
      QueryOverwriteDelegate queryOverwriteCallback = delegate
      {
        if (bOverwrite)
          return true;

        throw new IOException(Strings.LibraryAlreadyExists);
      };

      return InstallLibrary(stPath, queryOverwriteCallback);
    }

    /// <summary>
    /// Runs the whole install inside a PasswordContext for the file. Interface libraries are first
    /// installed as a sandbox copy and checked against the nearest older and newer installed
    /// versions. The sandbox is uninstalled afterwards, even when the check throws, and only then
    /// is the real install done.
    /// </summary>
    public virtual IManagedLibrary InstallLibrary(string stPath, QueryOverwriteDelegate queryOverwriteCallback)
    {
      if (stPath == null)
        throw new ArgumentNullException("stPath");

      using (new PasswordContext(stPath))
      {
        string title, company;
        Version version;
        bool isInterfaceLibrary;
        int? projectHandle;
        GetInterfaceLibraryInfo(stPath, out title, out version, out company, out isInterfaceLibrary, out projectHandle);

        if (isInterfaceLibrary)
        {
          IManagedLibrary managedSandboxLibrary = null;
          try
          {
            // install the interface library as sandboxed library
            managedSandboxLibrary = DoInstallLibrary(stPath, queryOverwriteCallback, true);

            // check interface compatibility
            GetNeighborVersions(title, company, version, out IManagedLibrary olderLibrary, out IManagedLibrary newerLibrary);
            // A null sandbox means the sandbox destination already held a library and the callback
            // declined to overwrite; the compatibility check is then skipped.
            if (managedSandboxLibrary != null)
            {
              // The older neighbour is checked against the new library, and the new library
              // against the newer neighbour. Example: installing 1.1 with 1.0 and 1.2 present
              // checks 1.0 against 1.1, then 1.1 against 1.2.
              if (olderLibrary != null)
                CheckInterfaceCompatibility(stPath, olderLibrary, managedSandboxLibrary, true);
              if (newerLibrary != null)
                CheckInterfaceCompatibility(stPath, managedSandboxLibrary, newerLibrary, false);
            }
          }
          finally
          {
            // delete sandbox
            if (managedSandboxLibrary != null)
              UninstallLibrary(managedSandboxLibrary);
          }
        }
        else
        {
          // A library whose nearest older version is an interface library may not drop that
          // status.
          GetNeighborVersions(title, company, version, out IManagedLibrary olderLibrary, out IManagedLibrary newerLibrary);
          if (olderLibrary != null && olderLibrary.ProjectInfo != null && olderLibrary.ProjectInfo.ContainsValue("IsInterfaceLibrary") && ((bool)olderLibrary.ProjectInfo.GetValue("IsInterfaceLibrary")))
            throw new ManagedLibraryIncompatibleException(stPath, olderLibrary.DisplayName, Strings.LibraryIsNotAnInterfaceLibraryAnyMore);
        }

        // Reuses the project GetInterfaceLibraryInfo opened, then closes it here, since
        // DoInstallLibrary leaves handed-in projects open.
        IManagedLibrary result = DoInstallLibrary(stPath, queryOverwriteCallback, false, projectHandle);
        if (projectHandle != null)
          APEnvironment.Engine.Projects.GetProjectByHandle(projectHandle.Value)?.Close();
        return result;
      }
    }

    /// <summary>
    /// Finds the closest installed versions below and above the given one among libraries with the
    /// same title and company; an equal version is ignored. Example: with 1.0, 1.2 and 2.0
    /// installed, 1.1 yields 1.0 and 1.2, and 2.0 yields 1.2 and none.
    /// </summary>
    private void GetNeighborVersions(string title, string company, Version version, out IManagedLibrary olderLibrary, out IManagedLibrary newerLibrary)
    {
      olderLibrary = null;
      newerLibrary = null;
      foreach (IManagedLibrary managedLibrary in GetAllLibraries(title, company))
      {
        if (managedLibrary.Version < version)
        {
          if (olderLibrary == null || managedLibrary.Version > olderLibrary.Version)
            olderLibrary = managedLibrary;
        }
        else if (managedLibrary.Version > version)
        {
          if (newerLibrary == null || managedLibrary.Version < newerLibrary.Version)
            newerLibrary = managedLibrary;
        }
      }
    }

    /// <summary>
    /// Loads both libraries as temporary libraries, finishes loading their projects and compares
    /// their precompile contexts; if either context is missing, no comparison happens. The first
    /// error or warning throws ManagedLibraryIncompatibleException naming the neighbour being
    /// compared with. Temporary libraries are unloaded in every case.
    /// </summary>
    private void CheckInterfaceCompatibility(string checkeeLibraryPath, IManagedLibrary olderLibrary, IManagedLibrary newerLibrary, bool checkAgainstOlderVersion)
    {
      Debug.Assert(olderLibrary != null);
      Debug.Assert(newerLibrary != null);

      string id1 = null;
      string id2 = null;
      try
      {
        id1 = APEnvironment.LibraryLoader.LoadTemporaryLibrary(olderLibrary, GetFilePath(olderLibrary), out var _);
        id2 = APEnvironment.LibraryLoader.LoadTemporaryLibrary(newerLibrary, GetFilePath(newerLibrary), out var _);

        IProject project1 = id1 != null ? FindProjectById(id1) : null;
        IProject project2 = id2 != null ? FindProjectById(id2) : null;
        if (project1 != null)
          APEnvironment.ObjectMgr.FinishLoadProject(project1.Handle);
        if (project2 != null)
          APEnvironment.ObjectMgr.FinishLoadProject(project2.Handle);

        // Queued library work is handed to processing first so that the contexts looked up below
        // can exist.
        if(APEnvironment.LanguageModelMgr.PendingLibrariesInLoadQueue > 0)
        {
          APEnvironment.LanguageModelMgr.ProcessQueuedLibraryPreCompileContexts(asyncOnly: true);
        }

        IPreCompileContext libraryContext1 = id1 != null ? GetPreCompileContext(id1) : null;
        IPreCompileContext libraryContext2 = id2 != null ? GetPreCompileContext(id2) : null;

        IMessage[] messages = (libraryContext1 == null || libraryContext2 == null)
          ? null
          : APEnvironment.LanguageModelMgr.CheckInterfaceLibraryCompatibility(libraryContext1, libraryContext2);
        if (messages != null)
        {
          foreach (IMessage message in messages)
          {
            if (message.Severity == Severity.Error || message.Severity == Severity.Warning)
            {
              if (checkAgainstOlderVersion)
                throw new ManagedLibraryIncompatibleException(checkeeLibraryPath, olderLibrary.DisplayName, message.Text);
              else
                throw new ManagedLibraryIncompatibleException(checkeeLibraryPath, newerLibrary.DisplayName, message.Text);
            }
          }
        }
      }
      finally
      {
        if (id1 != null)
          APEnvironment.LibraryLoader.UnloadTemporaryLibrary(id1);
        if (id2 != null)
          APEnvironment.LibraryLoader.UnloadTemporaryLibrary(id2);
      }
    }

    /// <summary>
    /// Matches the temporary library id case-insensitively against open project ids; returns null
    /// when none matches.
    /// </summary>
    private static IProject FindProjectById(string id)
    {
      foreach (IProject project in APEnvironment.Engine.Projects.Projects)
      {
        if (string.Equals(project.Id, id, StringComparison.OrdinalIgnoreCase))
          return project;
      }
      return null;
    }

    /// <summary>
    /// Matches the id case-insensitively against each context's library path; returns null when
    /// none matches.
    /// </summary>
    private static IPreCompileContext GetPreCompileContext(string libraryId)
    {
      foreach (IPreCompileContext context in APEnvironment.LanguageModelMgr.LibraryContexts)
      {
        if (string.Equals(context.LibraryPath, libraryId, StringComparison.OrdinalIgnoreCase))
          return context;
      }
      return null;
    }

    /// <summary>
    /// This and the three helpers below are best effort: a failing file delete or a directory error
    /// is swallowed.
    /// </summary>
    private static void DeleteLibrary(string stDirectory)
    {
      try
      {
        Debug.Assert(stDirectory != null);

        foreach (string stFilePath in Directory.GetFiles(stDirectory, "*.library"))
        {
          try
          {
            AuthFile.Delete(stFilePath);
          }
          catch { }
        }
      }
      catch { }
    }

    private static void DeleteCompiledLibrary(string stDirectory)
    {
      try
      {
        Debug.Assert(stDirectory != null);

        foreach (string ext in ManagedLibraryManager.COMPILED_LIB_EXTENSIONS)
        {
          foreach (string stFilePath in Directory.GetFiles(stDirectory, "*." + ext))
          {
            try
            {
              AuthFile.Delete(stFilePath);
            }
            catch { }
          }
        }
      }
      catch { }
    }

    private static void DeleteDifferentlyNamedLibrary(string stDirectory, string stName)
    {
      try
      {
        Debug.Assert(stDirectory != null);

        foreach (string stFilePath in Directory.GetFiles(stDirectory, "*.library"))
        {
          if (!string.Equals(Path.GetFileNameWithoutExtension(stFilePath), stName, StringComparison.OrdinalIgnoreCase))
          {
            try
            {
              AuthFile.Delete(stFilePath);
            }
            catch { }
          }
        }
      }
      catch { }
    }

    private static void DeleteDifferentlyNamedCompiledLibrary(string stDirectory, string stName)
    {
      try
      {
        Debug.Assert(stDirectory != null);

        foreach (string ext in ManagedLibraryManager.COMPILED_LIB_EXTENSIONS)
        {
          foreach (string stFilePath in Directory.GetFiles(stDirectory, "*." + ext))
          {
            try
            {
              AuthFile.Delete(stFilePath);
            }
            catch { }
          }
        }
      }
      catch { }
    }

    /// <summary>
    /// Clears read-only flags and removes the library's version folder, then its documentation and
    /// cache entry. Finally it deletes the title and company folders when the cache holds no other
    /// library under them. Throws when the repository is unavailable.
    /// </summary>
    public override void UninstallLibrary(IManagedLibrary library)
    {
      if (library == null)
        throw new ArgumentNullException("library");

      CheckAvailability(true);
      string stDirectory = GetLibFolder(library.Title, library.Version, library.Company);

      string[] filePaths = Directory.GetFiles(stDirectory);
      Debug.Assert(filePaths != null);
      foreach (string filePath in filePaths)
      {
        // remove the read-only flag of all files in folder
        try
        {
          AuthFile.SetAttributes(filePath, AuthFile.GetAttributes(filePath) & ~FileAttributes.ReadOnly);
        }
        catch { }
      }

      DeleteDirectory(stDirectory);

      RemoveLibraryDocumentation(library);
      RemoveLibraryFromCache(library);

      // In a compound operation, the browser drops the library without writing its cache, and the
      // index write and Uninstalled event wait for EndCompoundOperation.
      if (IsInCompoundOperation)
      {
        GetLibraryBrowserInternal(null, false, false).RemoveLibrary(library, false);
        _compoundOperationItems.Add(new CompoundOperationItem(false, library));
      }
      else
      {
        lock (_cacheLock)
        {
          WriteCache(RootFolder, _cachedLibrariesRequiresLock, _cachedLibraryCategoriesRequiresLock, bDeleteOtherCacheFiles: true);
          _cacheFileTimestampRequiresLock = DateTime.Now;
        }

        GetLibraryBrowserInternal(null, false, false).RemoveLibrary(library, true);
        OnUninstalled(new ManagedLibraryEventArgs(library, this));
      }

      // Runs after the cache entry is gone, so the version just removed no longer counts.
      if (!ContainsLibraries(library.Title, library.Company))
      {
        try
        {
          DeleteDirectory(GetLibTitleFolder(library.Title, library.Company));
        }
        catch { }
      }

      if (!ContainsLibraries(library.Company))
      {
        try
        {
          DeleteDirectory(GetLibCompanyFolder(library.Company));
        }
        catch { }
      }
    }

    /// <summary>
    /// Deletes the whole root folder tree, index and profile included; throws first if the
    /// repository is unavailable.
    /// </summary>
    public override void Destroy()
    {
      CheckAvailability(true);
      DeleteDirectory(RootFolder);
    }

    /// <summary>
    /// Deletes depth first: subfolders, then files, then the folder itself. Each folder gets up to
    /// 25 tries 200 ms apart, about 5 seconds, so a briefly held folder does not fail the delete at
    /// once; after that the last error is rethrown. A missing folder is not an error.
    /// </summary>
    internal static void DeleteDirectory(string targetDir)
    {
      if (!Directory.Exists(targetDir))
        return;

      string[] dirNames = Directory.GetDirectories(targetDir);
      foreach (string dirName in dirNames)
        DeleteDirectory(dirName);

      string[] files = Directory.GetFiles(targetDir);
      foreach (string file in files)
        DeleteFile(file);

      Exception ex_ = null;
      for (int i = 0; i < 25; ++i)
      {
        try
        {
          AuthFile.SetAttributes(targetDir, AuthFile.GetAttributes(targetDir) & ~FileAttributes.ReadOnly);
          Directory.Delete(targetDir);
        }
        catch (Exception ex)
        {
          Thread.Sleep(200);
          ex_ = ex;
          continue;
        }
        return;
      }

      if (ex_ != null)
        throw ex_;
    }

    /// <summary>
    /// Same retry scheme for a single file, clearing the read-only flag before each attempt.
    /// </summary>
    private static void DeleteFile(string file)
    {
      if (!AuthFile.Exists(file))
        return;
      Exception ex_ = null;
      for (int i = 0; i < 25; ++i)
      {
        try
        {
          AuthFile.SetAttributes(file, AuthFile.GetAttributes(file) & ~FileAttributes.ReadOnly);
          AuthFile.Delete(file);
        }
        catch (Exception ex)
        {
          Thread.Sleep(200);
          ex_ = ex;
          continue;
        }
        return;
      }
      if (ex_ != null) throw ex_;
    }

    /// <summary>
    /// Returns the remembered path while that file still exists. Otherwise it searches the version
    /// folder by extension in ALL_LIB_EXTENSIONS order, takes the first match and remembers it.
    /// Returns null when nothing is found or the search fails; a missing folder first runs the
    /// availability check, which throws when the repository is gone.
    /// </summary>
    public override string GetFilePath(IManagedLibrary library)
    {
      if (library == null)
        throw new ArgumentNullException("library");

      _cachedFilePaths.TryGetValue(library.DisplayName, out string cachedPath);
      if (cachedPath != null)
      {
        if (AuthFile.Exists(cachedPath))
          return cachedPath;
        _cachedFilePaths.Remove(library.DisplayName);
      }

      string stDirectory = GetLibFolder(library.Title, library.Version, library.Company);
      if (!Directory.Exists(stDirectory))
      {
        CheckAvailability(true);
        return null;
      }

      try
      {
        FileInfo[] files = null;
        var dirLib = new DirectoryInfo(stDirectory);
        foreach (string ext in ManagedLibraryManager.ALL_LIB_EXTENSIONS)
        {
          files = dirLib.GetFiles("*." + ext);
          if (files.Length > 0)
            break;
        }

        if (files == null || files.Length == 0)
          return null;

        _cachedFilePaths[library.DisplayName] = files[0].FullName;
        return files[0].FullName;
      }
      catch
      {
        return null;
      }
    }

    /// <summary>
    /// Rebuilds both maps by scanning RootFolder\company\title\version, skipping version folders
    /// whose names do not parse as a Version, e.g. "latest". In each version folder, the first
    /// extension of ALL_LIB_EXTENSIONS with any files wins, and its first file is taken as the
    /// library. Unreadable folders are skipped silently.
    /// </summary>
    [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Should be resolved with CDS-78428")]
    private static IEnumerable<MessageProvider> CollectCache(string stRoot, out LDictionary<string, IManagedLibrary> cachedLibraries, out LDictionary<Guid, ILibraryCategory> cachedLibraryCategories)
    {
      LList<MessageProvider> messages = new LList<MessageProvider>();

      cachedLibraries = new LDictionary<string, IManagedLibrary>(DisplayNameComparer.Singleton);
      cachedLibraryCategories = new LDictionary<Guid, ILibraryCategory>();

      try
      {
        string[] company_directories = Directory.GetDirectories(stRoot);
        foreach (string stCompanyDirectory in company_directories)
        {
          try
          {
            string stCompany = Path.GetFileName(stCompanyDirectory);
            string[] title_directories = Directory.GetDirectories(stCompanyDirectory);
            foreach (string stTitleDirectory in title_directories)
            {
              try
              {
                string stTitle = Path.GetFileName(stTitleDirectory);
                string[] version_directories = Directory.GetDirectories(stTitleDirectory);
                foreach (string stVersionDirectory in version_directories)
                {
                  string stVersion = string.Empty;
                  try
                  {
                    stVersion = Path.GetFileName(stVersionDirectory);
                    if (!Version.TryParse(stVersion, out Version version))
                      continue;

                    string[] stLibraryFiles;
                    foreach (string libExt in ManagedLibraryManager.ALL_LIB_EXTENSIONS)
                    {
                      stLibraryFiles = Directory.GetFiles(stVersionDirectory, "*." + libExt);
                      if (stLibraryFiles.Length > 0)
                      {
                        AddLibraryToCache(cachedLibraries, cachedLibraryCategories, stLibraryFiles, stTitle, version, stCompany);
                        break;
                      }
                    }

                  }
                  catch (Exception ex)
                  {
                    // Only a missing project info is reported, as "Title, Version (Company)" with
                    // the folder path; other per-version failures are dropped silently.
                    if (ex is ManagedLibraryNoProjectInfoException)
                    {
                      var sLibraryKeyValue = stTitle + ", " + stVersion + " (" + stCompany + ")";
                      messages.Add(new MessageProvider(string.Format(Strings.MissingProjectInfo_Error, sLibraryKeyValue), stVersionDirectory));
                    }
                  }
                }
              }
              catch { }
            }
          }
          catch { }
        }
      }
      catch { }

      // If there were any collection errors, ignore them all
      if (messages.Any())
      {
        // A single reported error thus yields empty maps, which CheckConsistency and
        // AssertUpToDateCache receive as an empty cache.
        cachedLibraries.Clear();
        cachedLibraryCategories.Clear();
      }

      return messages;
    }

    /// <summary>
    /// Creates the entry from the folder names, not the file's project info.
    /// AssertValidInstallation may throw, which drops this version in CollectCache. Categories
    /// merge by id with the same equal-or-higher version rule as the instance method.
    /// </summary>
    private static void AddLibraryToCache(
      IDictionary<string, IManagedLibrary> cachedLibraries, IDictionary<Guid, ILibraryCategory> cachedLibraryCategories, IReadOnlyList<string> libraryFiles,
      string stTitle, Version version, string stCompany)
    {
      var managedLibrary = new ManagedLibrary(
        stPath: libraryFiles[0],
        stTitle: stTitle,
        version: version,
        stCompany: stCompany,
        stDefaultNamespace:  null,
        categoryIds: null,
        requiredLicenseInfo: null);

      managedLibrary.AssertValidInstallation();
      cachedLibraries[managedLibrary.DisplayName] = managedLibrary;
      if (!(managedLibrary.ProjectInfo.GetValue("LibraryCategories") is ILibraryCategory[] libraryCategories))
        return;

      foreach (ILibraryCategory category in libraryCategories)
      {
        if (cachedLibraryCategories.ContainsKey(category.Id))
        {
          Version existingLibraryCategoryVersion = cachedLibraryCategories[category.Id].Version.ToVersion();
          if (category.Version.ToVersion() >= existingLibraryCategoryVersion)
          {
            cachedLibraryCategories[category.Id] = category;
          }
        }
        else
        {
          cachedLibraryCategories[category.Id] = category;
        }
      }
    }

    private string GetLibFolder(string stTitle, Version version, string stCompany)
    {
      Debug.Assert(stTitle != null);
      if (stCompany == null || stCompany.Trim().Length == 0)
        stCompany = "(General)";
      stCompany = stCompany.Trim();
      stTitle = stTitle.Trim();

      foreach (char c in Path.GetInvalidFileNameChars().Concat(Path.GetInvalidPathChars()))
      {
        stTitle = stTitle.Replace(c, '_');
        stCompany = stCompany.Replace(c, '_');
      }

      string stPath = Path.Combine(RootFolder, stCompany);
      stPath = Path.Combine(stPath, stTitle);
      stPath = Path.Combine(stPath, version.ToString());
      try
      {
        Uri uri = new Uri(stPath);
        stPath = uri.LocalPath;
      }
      catch { }

      return stPath;
    }

    /// <summary>
    /// Parent of the version folder, built with the same defaults; only invalid path characters are
    /// replaced here, not invalid file-name characters.
    /// </summary>
    private string GetLibTitleFolder(string stTitle, string stCompany)
    {
      Debug.Assert(stTitle != null);
      if (stCompany == null || stCompany.Trim().Length == 0)
        stCompany = "(General)";
      stCompany = stCompany.Trim();
      stTitle = stTitle.Trim();

      foreach (char c in Path.GetInvalidPathChars())
      {
        stTitle = stTitle.Replace(c, '_');
        stCompany = stCompany.Replace(c, '_');
      }

      string stPath = Path.Combine(RootFolder, stCompany);
      stPath = Path.Combine(stPath, stTitle);
      try
      {
        Uri uri = new Uri(stPath);
        stPath = uri.LocalPath;
      }
      catch { }

      return stPath;
    }

    /// <summary>
    /// Company folder under the root, with the same "(General)" default and path-character
    /// replacement.
    /// </summary>
    private string GetLibCompanyFolder(string stCompany)
    {
      if (stCompany == null || stCompany.Trim().Length == 0)
        stCompany = "(General)";

      stCompany = stCompany.Trim();

      foreach (char c in Path.GetInvalidPathChars())
        stCompany = stCompany.Replace(c, '_');

      string stPath = Path.Combine(RootFolder, stCompany);

      try
      {
        Uri uri = new Uri(stPath);
        stPath = uri.LocalPath;
      }
      catch { }

      return stPath;
    }

    /// <summary>
    /// Every install drops the newest-version memo. Only events from another process also drop the
    /// library cache, since installs in this process already updated it.
    /// </summary>
    public override void HandleInstalled(ReliableRepositoryEventArgs e)
    {
      _cachedNewestVersions.Clear();
      if (e is InterprocessReliableRepositoryEventArgs)
      {
        lock (_cacheLock)
          _cachedLibrariesRequiresLock = null;
      }
    }

    /// <summary>
    /// Mirrors HandleInstalled for uninstall events.
    /// </summary>
    public override void HandleUninstalled(ReliableRepositoryEventArgs e)
    {
      _cachedNewestVersions.Clear();
      if (e is InterprocessReliableRepositoryEventArgs)
      {
        lock (_cacheLock)
          _cachedLibrariesRequiresLock = null;
      }
    }

    /// <summary>
    /// Snapshot array of the categories, loading the cache if needed.
    /// </summary>
    internal ILibraryCategory[] GetLibraryCategories()
    {
      var statement = CachedLibraryCategories;
      ILibraryCategory[] libraryCategories = new ILibraryCategory[statement.Count];
      statement.Values.CopyTo(libraryCategories, 0);

      return libraryCategories;
    }

    /// <summary>
    /// Creates or truncates the profile file; the caller disposes the stream.
    /// </summary>
    public override Stream CreateLibraryProfileStream()
    {
      return AuthFile.Create(Path.Combine(RootFolder, PROFILE_FILE));
    }

    public override Stream OpenLibraryProfileStream()
    {
      return AuthFile.OpenRead(Path.Combine(RootFolder, PROFILE_FILE));
    }

    internal ILibraryBrowser GetLibraryBrowser(IProgressCallback callback, bool newestVersionsOnly, bool completeIfNecessary)
    {
      return GetLibraryBrowserInternal(callback, newestVersionsOnly, completeIfNecessary);
    }

    /// <summary>
    /// The browser is created once, with the callback and flags of the first caller; later flags
    /// are ignored. The exception is completeIfNecessary, which replaces a browser whose Libraries
    /// is still null with a complete one. Install, uninstall and EndCompoundOperation call this
    /// with no callback and no completion.
    /// </summary>
    private LocalLibraryBrowser GetLibraryBrowserInternal(IProgressCallback callback, bool newestVersionsOnly, bool completeIfNecessary)
    {
      lock (_libraryBrowserLock)
      {
        if (_libraryBrowser == null)
          _libraryBrowser = new LocalLibraryBrowser(this, callback, newestVersionsOnly, completeIfNecessary);

        if (completeIfNecessary && _libraryBrowser.Libraries == null)
          _libraryBrowser = new LocalLibraryBrowser(this, callback, newestVersionsOnly, true);
      }

      return _libraryBrowser;
    }

    /// <summary>
    /// Copies the library file to RootFolder\__QUARANTINE__\&lt;display name&gt;\ and uninstalls
    /// the library. Does nothing when the repository is unavailable or the version folder is
    /// missing, and swallows every error, so a failed copy or uninstall goes unreported.
    /// </summary>
    public override void MoveLibraryIntoQuarantine(IManagedLibrary library)
    {
      if (library == null)
        throw new ArgumentNullException("library");

      try
      {
        if (!CheckAvailability(false))
          return;

        string sourceDirectory = GetLibFolder(library.Title, library.Version, library.Company);
        if (!Directory.Exists(sourceDirectory))
          return;

        string libraryFilename = GetFilePath(library);
        string quarantineFolderDestination = Path.Combine(RootFolder, "__QUARANTINE__", library.DisplayName);
        string libraryFileDestination = Path.Combine(quarantineFolderDestination, Path.GetFileName(libraryFilename));

        Directory.CreateDirectory(quarantineFolderDestination);
        AuthFile.Copy(libraryFilename, libraryFileDestination, true);

        UninstallLibrary(library);
      }
      catch { }
    }

    /// <summary>
    /// Calls nest; only the outermost EndCompoundOperation flushes.
    /// </summary>
    public override void BeginCompoundOperation()
    {
      _compoundOperationDepth++;
    }

    /// <summary>
    /// The depth never goes below zero, so an extra End call still flushes, with no held events. At
    /// depth zero it writes the index once, writes the browser's cache, then raises the held
    /// Installed and Uninstalled events in the order the operations ran.
    /// </summary>
    public override void EndCompoundOperation()
    {
      _compoundOperationDepth = Math.Max(_compoundOperationDepth - 1, 0);
      if (_compoundOperationDepth == 0)
      {
        // The items are copied and cleared before events are raised, so handlers that start new
        // operations do not see or rerun them.
        CompoundOperationItem[] items = _compoundOperationItems.ToArray();
        _compoundOperationItems.Clear();

        lock (_cacheLock)
        {
          WriteCache(RootFolder, _cachedLibrariesRequiresLock, _cachedLibraryCategoriesRequiresLock, bDeleteOtherCacheFiles: true);
          _cacheFileTimestampRequiresLock = DateTime.Now;
        }

        GetLibraryBrowserInternal(null, false, false).WriteCache();

        foreach (CompoundOperationItem item in items)
        {
          if (item.Installation)
            OnInstalled(new ManagedLibraryEventArgs(item.ManagedLibrary, this));
          else
            OnUninstalled(new ManagedLibraryEventArgs(item.ManagedLibrary, this));
        }
      }
    }

    public override bool IsInCompoundOperation
    {
      get { return _compoundOperationDepth > 0; }
    }

    /// <summary>
    /// When set, installs skip adding the library to the browser.
    /// </summary>
    public override bool OmitUpdateLibraryBrowserCache { get; set; }
  }
}
