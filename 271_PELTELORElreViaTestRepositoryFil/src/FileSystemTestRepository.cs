/*
 * Keeps a test repository in a folder that holds an XML description file, an SQLite index database
 * and script and report subfolders. Create lays out an empty repository, the constructor reads the
 * XML, opens any referenced sub-repositories and keeps one index connection open, and
 * RebuildRepositoryCache fills the index from the files on disk. CreateLock opens an SQLite
 * transaction on that shared connection and wraps it in a lock object whose disposal commits it.
 * Only one real transaction exists at a time: inner calls get nested locks that do nothing when
 * disposed. GetCategory and RebuildRepositoryCache take a lock around their work.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.TestManager.Storage;
using System.Xml;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.Core;
using System.Data.SQLite;
using System.Text;

namespace PELTELOR.ElreVia.TestRepositoryFileSystem
{
    public class FileSystemTestRepository : ITestRepositoryWithSubRepos
    {
        #region constants

        /// <summary>
        /// Names relative to the root location; Create, the constructor and the lock error handling
        /// combine them with it.
        /// </summary>
        private const string TESTREPORTS_DIR = "TestReports";
        private const string TESTSCRIPTS_DIR = "TestScripts";
        public const string REPOSITORYINFO_FILE = "TestRepository.xml";
        private const string REPOSITORYINDEX_FILE = "TestRepository.idx";

        #endregion

        #region statics
        
        /// <summary>
        /// Creates a new repository at the given folder. The folder must either be missing, with
        /// its parent existing, or exist and be empty. If any step fails, the files and subfolders
        /// written so far are removed, and the root is deleted only if this call created it, before
        /// the original exception is rethrown.
        /// </summary>
        public static void Create(string stRootLocation)
        {
            bool bCreatedRootDirectory = false;

            if (!Directory.Exists(stRootLocation))
            {
                // Only one directory level is created, so for a path such as C:\a\b\repo, the
                // folder C:\a\b must already exist.
                string stParentPath = Path.GetDirectoryName(stRootLocation);
                if (!Directory.Exists(stParentPath))
                    throw new DirectoryNotFoundException(string.Format(Strings.DirectoryNotFound, stParentPath));

                Directory.CreateDirectory(stRootLocation);
                bCreatedRootDirectory = true;
            }
            else if (Directory.GetFileSystemEntries(stRootLocation).Length > 0)
            {
                // An existing non-empty folder is refused, so the cleanup below can only remove
                // what this call wrote.
                throw new InvalidTestRepositoryException(string.Format(Strings.NewRepositoryNotEmpty, stRootLocation));
            }
            try
            {
                XmlDocument doc = new XmlDocument();
                // The description file starts as a copy of the template stored in the resources.
                doc.LoadXml(Resources.TestRepositoryInfoFile);
                doc.Save(Path.Combine(stRootLocation, REPOSITORYINFO_FILE));
                CreateIndexFile(stRootLocation);

                Directory.CreateDirectory(Path.Combine(stRootLocation, TESTREPORTS_DIR));
                Directory.CreateDirectory(Path.Combine(stRootLocation, TESTSCRIPTS_DIR));
            }
            catch
            {
                // ignore errors while deleting the directory to avoid hiding the original error
                foreach (var file in Directory.GetFiles(stRootLocation))
                {
                    try { File.Delete(file); } catch { }
                }
                foreach (var directory in Directory.GetDirectories(stRootLocation))
                {
                    try { Directory.Delete(directory); } catch { }
                }
                if (bCreatedRootDirectory)
                {
                    try { Directory.Delete(stRootLocation); } catch { }
                }
                throw;
            }
        }

        /// <summary>
        /// Opening an SQLite connection to a path with no file creates the database there; the
        /// CreateIndexDB batch from the resources then builds the schema.
        /// </summary>
        private static void CreateIndexFile(string stRootLocation)
        {
            string repositoryPath = Path.Combine(stRootLocation, REPOSITORYINDEX_FILE);
            using (SQLiteConnection dbRepositoryIndex = new SQLiteConnection("Data Source=" + repositoryPath + ";Version=3"))
            {
                dbRepositoryIndex.Open();
                SqliteHelper.ExecuteBatch(dbRepositoryIndex, Resources.CreateIndexDB);
                dbRepositoryIndex.Close();
            }
        }

        /// <summary>
        /// Creates a fresh repository at the destination and has ImportFilter copy the source
        /// content into it, reporting progress through the callback before and after each stage.
        /// Errors from Create or the import are not reported through the callback; they propagate
        /// to the caller.
        /// </summary>
        internal static ITestRepository Import(string stOriginalLocation, string stDestinationLocation, RepositoryConversionCallback callback)
        {
            callback(ConversionMessageSeverity.Information, Strings.Import_CreateNewTestRepositoryForImportAt + stDestinationLocation);

            // create the new repository
            FileSystemTestRepository.Create(stDestinationLocation);
            // Opened without bOpenForUpdate, so the new repository is read as any other.
            FileSystemTestRepository destinationRepository = new FileSystemTestRepository(stDestinationLocation);

            callback(ConversionMessageSeverity.Information, Strings.Import_BeginImport);
            ImportFilter filter = new ImportFilter(destinationRepository, stOriginalLocation, callback);
            filter.Run();

            callback(ConversionMessageSeverity.Information, Strings.Import_Finished);

            return destinationRepository;
        }
        #endregion

        internal FileSystemTestRepository(string stRootLocation)          
            :this(stRootLocation, false)
        {

        }

        /// <summary>
        /// Reads the description file first, so a missing, malformed or unsupported repository
        /// fails before any database connection is opened. If the index file was absent it is
        /// created and rebuilt from disk; any rebuild error becomes a TestRepositoryException.
        /// </summary>
        internal FileSystemTestRepository(string stRootLocation, bool bOpenForUpdate)
        {
            SubTestRepositories = new Dictionary<string, ITestRepository>();

            if (string.IsNullOrEmpty(stRootLocation))
                throw new ArgumentException(Strings.Erroer_StRootLocationMustNotBeNullOrEmpty);

            string repoNamespace;
            List<Tuple<Uri, string>> subRepos;//list of references with uri to repo and possible alias in tuple
            ReadRepositoryInformation(stRootLocation, bOpenForUpdate, out repoNamespace, out subRepos);

            if (!string.IsNullOrWhiteSpace(repoNamespace))
            {
                Namespace = repoNamespace;
            }

            // subRepos is only non-null for version 3.0 repositories, and the sub-repositories are
            // opened recursively here, before this repository's own index.
            if (subRepos != null)
            {
                LoadSubRepositories(subRepos);
            }

            string stIndexRepoPath = Path.Combine(stRootLocation, REPOSITORYINDEX_FILE);
            // Existence is checked before opening the connection, because opening it creates an
            // empty file and the check could then no longer detect a missing index.
            bool bExists = File.Exists(stIndexRepoPath);

            _dbRepositoryIndex = new SQLiteConnection("Data Source=" + stIndexRepoPath + ";Version=3");
            _dbRepositoryIndex.Open();

            _rootCategories = new FileSystemTestCategories(null, this);
            _stRootLocation = stRootLocation;
            _testScripts = new FileSystemTestScriptRepository(this, TESTSCRIPTS_DIR);
            _testReports = new FileSystemTestReportRepository(this, TESTREPORTS_DIR);

            // The fields above must be set first, since the rebuild uses RootLocation, IndexDb and
            // both child repositories.
            if (!bExists)
            {
                try
                {
                    string stError = RebuildRepositoryCache();
                    if (!string.IsNullOrEmpty(stError))
                        throw new TestRepositoryException(Strings.Error_TheAutomaticBuildOfTheMissingRepositoryCacheHasFailed + stError);

                }
                catch (Exception exc)
                {
                    throw new TestRepositoryException(Strings.Error_TheAutomaticBuildOfTheMissingRepositoryCacheHasFailed + exc.Message, exc);
                }
            }
        }

        /// <summary>
        /// Each sub-repository is opened for update and must report a namespace, which only happens
        /// for version 3.0 repositories with a non-blank Namespace element. A reference without a
        /// namespace throws and aborts the whole load.
        /// </summary>
        private void LoadSubRepositories(List<Tuple<Uri, string>> repos)
        {
            //element contains Uri of subrepo and optional alias pairs. Element1.Item1 is the Uri and element1.Item2 is the optional Alias
            foreach (Tuple<Uri, string> element in repos)
            {
                //Load test repository per Uri
                FileSystemTestRepository testRepository = new FileSystemTestRepository(element.Item1.LocalPath, true);
                if (testRepository?.Namespace == null)
                {
                    throw new TestRepositoryException($"Referenced TestRepository {element.Item1.LocalPath} contained no Namespace. SubTestRepositories need a Namespace. Check XML for Namespace tag");
                }
                // The alias wins over the namespace as key, so two references to repositories with
                // the same namespace need distinct aliases; Dictionary.Add throws on a duplicate
                // key.
                var key = element.Item2 ?? testRepository.Namespace;

                //Add test repository per given alias, else per the repository's namespace
                SubTestRepositories.Add(key, testRepository);
            }
        }


        #region ITestRepository Members

        public bool IsReadOnly
        {
            get
            {
                return _bReadOnly;
            }
            set
            {
                _bReadOnly = value;
            }
        }
        
        public Version RepositoryVersion
        {
            get
            {
                return _versionRepository;
            }
            set
            {
                _versionRepository = value;
            }
        }

        public string RootLocation
        {
            get { return _stRootLocation; }
        }

        public ITestCategories RootCategories
        {
            get { return _rootCategories; }
        }

        public ITestScriptRepository TestScripts
        {
            get { return _testScripts; }
        }

        public ITestReportRepository TestReports
        {
            get { return _testReports; }
        }

        #endregion

        /// <summary>
        /// Rebuilds the index from the files on disk and returns the collected error text, or null
        /// when there were none. It rewrites the description file from the template, replaces the
        /// root categories and lets scripts and then reports refill the index, sharing one progress
        /// callback and one error buffer.
        /// </summary>
        public string RebuildRepositoryCache()
        {
            // This batch runs on the open connection before the lock is taken.
            SqliteHelper.ExecuteBatch(IndexDb, Resources.CreateIndexDB);

            // Takes an exclusive lock, so calling this while a shared lock is held throws.
            using (CreateLock(false))
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(Resources.TestRepositoryInfoFile);
                doc.Save(Path.Combine(RootLocation, REPOSITORYINFO_FILE));

                StringBuilder errors = new StringBuilder();
                IProgressCallback callback = APEnvironment.Engine.StartLengthyOperation();
                _rootCategories = new FileSystemTestCategories(null, this); 
                try
                {
                    
                    _testScripts.RebuildRepositoryCache(callback, errors);
                    _testReports.RebuildRepositoryCache(callback, errors);
                }
                finally
                {
                    callback.Finish();
                }

                return errors.Length > 0 ? errors.ToString() : null;
            }
        }

        internal SQLiteConnection IndexDb
        {
            get { return _dbRepositoryIndex; }
        }

        internal FileSystemTestReportRepository TestReportsInternal
        {
            get { return _testReports; }
        }

        /// <summary>
        /// Resolves a category by id by walking down from the root. The query rows are stored keyed
        /// by column 1 with column 0 as value; the walk looks up key -1 first, then each found
        /// category's Id, so each row links a category (column 1) to the next one down (column 0).
        /// The loop takes one step per row and the last category reached is the result.
        /// </summary>
        internal TestCategory GetCategory(long lId)
        {
            Dictionary<long, long> dictParentCat = new Dictionary<long, long>();

            using (CreateLock(true))
            {
                SqliteHelper.ExecuteQueryAllRows(IndexDb, IndexDbHelper.GetQueryForCategoryAncestory(lId), delegate(SQLiteDataReader reader)
                {
                    //every category has only one parent in filebased repository
                    long lChildId = reader.GetInt64(1);
                    dictParentCat[lChildId] = reader.GetInt64(0);
                });

                TestCategory previousCategory = null;
                TestCategory currentCategory = null;
                try
                {
                    // Example: for rows (5,-1) and (9,5), step one takes root category 5 and step
                    // two takes its child 9, which is returned. A missing key or a null lookup
                    // returns null.
                    for (int i = 0; i < dictParentCat.Count; i++)
                    {
                        if (previousCategory == null)
                            currentCategory = ((FileSystemTestCategories)RootCategories)[dictParentCat[-1]];
                        else
                            currentCategory = ((FileSystemTestCategories)previousCategory.ChildCategories)[dictParentCat[previousCategory.Id]];

                        if (currentCategory == null)
                            return null;

                        previousCategory = currentCategory;
                    }
                    return currentCategory;
                }
                catch (KeyNotFoundException)
                {
                    //some category in ancestory does not exist
                    return null;
                } 
            }
        }

		/// <summary>
		/// Example: "A.B.C" splits into three names, and all three are passed to the shared helper
		/// to resolve from the root down.
		/// </summary>
		public ITestCategory GetCategoryByName(string stFullName)
		{
			string[] arNames = stFullName.Split('.');
			if(arNames.Length == 0)
				return null;

			return APEnvironment.TestRepositoryHelper.GetCategoryByName(this, arNames, arNames.Length);
		}

        /// <summary>
        /// Turns any category into this repository's own TestCategory by recursing up to the root
        /// and then looking the names up from the top. Example: B under A resolves
        /// RootCategories["A"], then its ChildCategories["B"].
        /// </summary>
        internal TestCategory GetAsTestCategory(ITestCategory category)
        {
			if(category is TestCategory)
		        return (TestCategory) category;

		    if(category.ParentCategory == null)
                return (TestCategory) RootCategories[category.Name];

			return (TestCategory)GetAsTestCategory(category.ParentCategory).ChildCategories[category.Name];
		}

        /// <summary>
        /// Shared locks begin an IMMEDIATE transaction and exclusive locks an EXCLUSIVE one on the
        /// index connection. If a lock is already held, no new transaction starts: a nested lock is
        /// returned, and asking for exclusive access under a shared outer lock throws. SQLite
        /// errors become TestRepositoryLockedException, with distinct messages for a read-only
        /// index file, a read-only connection, and a database busy or locked elsewhere.
        /// </summary>
        public IRepositoryLock CreateLock(bool bShared)
        {
            if (_lock != null)
            {
                if (!bShared && _lock.IsShared)
                    throw new Exception(Strings.Error_TryingToIncreaseALockOnTheTestRepositoryFromReadonly);

                // An exclusive outer lock also satisfies a shared request.
                return new NestedLock(_lock);
            }
            string stTransactionType;
            if (bShared)
                stTransactionType = "BEGIN IMMEDIATE TRANSACTION";
            else
                stTransactionType = "BEGIN EXCLUSIVE TRANSACTION";

            try
            {
                SqliteHelper.ExecuteNonQuery(IndexDb, stTransactionType);
                _lock = new RepositoryLock(this, bShared);
                return _lock;
            }
            catch (SQLiteException ex)
            {
                if (ex.ErrorCode == 8) //trying to write to a readonly database
                {
                    // The file attribute tells a read-only index file apart from other causes of
                    // the read-only error.
                    if ((File.GetAttributes(Path.Combine(_stRootLocation, REPOSITORYINDEX_FILE)) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                        throw new TestRepositoryLockedException(Strings.Error_TheLockingOfTheTestRepositoryFailedBecauseTheIndexFileIsRead, ex);
                    throw new TestRepositoryLockedException(Strings.Error_TheLockingOfTheTestRepositoryFailedBecauseTheConnection, ex);
                }
                if (ex.ErrorCode == 5 || ex.ErrorCode == 6) //SQLITE_BUSY or SQLITE_LOCKED
                {
                    throw new TestRepositoryLockedException(Strings.Error_TestrepositoryIsLockedByAnotherProcessPleaseTryAgain, ex);
                }
                throw new TestRepositoryLockedException(string.Format(Strings.Error_TheLockingOfTheTestRepositoryFailedWithTheFollowingError, ex.ErrorCode, ex.Message), ex);
            }
        }

        public IRepositoryLock CurrentLock { 
            get 
            { 
                return _lock; 
            }
        }

        /// <summary>
        /// Commits the transaction opened by CreateLock. If the commit fails, _lock stays set and
        /// the error is replaced by a TestRepositoryLockedException without the original as inner
        /// exception.
        /// </summary>
        private void ReleaseLock(RepositoryLock thelock)
        {
            try
            {
                SqliteHelper.ExecuteNonQuery(IndexDb, "COMMIT;");
                _lock = null;
            }
            catch
            {
                throw new TestRepositoryLockedException(Strings.Error_ReleaseLockFailed);
            }
        }

        /// <summary>
        /// Loads the description file and sets RepositoryVersion and the read-only flag from its
        /// repversion attribute. Only version 3.0 also yields the namespace and the sub-repository
        /// references; all other versions leave both outputs null.
        /// </summary>
        private void ReadRepositoryInformation(string stRootLocation, bool bOpenForUpdate, out string repoNamespace, out List<Tuple<Uri, string>> subRepos)
        {
            XmlDocument doc = new XmlDocument();
            repoNamespace = null;
            subRepos = null;

            string stRepositoryInfoPath = Path.Combine(stRootLocation, REPOSITORYINFO_FILE);
            try
            {
                doc.Load(stRepositoryInfoPath);
            }
            catch (Exception ex)
            {
                throw new InvalidTestRepositoryException(string.Format(Strings.InvalidTestRepositoryXml, stRepositoryInfoPath), ex);
            }

            if (doc.DocumentElement.Name != "TestRepository")
                throw new InvalidTestRepositoryException(Strings.InvalidTestRepositoryXml);

            string stTestRepositoryVersion = doc.DocumentElement.GetAttribute("repversion");
            if (String.IsNullOrEmpty(stTestRepositoryVersion))
                throw new InvalidTestRepositoryException(Strings.InvalidTestRepositoryXml);

            try
            {
                RepositoryVersion = new Version(stTestRepositoryVersion);
            }
            catch (Exception ex)
            {
                throw new InvalidTestRepositoryException(Strings.InvalidTestRepositoryXml, ex);
            }

            // Example: 1.0 and 2.0, unless opened for update, are reported as importable; other
            // versions below 2.0 as obsolete. 2.1 and 3.0 open writable, versions between 2.1 and
            // 3.0 open read-only, and anything above 3.0 is rejected.
            if (RepositoryVersion == new Version(1, 0))
                throw new ObsoleteButImportableTestRepositoryException(string.Format(Strings.InvalidRepositoryVersion, RepositoryVersion), RepositoryVersion);

            if (RepositoryVersion < new Version(2, 0))
                throw new ObsoleteTestRepositoryException(string.Format(Strings.InvalidRepositoryVersion, RepositoryVersion), false, RepositoryVersion);

            if (RepositoryVersion == new Version(2, 0))
            {
                if (bOpenForUpdate)
                {
                    _bReadOnly = false;
                }
                else
                    throw new ObsoleteButImportableTestRepositoryException(string.Format(Strings.InvalidRepositoryVersion, RepositoryVersion), RepositoryVersion);
            }
            else if (RepositoryVersion == new Version(2, 1))
            {
                _bReadOnly = false;
            }
            else if (RepositoryVersion < new Version(3, 0))
            {
                _bReadOnly = true;
            }
            else if (RepositoryVersion == new Version(3, 0))
            {
                _bReadOnly = false;
                // A 3.0 file must have Information and Namespace elements under the root.
                repoNamespace = doc.DocumentElement["Information"]["Namespace"].InnerText;
                subRepos = GetSubRepositories(doc.DocumentElement);
            }
            else
                throw new InvalidTestRepositoryException(string.Format(Strings.InvalidRepositoryVersion, RepositoryVersion));
        }

        /// <summary>
        /// get the locations of the referenced sub repositories together with their optional alias
        /// (null, which means the repository will be identified by its namespace)
        /// </summary>
        private List<Tuple<Uri, string>> GetSubRepositories(XmlElement docDocumentElement)
        {
            List<Tuple<Uri, string>> output = new List<Tuple<Uri, string>>();
            foreach (XmlElement refElement in docDocumentElement["RepositoryReferences"].ChildNodes)
            {
                string reference = refElement.HasAttribute("Alias") ? refElement.GetAttribute("Alias") : null;
                //Tuple contains Uri of subrepo and optional alias due to alias-reference usage
                output.Add(new Tuple<Uri, string>(new Uri(refElement.GetAttribute("Location")), reference));
            }
            return output;
        }

        /// <summary>
        /// Returns a path under "files", relative to stBasePath, that no existing file occupies
        /// yet.
        /// </summary>
        public static string GetUniqueFilePath(string stBasePath, string stBaseName)
        {
            string stName = Path.GetFileNameWithoutExtension(stBaseName);
            string stExtension = Path.GetExtension(stBaseName);

            string stSubPath = Path.Combine("files", stBaseName);
            int i = 0;
            // Example: for "log.txt", if files/log.txt exists it tries files/log_1.txt, then
            // files/log_2.txt, and returns the first that is free.
            for (; File.Exists(Path.Combine(stBasePath, stSubPath)); i++)
            {
                stSubPath = Path.Combine("files", stName + "_" + (i + 1) + stExtension);
            }

            return stSubPath;
        }
        #region FileRepositoryStuff

        private string _stRootLocation;
        private SQLiteConnection _dbRepositoryIndex;

        /// <summary>
        /// Set only while a real transaction is open on the index connection; nested locks never
        /// replace it.
        /// </summary>
        private RepositoryLock _lock;

        private FileSystemTestCategories _rootCategories;
        private FileSystemTestScriptRepository _testScripts;
        private FileSystemTestReportRepository _testReports;
        private bool _bReadOnly;
        private Version _versionRepository;
        /// <summary>
        /// Stays null unless a version 3.0 description file supplies a non-blank namespace.
        /// </summary>
        public string Namespace
        {
            get;
        }

        /// <summary>
        /// The outermost lock; disposing it commits the transaction through ReleaseLock.
        /// </summary>
        class RepositoryLock : IRepositoryLock
        {
            private FileSystemTestRepository _repository;
            private bool _bShared;

            public RepositoryLock(FileSystemTestRepository repository, bool bShared)
            {
                _repository = repository;
                _bShared = bShared;
            }

            /// <summary>
            /// Commit errors are swallowed here, and clearing _repository makes a second Dispose do
            /// nothing.
            /// </summary>
            public void Dispose()
            {
                try
                {
                    if (_repository != null)
                    {
                        _repository.ReleaseLock(this);
                    }
                }
                catch { }
                finally
                {
                    _repository = null;
                }
            }

            public bool IsShared
            {
                get { return _bShared; }
            }
        }

        /// <summary>
        /// Returned for inner CreateLock calls; it only reports the outer lock's mode, so the
        /// transaction ends only when the outer lock is disposed.
        /// </summary>
        class NestedLock : IRepositoryLock
        {
            RepositoryLock _master;
            internal NestedLock(RepositoryLock master)
            {
                _master = master;
            }
            
            public bool IsShared
            {
                get
                {
                    return _master.IsShared;
                }
            }

            public void Dispose()
            {
            }
        }

        /// <summary>
        /// Keyed by alias or, without one, by the sub-repository's namespace.
        /// </summary>
        public Dictionary<string, ITestRepository> SubTestRepositories { get; private set; }

        #endregion
    }
}
