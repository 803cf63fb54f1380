using System;

using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Storage
{
    /// <summary>
    /// Event arguments for test case events.
    /// </summary>
    [ReleasedClass]
    public class TestCaseEventArgs : EventArgs
    {

        #region attributes

        private ITestCaseInformation _testCaseInformation;
        #endregion

        #region constructors

        /// <summary>
        /// Constructs a new instance of TestCaseEventArgs.
        /// </summary>
        public TestCaseEventArgs(ITestCaseInformation testCaseInformation)
        {
            // Stored by reference without a null check; handlers see whatever the raiser passed,
            // including null.
            _testCaseInformation = testCaseInformation;
        }
        #endregion

        #region properties

        /// <summary>
        /// Returns the test case information.
        /// </summary>
        public ITestCaseInformation TestCaseInformation
        {
            get
            {
                return _testCaseInformation;
            }
        }
        #endregion
    }

    /// <summary>
    /// Event arguments for script test script events.
    /// </summary>
    [ReleasedClass]
    public class TestScriptEventArgs : EventArgs
    {
        #region attributes

        private ITestScriptInformation _testScriptInformation;

        #endregion

        #region constructors

        /// <summary>
        /// Constructs a new instance of TestScriptEventArgs.
        /// </summary>
        public TestScriptEventArgs(ITestScriptInformation testScriptInformation)
        {
            // Stored as given; for the uninstall and rename/move subclasses this holds the script
            // information before the change.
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
    /// Event arguments for uninstall events.
    /// </summary>
    [ReleasedClass]
    public class TestScriptUninstallEventArgs : TestScriptEventArgs
    {
        #region attributes

        private UninstallReason _reason;

        #endregion

        #region constructors

        /// <summary>
        /// Constructs a new instance of TestScriptUninstallEventArgs.
        /// </summary>
        public TestScriptUninstallEventArgs(ITestScriptInformation testScriptInformation, UninstallReason reason)
            : base(testScriptInformation)
        {
            // The reason travels with the old script information, so handlers can tell an
            // uninstall caused by a rename or move from a plain removal.
            _reason = reason;
        }
        #endregion


        #region properties

        /// <summary>
        /// Returns the reason for the uninstall.
        /// </summary>
        public UninstallReason Reason
        {
            get
            {
                return _reason;
            }
        }
        #endregion
    }

    /// <summary>
    /// Event arguments for rename/move events.
    /// </summary>
    [ReleasedClass]
    public class TestScriptRenameMoveEventArgs : TestScriptUninstallEventArgs
    {

        #region attributes

        /// <summary>
        /// Holds the script information after the rename or move; the inherited
        /// TestScriptInformation still holds the old one.
        /// </summary>
        private ITestScriptInformation _newTestScriptInformation;
        #endregion

        #region constructors

        /// <summary>
        /// Constructs a new instance of TestScriptRenameMoveEventArgs.
        /// </summary>
        public TestScriptRenameMoveEventArgs(ITestScriptInformation scriptInformation, ITestScriptInformation newScriptInformation, UninstallReason reason)
            : base(scriptInformation, reason)
        {
            // The new information is set after the base constructor has stored the old information
            // and the reason.
            _newTestScriptInformation = newScriptInformation;
        }
        #endregion

        #region properties

        /// <summary>
        /// Returns the test script information about the new location.
        /// </summary>
        public ITestScriptInformation NewTestScriptInformation
        {
            get
            {
                return _newTestScriptInformation;
            }
        }
        #endregion
    }

    /// <summary>
    /// Event arguments for test report events.
    /// </summary>
    [ReleasedClass]
    public class TestReportEventArgs : EventArgs
    {
        #region attributes

        private ITestReportSummary _testReportSummary;

        #endregion

        #region constructors

        /// <summary>
        /// Constructs a new instance of TestReportEventArgs.
        /// </summary>
        public TestReportEventArgs(ITestReportSummary testReportSummary)
        {
            // Stored as passed, without a null check or a copy.
            _testReportSummary = testReportSummary;
        }
        #endregion

        #region properties

        /// <summary>
        /// Returns the test report information.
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
}
