using PELTELOR.ElreVia.Core.Components;

using System;

namespace PELTELOR.ElreVia.TestManager.Storage
{
    /// <summary>
    /// Will be thrown when a obsolete test repository structure is used.
    /// </summary>
    [ReleasedClass]
    public class ObsoleteTestRepositoryException : InvalidTestRepositoryException
    {
        #region attributes
        /// <summary>
        /// Tells callers whether the obsolete repository can be converted; both obsolete subclasses
        /// always pass true.
        /// </summary>
        private bool _bConversionPossible;

        /// <summary>
        /// Version of the repository found on disk, as given by the thrower; it may be null.
        /// </summary>
        private Version _versionRepository;
        #endregion

        #region constructors

        /// <summary>
        /// Constructs a new instance of ObsoleteTestRepositoryException.
        /// </summary>
        public ObsoleteTestRepositoryException(string stMessage, bool bConversionPossible, Version versionRepository)
            : base(stMessage)
        {
            _bConversionPossible = bConversionPossible;
            // Both constructors set the same two fields, so any new field must be set in each of
            // them.
            _versionRepository = versionRepository;
        }

        /// <summary>
        /// Constructs a new instance of ObsoleteTestRepositoryException.
        /// </summary>
        public ObsoleteTestRepositoryException(string stMessage, bool bConversionPossible, Version versionRepository, Exception innerException)
            : base(stMessage, innerException)
        {
            _bConversionPossible = bConversionPossible;
            _versionRepository = versionRepository;
        }
        #endregion

        #region properties
        /// <summary>
        /// Returns whether it is possible to convert.
        /// </summary>
        public bool IsConversionPossible
        {
            get
            {
                return _bConversionPossible;
            }
        }

        /// <summary>
        /// Returns the version of the repository.
        /// </summary>
        public Version RepositoryVersion
        {
            get
            {
                return _versionRepository;
            }
        }
        #endregion
    }

    /// <summary>
    /// Will be thrown when a test script cannot be installed.
    /// </summary>
    [ReleasedClass]
    public class CannotInstallTestScriptException : TestRepositoryException
    {
        #region attributes
        private ITestScriptInformation _testScriptInformation;

        #endregion

        #region constructors

        /// <summary>
        /// Constructs a new instance of CannotInstallTestScriptException.
        /// </summary>
        public CannotInstallTestScriptException(string stMessage, ITestScriptInformation testScriptInformation)
            : base(stMessage)
        {
            // Kept so a handler can report which script failed to install; the message alone may
            // not name it.
            _testScriptInformation = testScriptInformation;
        }

        /// <summary>
        /// Constructs a new instance of CannotInstallTestScriptException.
        /// </summary>
        public CannotInstallTestScriptException(string stMessage, Exception innerException, ITestScriptInformation testScriptInformation)
            : base(stMessage, innerException)
        {
            _testScriptInformation = testScriptInformation;
        }
        #endregion

        #region properties
        /// <summary>
        /// Returns the test script information.
        /// </summary>
        public ITestScriptInformation TestScriptInformation
        {
            get
            {
                return _testScriptInformation;
            }
        }
        #endregion
    }

    /// <summary>
    /// Will be thrown when a test script cannot be uninstalled.
    /// </summary>
    [ReleasedClass]
    public class CannotUninstallTestScriptException : TestRepositoryException
    {
        #region attributes
        private ITestScriptInformation _testScriptInformation;

        #endregion

        #region constructors

        /// <summary>
        /// Constructs a new instance of CannotUninstallTestScriptException.
        /// </summary>
        public CannotUninstallTestScriptException(string stMessage, ITestScriptInformation testScriptInformation)
            : base(stMessage)
        {
            _testScriptInformation = testScriptInformation;
        }

        /// <summary>
        /// Constructs a new instance of CannotUninstallTestScriptException.
        /// </summary>
        public CannotUninstallTestScriptException(string stMessage, Exception innerException, ITestScriptInformation testScriptInformation)
            : base(stMessage, innerException)
        {
            _testScriptInformation = testScriptInformation;
        }
        #endregion

        #region properties
        /// <summary>
        /// Returns the test script information.
        /// </summary>
        public ITestScriptInformation TestScriptInformation
        {
            get
            {
                return _testScriptInformation;
            }
        }
        #endregion
    }

    /// <summary>
    /// Will be thrown when a test script cannot be exported.
    /// </summary>
    [ReleasedClass]
    public class CannotExportTestScriptException : TestRepositoryException
    {
        #region attributes
        private ITestScriptInformation _testScriptInformation;

        /// <summary>
        /// Path the export was writing to; it is stored as given and never checked for existence
        /// here.
        /// </summary>
        private string _stTargetFile;
        #endregion

        #region constructors

        /// <summary>
        /// Constructs a new instance of CannotExportTestScriptException.
        /// </summary>
        public CannotExportTestScriptException(string stMessage, ITestScriptInformation testScriptInformation, string stTargetFile)
            : base(stMessage)
        {
            _testScriptInformation = testScriptInformation;
            _stTargetFile = stTargetFile;
        }

        /// <summary>
        /// Constructs a new instance of CannotExportTestScriptException.
        /// </summary>
        public CannotExportTestScriptException(string stMessage, Exception innerException, ITestScriptInformation testScriptInformation, string stTargetFile)
            : base(stMessage, innerException)
        {
            _testScriptInformation = testScriptInformation;
            _stTargetFile = stTargetFile;
        }

        #endregion

        #region properties
        /// <summary>
        /// Returns the test script information.
        /// </summary>
        public ITestScriptInformation TestScriptInformation
        {
            get
            {
                return _testScriptInformation;
            }
        }

        /// <summary>
        /// Returns the target file.
        /// </summary>
        public string TargetFile
        {
            get
            {
                return _stTargetFile;
            }
        }
        #endregion
    }

    /// <summary>
    /// Will be thrown when a test repository structure is corrupted.
    /// </summary>
    [ReleasedClass]
    public class CorruptedTestRepositoryException : TestRepositoryException
    {
        #region attributes
        private string _stRootFolder;

        /// <summary>
        /// Records which part of the repository was found corrupted, together with the root folder,
        /// so the report can name both.
        /// </summary>
        private TestRepositoryPart _repositoryPart;
        #endregion

        #region constructors

        /// <summary>
        /// Constructs a new instance of CorruptedTestRepositoryException.
        /// </summary>
        public CorruptedTestRepositoryException(string stMessage, string stRootFolder, TestRepositoryPart repositoryPart)
            : base(stMessage)
        {
            _stRootFolder = stRootFolder;
            _repositoryPart = repositoryPart;
        }

        /// <summary>
        /// Constructs a new instance of CorruptedTestRepositoryException.
        /// </summary>
        public CorruptedTestRepositoryException(string stMessage, Exception innerException, string stRootFolder, TestRepositoryPart repositoryPart)
            : base(stMessage, innerException)
        {
            _stRootFolder = stRootFolder;
            _repositoryPart = repositoryPart;
        }
        #endregion

        #region properties

        /// <summary>
        /// Returns the root folder.
        /// </summary>
        public string RootFolder
        {
            get
            {
                return _stRootFolder;
            }
        }

        /// <summary>
        /// Returns the repository part.
        /// </summary>
        public TestRepositoryPart RepositoryPart
        {
            get 
            {
                return _repositoryPart;
            }
        }
        #endregion

    }

    /// <summary>
    /// Will be thrown when a test report summary cannot be exported.
    /// </summary>
    [ReleasedClass]
    public class CannotExportTestReportException : TestRepositoryException
    {
        #region attributes
        private ITestReportSummary _testReportSummary;

        /// <summary>
        /// Target path of the failed report export; stored as given, with no check that it is
        /// valid.
        /// </summary>
        private string _stTargetFile;
        #endregion

        #region constructors

        /// <summary>
        /// Constructs a new instance of CannotExportTestReportException.
        /// </summary>
        public CannotExportTestReportException(string stMessage, ITestReportSummary testReportSummary, string stTargetFile)
            : base(stMessage)
        {
            _testReportSummary = testReportSummary;
            _stTargetFile = stTargetFile;
        }

        /// <summary>
        /// Constructs a new instance of CannotExportTestReportException.
        /// </summary>
        public CannotExportTestReportException(string stMessage, Exception innerException, ITestReportSummary testReportSummary, string stTargetFile)
            : base(stMessage, innerException)
        {
            _testReportSummary = testReportSummary;
            _stTargetFile = stTargetFile;
        }

        #endregion

        #region properties
        /// <summary>
        /// Returns the test report summary.
        /// </summary>
        public ITestReportSummary TestReportSummary
        {
            get
            {
                return _testReportSummary;
            }
        }

        /// <summary>
        /// Returns the target file.
        /// </summary>
        public string TargetFile
        {
            get
            {
                return _stTargetFile;
            }
        }
        #endregion
    }

    /// <summary>
    /// Will be thrown when a test report summary cannot be saved.
    /// </summary>
    [ReleasedClass]
    public class CannotSaveTestReportException : TestRepositoryException
    {
        #region attributes
        /// <summary>
        /// The summary of the report that could not be saved, so the caller can retry or report it.
        /// </summary>
        private ITestReportSummary _testReportSummary;

        #endregion

        #region constructors

        /// <summary>
        /// Constructs a new instance of CannotSaveTestReportException.
        /// </summary>
        public CannotSaveTestReportException(string stMessage, ITestReportSummary testReportSummary)
            : base(stMessage)
        {
            _testReportSummary = testReportSummary;
        }

        /// <summary>
        /// Constructs a new instance of CannotSaveTestReportException.
        /// </summary>
        public CannotSaveTestReportException(string stMessage, Exception innerException, ITestReportSummary testReportSummary)
            : base(stMessage, innerException)
        {
            _testReportSummary = testReportSummary;
        }
        #endregion

        #region properties
        /// <summary>
        /// Returns the test report summary.
        /// </summary>
        public ITestReportSummary TestReportSummary
        {
            get
            {
                return _testReportSummary;
            }
        }
        #endregion
    }

    /// <summary>
    /// Will be thrown when a test report summary cannot be deleted.
    /// </summary>
    [ReleasedClass]
    public class CannotDeleteTestReportException : TestRepositoryException
    {
        #region attributes
        /// <summary>
        /// The summary of the report whose deletion failed, so the caller can show which one is
        /// still present.
        /// </summary>
        private ITestReportSummary _testReportSummary;

        #endregion

        #region constructors

        /// <summary>
        /// Constructs a new instance of CannotDeleteTestReportException.
        /// </summary>
        public CannotDeleteTestReportException(string stMessage, ITestReportSummary testReportSummary)
            : base(stMessage)
        {
            _testReportSummary = testReportSummary;
        }

        /// <summary>
        /// Constructs a new instance of CannotDeleteTestReportException.
        /// </summary>
        public CannotDeleteTestReportException(string stMessage, Exception innerException, ITestReportSummary testReportSummary)
            : base(stMessage, innerException)
        {
            _testReportSummary = testReportSummary;
        }
        #endregion

        #region properties
        /// <summary>
        /// Returns the test report summary.
        /// </summary>
        public ITestReportSummary TestReportSummary
        {
            get
            {
                return _testReportSummary;
            }
        }
        #endregion
    }

    /// <summary>
    /// Will be thrown when a obsolete by upgradable test repository structure is used.
    /// </summary>
    [ReleasedClass]
    public class ObsoleteButUpgradableTestRepositoryException : ObsoleteTestRepositoryException
    {
        #region constructors

        /// <summary>
        /// Constructs a new instance of ObsoleteButUpgradableTestRepositoryException.
        /// </summary>
        public ObsoleteButUpgradableTestRepositoryException(string stMessage, Version versionRepository)
            : base(stMessage, true, versionRepository)
        {
        }

        /// <summary>
        /// Constructs a new instance of ObsoleteButUpgradableTestRepositoryException.
        /// </summary>
        public ObsoleteButUpgradableTestRepositoryException(string stMessage, Version versionRepository, Exception innerException)
            : base(stMessage, true, versionRepository, innerException)
        {
        }
        #endregion
    }

    /// <summary>
    /// Will be thrown when a obsolete by importable test repository structure is used.
    /// </summary>
    [ReleasedClass]
    public class ObsoleteButImportableTestRepositoryException : ObsoleteTestRepositoryException
    {
        #region constructors

        /// <summary>
        /// Constructs a new instance of ObsoleteButImportableTestRepositoryException.
        /// </summary>
        public ObsoleteButImportableTestRepositoryException(string stMessage, Version versionRepository)
            : base(stMessage, true, versionRepository)
        {
        }

        /// <summary>
        /// Constructs a new instance of ObsoleteButImportableTestRepositoryException.
        /// </summary>
        public ObsoleteButImportableTestRepositoryException(string stMessage, Version versionRepository, Exception innerException)
            : base(stMessage, true, versionRepository, innerException)
        {
        }
        #endregion
    }
}
