using System;
using System.Text;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TestDrvTestReport
{
    /// <summary>
    /// This class contains the execution of the test action 'Add Engineering Tool version information'.
    /// </summary>
    internal class AddEngineeringToolVersionInformationExecutor
    {
        #region const

        /// <summary>
        /// Constant for the file version of plug-ins.
        /// </summary>
        public const string INIFILE_VERSION = "VersionKey.ini";

        /// <summary>
        /// Constant for the file type of application addons.
        /// </summary>
        public const string APADDON_FILE = ".addon";

        #endregion

        #region fields

        /// <summary>
        /// Supplies the report helper that receives every entry this action adds.
        /// </summary>
        IExecutionContext _context;

        /// <summary>
        /// The model of 'Add Engineering Tool version information' to be processed.
        /// </summary>
        AddEngineeringToolVersionInformationModel _model;

        #endregion

        #region constructors

        /// <summary>
        /// Constructor for the execution.
        /// </summary>
        /// <param name="action">The current executed test action of type 'Add version information'.</param>
        /// <param name="inputArgs">The test case input parameter.</param>
        /// <param name="context">The global execution context of the Test Driver for Test Report.</param>
        internal AddEngineeringToolVersionInformationExecutor(ITestAction action, ITestCaseInputArguments inputArgs, IExecutionContext context)
        {
            _context = context;
            _model = new AddEngineeringToolVersionInformationModel();
            _model.Load(TestReportHelper.CreateDataWrapper(action), inputArgs);
        }

        #endregion

        #region methods

        /// <summary>
        /// Starts the execution of the 'Add Engineering Tool version information' test action.
        /// </summary>
        internal void Execute()
        {
            // Validation runs before any Add, so a failing model leaves no partial set of entries
            // in the report.
            string errorMessage = _model.Validate();
            if (string.IsNullOrEmpty(errorMessage) == false)
            {
                throw new TestPreconditionsException(errorMessage);
            }

            // The main entry holds the profile header, then the installed versions and a closing
            // line break.
            var sb = new StringBuilder();
            sb.AppendFormat(Strings.VERSION_INFO_ENGINEERING_MAIN, APEnvironment.ProfileName);
            sb.AppendLine(PELTELOR.ElreVia.TestDriverShared.TestReport.Helper.GetInstalledVersions());
            _context.ReportHelper.TesteeVersions.Add(_model.VersionName, sb.ToString());
            // Extra entries reuse VersionName plus a space and a localized suffix, e.g. "Tool"
            // gives "Tool Platform" in English, so the key text depends on the UI culture.
            _context.ReportHelper.TesteeVersions.Add(_model.VersionName + " " + Strings.TextPart_Platform, PELTELOR.ElreVia.TestDriverShared.TestReport.Helper.GetPlatformInformation());
            // Plug-ins and packages are optional; the filter is passed through unchanged and only
            // affects the plug-in entry.
            if (_model.LogPlugIns)
            {
                _context.ReportHelper.TesteeVersions.Add(_model.VersionName + " " + Strings.TextPart_PlugIns, PELTELOR.ElreVia.TestDriverShared.TestReport.Helper.GetPlugInsAsHtmlList(_model.PlugInsFilter));
            }
            if (_model.LogPackages)
            {
                _context.ReportHelper.TesteeVersions.Add(_model.VersionName + " " + Strings.TextPart_Packages, PELTELOR.ElreVia.TestDriverShared.TestReport.Helper.GetInstalledPackagesAsHtmlList());
            }

        }

        #endregion

        #region private class

        /// <summary>
        /// Pairs a plug-in's information with a version; both are fixed at construction.
        /// </summary>
        private class ActivePlugin
        {
            #region fields

            PlugInInformation _info;
            Version _version;

            #endregion

            #region constructors

            internal ActivePlugin(PlugInInformation info, Version version)
            {
                _info = info;
                _version = version;
            }

            #endregion

            #region properties

            /// <summary>
            /// plug-in information
            /// </summary>
            internal PlugInInformation Info { get { return _info; } }
            
            /// <summary>
            /// plug-ins version
            /// </summary>
            internal Version Version { get { return _version; } }

            #endregion

        }

        #endregion

    }
}
