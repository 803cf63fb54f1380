using System;
using System.Linq;
using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Execution.Wrappers;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDrvDebugging
{
  /// <summary>
  /// A test executor for tests that want to set a new breakpoint.
  /// </summary>
  internal class NewBreakpointExecutor : ITestExecutor
  {
    #region ITestExecutor Members

    /// <summary>
    /// Returns the verb of the commands that this executor shall execute.
    /// </summary>
    public string Verb
    {
      get
      {
        return "NewBreakpoint";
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
      // All configuration is read before the try block, so errors while reading it surface as
      // their own exception types, not TestFailedException.
      Guid guidApplication = Common.GetApplication(action);
      int nChildType;
      Guid guidChild;
      long position;
      Common.GetSourcePosition(action, out nChildType, out guidChild, out position);

      string stInstancePath = Common.GetOptionalString(action, Common.CFG_INSTANCEPATH, null);
      if (stInstancePath != null)
      {
        // Placeholders are substituted only when an instance path is configured; a missing path
        // stays null.
        stInstancePath= APEnvironment.ArgumentsHelper.SubstitutePlaceHolders(stInstancePath, inputArgs, Common.CFG_INSTANCEPATH);
      }
      string[] astTasks = Common.GetOptionalStringList(action, Common.CFG_TASKS, null);
      bool bTemporary = Common.GetOptionalBool(action, Common.CFG_TEMPORARY, false);
      HitCountCondition hitCountCondition;
      int nHitCount;
      Common.GetHitCount(action, out hitCountCondition, out nHitCount);
      bool bEnableImmediately = Common.GetOptionalBool(action, Common.CFG_ENABLEIMMEDIATELY, false);
      
      try
      {
        IBP bp = Common.BPMgr.CreateBreakpoint(guidApplication, nChildType, guidChild, position,
          stInstancePath, astTasks, hitCountCondition, nHitCount);

        // A temporary breakpoint goes straight to the online application and skips SetBreakpoint
        // and the enable option below.
        if (bTemporary)
        {
          ICompiledPOU pou;
          IBreakpoint breakpoint;
          if (!Common.GetOnlineBreakpoint(bp, out pou, out breakpoint))
          {
            throw new TestFailedException("Could not create the breakpoint (GetOnlineBreakpoint failed)");
          }

          IOnlineApplication app = APEnvironment.OnlineMgr.GetApplication(bp.ApplicationGuid);
          IBP6 bp6 = bp as IBP6;
          if (bp6 != null)
          {
            // For an IBP6 the instance path list must have at least one entry, and only its first
            // entry is used.
            if (bp6.InstancePaths != null && bp6.InstancePaths.Any())
            {
              #pragma warning disable 0618
              app.SetTemporaryBreakpoint(pou, breakpoint, bp6.InstancePaths.First(), bp.Tasks);
              #pragma warning restore 0618
            }
            else
            {
              throw new TestFailedException("Could not create the breakpoint (No instance path available)");
            }
          }
          else
          {
            app.SetTemporaryBreakpoint(pou, breakpoint, bp.InstancePath, bp.Tasks);
          }
        }
        else
        {
          Common.BPMgr.SetBreakpoint(bp);
          if (bEnableImmediately)
          {
            Common.BPMgr.EnableBreakpoint(bp);
          }
        }
      }
      catch (Exception ex)
      {
        // Every failure, including the TestFailedExceptions thrown above, is wrapped in a new
        // TestFailedException carrying the inner message.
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
      return new ITestCaseConfiguratorPage[] { new NewBreakpointConfiguratorPage(action) };
    }
    #endregion
  }
}
