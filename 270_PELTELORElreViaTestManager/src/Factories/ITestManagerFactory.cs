using System;
using System.IO;
using System.Xml;

using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Factories
{
    /// <summary>This interface provides methods for the creation of test script elements.</summary>
    [ReleasedInterface]
    public interface ITestManagerFactory
    {
        /// <summary>Creates a test script.</summary>
        ITestScript CreateTestScript(ITestCategory category);

        /// <summary>Creates a test script.</summary>
        /// <param name="stream">The stream that contains the script.</param>
        /// <param name="repository">The test repository.</param>
        ITestScript CreateTestScript(Stream stream, ITestRepository repository, bool forceRoot = false);

        /// <summary>Creates a test script.</summary>
        /// <param name="info">The information object.</param>
        /// <param name="openStream">A callback method to open the stream to the report file.</param>
        ITestScript CreateTestScript(ITestScriptInformation info, OpenScriptDefinitionStream openStream);

        /// <summary>Creates a test report.</summary>
        /// <param name="stream">The stream that contains the report.</param>
        /// <param name="repository">The test repository.</param>
        /// <param name="stBasePath">The base path for the reference of the file parts of the report.</param>
        ITestReport CreateTestReport(Stream stream, ITestRepository repository, string stBasePath);

        /// <summary>Creates a test report.</summary>
        /// <param name="summary">The test script summary.</param>
        /// <param name="stBasePath">The base path for the reference of the file parts of the report.</param>
        /// <param name="openStream">A callback method to open the stream to the report file.</param>
        ITestReport CreateTestReport(ITestReportSummary summary, string stBasePath, OpenReportStream openStream);

        /// <summary>Create a test script information.</summary>
        /// <param name="category">The category.</param>
        ITestScriptInformation CreateTestScriptInformation(ITestCategory category);

        /// <summary>Create a test script information.</summary>
        /// <param name="element">An XML element that contains test script information.</param>
        ITestScriptInformation CreateTestScriptInformation(XmlElement element, ITestRepository repository);

        /// <summary>Create a test report summary.</summary>
        ITestReportSummary CreateTestReportSummary(
            string stName,
            ITestCategory category,
            string stTitle,
            string stScriptName,
            Version versionScript,
            DateTime date,
            string stTester,
            ITestReportStatistics statistics);

        /// <summary>Create a test report summary.</summary>
        /// <param name="skipLazyParts">True if the child elements should be instantiated.</param>
        ITestReportSummary CreateTestReportSummary(XmlElement summaryElement, ITestRepository repository, bool skipLazyParts);

        /// <summary>Create a test report summary.</summary>
        ITestReportStatistics CreateTestReportStatistics(
            int nTestCases,
            int nSucceeded,
            int nSkipped,
            int nFailed,
            TimeSpan executionTime);
    }
}
