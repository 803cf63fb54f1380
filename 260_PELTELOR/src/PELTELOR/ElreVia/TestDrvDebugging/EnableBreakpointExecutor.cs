using System;
using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.TestDrvDebugging.Properties;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDrvDebugging
{
  /// <summary>
  /// A test executor for tests that want to enable a breakpoint.
  /// </summary>
  internal class EnableBreakpointExecutor : ITestExecutor
  {
    #region ITestExecutor Members

    /// <summary>
    /// Returns the verb of the commands that this executor shall execute.
    /// </summary>
    public string Verb
    {
      get
      {
        return "EnableBreakpoint";
      }
    }

    /// <summary>
    /// Executes a command.
    /// </summary>
    /// <param name="action">The action that has to be performed.</param>
    /// <param name="inputArgs">Provides access to input arguments. For read-only tests
    /// this argument is null.</param>
    /// <param name="outputArgs">Provides access to output arguments. For read-only tests
    /// this argument is null.</param>
    /// <param name="context">Provides access to optional data sent by the test manager.</param>
    /// <exception cref="TestPreconditionsException">A condition that is necessary for
    /// execution the test is not met.</exception>
    /// <exception cref="TestFailedException">The test is is inconclusive or has failed.</exception>
    public void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
    {
      try
      {
        IBP bp = Common.FindBreakpoint(action, inputArgs);
        // A breakpoint that cannot be found fails the test before the manager is called.
        if (bp == null)
        {
          throw new TestFailedException(Resources.BreatpointDoesNotExist);
        }

        Common.BPMgr.EnableBreakpoint(bp);
      }
      catch (TestFailedException)
      {
        throw;
      }
      catch (Exception ex)
      {
        // Failures from finding or enabling the breakpoint are reported as test failures, keeping
        // the original exception as the inner one.
        throw new TestFailedException(ex.Message, ex);
      }
    }

    /// <summary>
    /// Returns descriptions of all configuration entries that are used be the executor.
    /// </summary>
    public ITestConfigurationEntryDescription[] ConfigEntries
    {
      get
      {
        return Common.EMPTY_CONFIG_ENTRIES;
      }
    }

    /// <summary>
    /// Creates instances of <c>ITestCaseConfiguratorPage</c> that shall be shown in the
    /// test case configurator dialog.
    /// </summary>
    /// <param name="action">An action to be configured.</param>
    /// <returns>The array of created pages. Not null. Length of 0 when no config pages supported.</returns>
    public ITestCaseConfiguratorPage[] CreateConfigPages(ITestAction action)
    {
      return new ITestCaseConfiguratorPage[] { new SelectBreakpointConfiguratorPage(action, Resources.EnableBreakpoint, true) };
    }

    #endregion
  }
}
