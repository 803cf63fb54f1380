using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestDrvDebugging.Properties;
using PELTELOR.ElreVia.TestManager.APTestDriverActivator;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDrvDebugging
{
  /// <summary>
  /// Test driver for running debugging test cases.
  /// This class must not be derived from.
  /// </summary>
  [TypeGuid("{FB62ECBD-E490-4ed1-BB6B-7013B498BB8B}")]
  public class TestRunner : ITestRunner2, ITestCaseConfigurator
  {
    /// <summary>
    /// The verbs supported. Null if not yet initialized.
    /// </summary>
    private static string[] s_verbs = null;

    /// <summary>
    /// Maps verbs on TestExecutors. Not null.
    /// </summary>
    private static readonly Dictionary<string, ITestExecutor> EXECUTORS;

    /// <summary>
    /// The unique name of the test driver. Not null.
    /// </summary>
    internal static readonly string NAME = "ElreVia.Debugging";
    
    /// <summary>
    /// Type constructor.
    /// </summary>
    static TestRunner()
    {
      // Adding a new executor to this list is all that is needed to make its verb known to the
      // driver.
      ITestExecutor[] aInstances = new ITestExecutor[]
      {
        new NewBreakpointExecutor(),
        new DeleteBreakpointExecutor(),
        new EnableBreakpointExecutor(),
        new DisableBreakpointExecutor(),
        new DeleteAllBreakpointsExecutor(),
        new EnableAllBreakpointsExecutor(),
        new DisableAllBreakpointsExecutor(),
        new StepOverExecutor(),
        new StepIntoExecutor(),
        new StepOutExecutor(),
        new SingleCycleExecutor(),
        new AssertCurrentStatementExecutor(),
      };

      EXECUTORS = new Dictionary<string, ITestExecutor>();

      foreach (ITestExecutor executor in aInstances)
      {
        // Indexer assignment means that if two executors share a verb, the later one in the list
        // silently wins.
        EXECUTORS[executor.Verb] = executor;
      }
    }

    #region ITestRunner2 members

    /// <summary>
    /// <see cref="ITestRunner.Execute(ITestAction,ITestCaseInputArguments,ITestCaseOutputArguments)"/>
    /// </summary>
    public void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs)
    {
      // Passes a null context, so executors must cope without one.
      Execute(action, inputArgs, outputArgs, null);
    }

    /// <summary>
    /// <see cref="ITestRunner2.Execute(ITestAction,ITestCaseInputArguments,ITestCaseOutputArguments,IExecutionContext)"/>
    /// </summary>
    public void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
    {
      // Without an active activator no executor runs and the test fails on its preconditions.
      if (APActivator.Singleton.CheckForActiveActivator())
      {
        GetExecutor(action.Command.Verb, action.Title).Execute(action, inputArgs, outputArgs, context);
      }
      else
      {
        throw new TestPreconditionsException("TestDriver is not enabled.");
      }
    }


    /// <summary>
    /// <see cref="ITestRunner.Name"/>
    /// </summary>
    public string Name
    {
      get
      {
        return NAME;
      }
    }

    /// <summary>
    /// <see cref="ITestRunner.Description"/>
    /// </summary>
    public string Description
    {
      get
      {
        return Resources.TestRunnerDescription;
      }
    }

    /// <summary>
    /// <see cref="ITestRunner.Verbs"/>
    /// </summary>
    public string[] Verbs
    {
      get
      {
        if (APActivator.Singleton.CheckForActiveActivator())
        {
          // Computed once and cached for the process; the sorted order gives a stable verb list,
          // for example "DeleteBreakpoint" before "EnableBreakpoint".
          if (s_verbs == null)
          {
            List<string> verbs = new List<string>(EXECUTORS.Keys);
            verbs.Sort();
            s_verbs = verbs.ToArray();
          }

          return s_verbs;
        }
        else
        {
          // Inactive activator: no verbs are reported and nothing is cached, so a later activation
          // still builds the list.
          return new string[] { };
        }
      }
    }

    /// <summary>
    /// <see cref="ITestRunner.GetConfigEntries"/>
    /// </summary>
    public ITestConfigurationEntryDescription[] GetConfigEntries(string stVerb)
    {
      // Unlike Execute and CreateConfigPages this does not check the activator; an unknown verb
      // still throws.
      return GetExecutor(stVerb, String.Empty).ConfigEntries;
    }
    #endregion

    #region ITestCaseConfigurator

    /// <summary>
    /// <see cref="ITestCaseConfigurator.CreateConfigPages"/>
    /// </summary>
    public ITestCaseConfiguratorPage[] CreateConfigPages(ITestAction action)
    {
      if (APActivator.Singleton.CheckForActiveActivator())
      {
        return GetExecutor(action.Command.Verb, action.Title).CreateConfigPages(action);
      }
      else
      {
        return new ITestCaseConfiguratorPage[0];
      }
    }
    #endregion

    #region Helper members

    /// <summary>
    /// Returns the test executor for the given verb.
    /// </summary>
    /// <param name="stVerb">The verb. Not null.</param>
    /// <param name="stTitle">Test action title. Not null.</param>
    /// <returns>The found TestExecutor.</returns>
    /// <exception cref="UnknownTestExecutorVerbException"/>
    private static ITestExecutor GetExecutor(string stVerb, string stTitle)
    {
      ITestExecutor executor;
      // TryGetValue leaves the executor null for an unknown verb, which the check below turns into
      // the driver's own exception.
      EXECUTORS.TryGetValue(stVerb, out executor);
      if (executor == null)
      {
        throw new UnknownTestExecutorVerbException(Resources.UnknownCommand, stTitle, stVerb, NAME);
      }

      return executor;
    }
    #endregion
  }
}
