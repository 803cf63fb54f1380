using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TMObjects
{
  /// <summary>
  /// Exports TestDriver interface; only access to this driver should occur by using the according verbs and arguments through the interface.
  /// </summary>
  [TypeGuid("{8D047526-33AF-438e-84D0-90BD9382B19F}")]
	public partial class TestDriver : TestManager.Execution.ITestRunner3, TestManager.Execution.ITestRunner2, TestManager.Execution.ITestRunner, TestManager.Execution.ITestExecutorBase
	{
    #region Implementation

    /// <summary>
    /// Name under which the driver registers; test steps refer to this driver by it.
    /// </summary>
    internal const string NAME = "ElreVia.Objects";
    #region Static helpers and setup for demanded tests

    /// <summary>
    /// The verb table is built once per process, so all test steps share one instance of each
    /// implementation.
    /// </summary>
    private static Dictionary<string, ITestCaseImplementation> s_dictTestcases = new Dictionary<string, ITestCaseImplementation>();

    static TestDriver()
    {
      TestDriver.FillAvailableTestCaseImplementations(TestDriver.s_dictTestcases);
    }

    /// <summary>
    /// This method returns all existing testcase-implementations.
    /// </summary>
    /// <param name="dict"></param>
    private static void FillAvailableTestCaseImplementations(Dictionary<string, ITestCaseImplementation> dict)
    {
      System.Diagnostics.Debug.Assert(dict != null);

      // Each key is a verb used in test steps and must match the verb asserted in that
      // implementation's Execute.
      dict["AddNewObject"] = new AddNewObjectTestcase();
      dict["CopySelectedObjects"] = new CopySelectedObjectsTestcase();
      dict["CutSelectedObjects"] = new CutSelectedObjectsTestcase();
      dict["DeleteSelectedObjects"] = new DeleteSelectedObjectsTestcase();
      dict["DeleteChildren"] = new RemoveChildrenTestcase();
      dict["PasteObjects"] = new PasteObjectsTestcase();
      dict["LoadObject"] = new LoadObjectTestcase();
      dict["SaveObject"] = new SaveTestObjectTestcase();
      dict["RenameObject"] = new RenameObjectTestcase();
      dict["SelectObjects"] = new SelectObjectsTestcase();
      dict["OpenEditor"] = new OpenEditorTestAction();
      dict["ReplaceObject"] = new ReplaceObjectTestcase();
      dict["CloseEditor"] = new CloseEditorTestAction();
      dict["ExistsObject"] = new ExistsObjectTestCase();
    }
    #endregion

    #region Implementation of IElreViaTestDriver

    /// <summary>
    /// Execute the test case accordung to given parameters. 
    /// </summary>
    /// <param name="action">Test case to execute.</param>
    /// <param name="inputArgs">List of all input arguments.</param>
    /// <param name="outputArgs">List of expected output arguments.</param>
    /// <exception cref="TestExecutionArgumentException">Thrown, if one of the arguments is not compatible.</exception>
    /// <exception cref="TestPreconditionsException">Thrown, if necessary conditions were not fulfilled (e.g. parent object is not existing).</exception>
    /// <exception cref="TestFailedException">Thrown, if corresponding command caused an error.</exception>
    public void Execute(TestManager.Storage.ITestAction action, TestManager.Execution.ITestCaseInputArguments inputArgs, TestManager.Execution.ITestCaseOutputArguments outputArgs)
    {
      // The activator is checked before the arguments, so an inactive driver is reported as a
      // precondition failure even for bad arguments.
      if (!TestManager.APTestDriverActivator.APActivator.Singleton.CheckForActiveActivator())
        throw new TestManager.Execution.TestPreconditionsException("TestDriver is not enabled.");
      
      if (action == null)
        throw new ArgumentNullException("testCase");
      if (inputArgs == null)
        throw new ArgumentNullException("inputArgs");
      if (outputArgs == null)
        throw new ArgumentNullException("outputArgs");

      // An unknown verb throws here with the action title, so the error names the failing test
      // step.
      ITestCaseImplementation tc = TestCaseByVerb(action.Command.Verb, action.Title);
      System.Diagnostics.Debug.Assert(tc != null);
      tc.Execute(action, inputArgs, outputArgs);
    }

    #endregion

    #region ITestRunner2 Members

    void TestManager.Execution.ITestRunner2.Execute(TestManager.Storage.ITestAction action, TestManager.Execution.ITestCaseInputArguments inputArgs, TestManager.Execution.ITestCaseOutputArguments outputArgs, TestManager.Execution.IExecutionContext context)
    {
      // The execution context is not used; this overload behaves like the plain Execute.
      this.Execute(action, inputArgs, outputArgs);
    }

    #endregion

    #region ITestRunner3 Members
    bool TestManager.Execution.ITestRunner3.MustExecuteOnTestManagerThread(TestManager.Storage.ITestAction action)
    {
      // CloseEditor has to run on the test manager thread because it waits by pumping window
      // messages.
      return action.Command.Verb== "CloseEditor";
    }    

    #endregion

    #endregion

    #region IElreViaTestDriver Members
    /// <summary>
    /// Get the name under  which the IElreViaTestDriver-componant is registerd at the TestManager.
    /// </summary>
    public string Name
    {
      get { return TestDriver.NAME; }
    }

    /// <summary>
    /// Human readale description of the driver.
    /// </summary>
    public string Description
    {
      get { return PELTELOR.ElreVia.TMObjects.Strings.TestDriver_Description; }
    }

    /// <summary>
    /// List of all supported verbs (verb ist teh method name within a test step).
    /// </summary>
    public string[] Verbs
    {
      get
      {
        // While the activator is not active, no verbs are offered.
        if (TestManager.APTestDriverActivator.APActivator.Singleton.CheckForActiveActivator())
        {
          List<string> lst = new List<string>();
          lst.AddRange(TestDriver.s_dictTestcases.Keys);
          // Sorted for a stable order in the list shown to users.
          lst.Sort();
          return lst.ToArray();
        }
        return new string[0];
      }
    }

    /// <summary>
    /// Gets a list of all configuration entries of given verb.
    /// </summary>
    /// <param name="stVerb">Verb to get entries for.</param>
    /// <returns>Array of all configuration entries.</returns>
    public TestManager.Execution.ITestConfigurationEntryDescription[] GetConfigEntries(string stVerb)
    {
      ITestCaseImplementation implementation = TestCaseByVerb(stVerb, null);
      System.Diagnostics.Debug.Assert(implementation != null);
      return implementation.GetConfigEntries();
    }
    #endregion

    #region Utility methods

    /// <summary>
    /// Gets the implementation of a given verb
    /// </summary>
    /// <param name="stVerb">Verb to get implementation for.</param>
    /// <param name="stTestCaseName">Used for the exception occuring, if verb does not correspond to an implementation.</param>
    /// <returns>The implementation of a given verb.</returns>
    internal static ITestCaseImplementation TestCaseByVerb(string stVerb, string stTestCaseName)
    {
      if (stVerb == null)
        throw new ArgumentNullException("stVerb");
      // Null is replaced by an empty name, since the name is only used in the error message.
      if (stTestCaseName == null)
        stTestCaseName = string.Empty;

      // throws an exception if caller wants to execute an unknown test case if action is null
      ITestCaseImplementation implementation;
      if (!TestDriver.s_dictTestcases.TryGetValue(stVerb, out implementation))
        throw new TestManager.Execution.UnknownTestExecutorVerbException(Strings.UnkownVerb, stTestCaseName, stVerb, TestDriver.NAME);

      return implementation;
    }
    #endregion


    #region Arguments helper

    private static TestManager.IArgumentsHelper argHelper = null;
    private static TestManager.IArgumentsHelper CreateArgumentHelper()
    {
      System.Guid iid = new Guid("{FA128F1C-8E99-49f7-AA5E-B6D4A81E21DF}");
      return Core.Components.ComponentManager.Singleton.CreateInstance<TestManager.IArgumentsHelper>(iid);
    }

    /// <summary>
    /// Provides easier access to the methods of the APArgumentHelper. (Debugging and readability improving).
    /// </summary>
    public static TestManager.IArgumentsHelper Helper
    {
      get
      {
        // Created on first use and cached; the check is not locked, so two threads may each create
        // an instance.
        if (argHelper == null)
          argHelper = CreateArgumentHelper();

        return argHelper;
      }
    }
    #endregion
	}
}
