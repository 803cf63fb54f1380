using System;

using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TestDrvTestReport
{
    /// <summary>
    /// This class contains the execution of the test action 'Add version information'.
    /// </summary>
    internal class AddVersionInformationExecutor
    {
        #region fields

        IExecutionContext _context;

        /// <summary>
        /// The model of 'Add version information' to be processed.
        /// </summary>
        AddVersionInformationModel _model;

        #endregion

        #region constructors

        /// <summary>
        /// Constructor for the execution.
        /// </summary>
        /// <param name="action">The current executed test action of type 'Add version information'.</param>
        /// <param name="inputArgs">The test case input parameter.</param>
        /// <param name="context">The global execution context of the Test Driver for Test Report.</param>
        internal AddVersionInformationExecutor(ITestAction action, ITestCaseInputArguments inputArgs, IExecutionContext context)
        {
            // The model is loaded here, so bad action data fails at construction, before Execute
            // runs.
            _context = context;
            _model = new AddVersionInformationModel();
            _model.Load(TestReportHelper.CreateDataWrapper(action), inputArgs);
        }

        #endregion

        #region methods

        /// <summary>
        /// Start the execution of the 'Add version information' test action.
        /// </summary>
        internal void Execute()
        {
            // Null and empty both mean valid; any other text aborts the action before the report
            // is touched.
            string errorMessage = _model.Validate();
            if (string.IsNullOrEmpty(errorMessage) == false)
            {
                throw new TestPreconditionsException(errorMessage);
            }

            // Name becomes the entry key and Version its text, both as loaded from the action and
            // input arguments.
            _context.ReportHelper.TesteeVersions.Add(_model.Name, _model.Version);
        }

        #endregion
    }
}
