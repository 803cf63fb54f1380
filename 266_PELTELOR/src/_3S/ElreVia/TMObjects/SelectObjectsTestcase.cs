using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TestManager.Execution;
using Storage = PELTELOR.ElreVia.TestManager.Storage;
using Execution = PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TMObjects
{
	/// <summary>
  /// Class to select a number of objects (which have to be values).
	/// </summary>
	internal class SelectObjectsTestcase : TestCaseBase, ITestCaseImplementation
	{
    #region Parameter attribute names

    /// <summary>
    /// The count parameter gives how many indexed path parameters follow, "ObjectPath_0" to
    /// "ObjectPath_{n-1}".
    /// </summary>
    internal const string NumArgsParam = "NumObjects";
    internal const string ObjectPathIndexedParamPattern = "ObjectPath_{0}";

    #endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="SelectObjectsTestcase"/> class.
		/// </summary>
		public SelectObjectsTestcase()
		{
		}

    #region ITestCaseImplementation Members

    /// <summary>
    /// Execute the test case accordung to given parameters. 
    /// </summary>
    /// <param name="action">Test case to execute.</param>
    /// <param name="inputArgs">List of all input arguments.</param>
    /// <param name="outputArgs">List of expected output arguments.</param>
    /// <exception cref="TestExecutionArgumentException">Thrown, if one of the arguments is not compatible.</exception>
    /// <exception cref="TestPreconditionsException">Thrown, if necessary conditions were not fulfilled (e.g. parent object is not existing).</exception>
    /// <exception cref="TestFailedException">Thrown, if corresponding command caused an error.</exception>
    public void Execute(Storage.ITestAction action, Execution.ITestCaseInputArguments inputArgs, Execution.ITestCaseOutputArguments outputArgs)
    {
      System.Diagnostics.Debug.Assert(action.Command.Verb == "SelectObjects");

      IProject primProj = APEnvironment.Engine.Projects.PrimaryProject;
      if (primProj == null)
        throw new TestPreconditionsException(Strings.PrimaryProjectNecessary);

      string[] astObjectPaths;
      ValidateParameters(action, out astObjectPaths);

      // A count of zero clears the selection instead of leaving it unchanged.
      if (astObjectPaths == null)
      {
        primProj.SelectedSVNodes = new ISVNode[0];
        return;
      }
      List<ISVNode> lstSVNsToSelect = new List<ISVNode>();

      // The first object decides which view counts; every later object must be on the same side of
      // the devices view.
      bool bFirstObject = false;
      bool bMustBeOnApplInView = false;
      foreach (string stPath in astObjectPaths)
      {
        // Placeholders are substituted for each path separately.
        String stObjectPath = TestDriver.Helper.SubstitutePlaceHolders(stPath, inputArgs, null);
        ISVNode svnToSelect = Utilities.FindSVNodeByPath(primProj.Handle, stObjectPath);
        System.Diagnostics.Debug.Assert(svnToSelect != null);
        if (svnToSelect == null)
          throw new TestPreconditionsException("Object not found: " + stObjectPath);

        // Only devices view against any other view is compared; two different non-devices views
        // count as the same.
        bool bIsOnApplView = (svnToSelect.StructuredView.StructuredViewGuid == Guids.DevicesStructuredView);
        if (!bFirstObject)
        {
          bFirstObject = true;
          bMustBeOnApplInView = bIsOnApplView;
        }
        else if (bIsOnApplView != bMustBeOnApplInView)
        {
          // Throws before any selection is set, so a mixed list leaves the previous selection as
          // it was.
          throw new TestFailedException(Strings.ObjectsInDifferentStructuredViews);
        }

        lstSVNsToSelect.Add(svnToSelect);
      }
      // All nodes are assigned at once, replacing the whole selection.
      primProj.SelectedSVNodes = lstSVNsToSelect.ToArray();
    }

    /// <summary>
    /// Create page to configure the test step of the calling implementation.
    /// </summary>
    /// <param name="action">Action to configure.</param>
    /// <returns>Test case configurator page for given action.</returns>
    /// <exception cref="System.ArgumentNullException">Thrown, if action is null.</exception>
    /// <exception cref="System.ArgumentException">Thrown, if action contains unexpeceted command for this implementation.</exception>
    protected override TestManager.Editor.ITestCaseConfiguratorPage CreateSingleConfigPage(Storage.ITestAction action)
    {
      return new SelectObjectsConfigurator(action);
    }

    #endregion

    #region Utility methods

    internal static string NthObjectPath(int iIndex)
    {
      // Invariant culture keeps the parameter names the same regardless of the current locale,
      // e.g. index 2 gives "ObjectPath_2".
      return string.Format(System.Globalization.CultureInfo.InvariantCulture, ObjectPathIndexedParamPattern, iIndex);
    }

    /// <summary>
    /// Validates the parameters given by action.
    /// </summary>
    /// <param name="action">Test action step for configuration page.</param>
    /// <param name="stsObjectsToSelect">Parameter value.</param>
    /// <exception cref="System.ArgumentNullException">Thrown, if action is null.</exception>
    /// <exception cref="System.ArgumentException">Thrown, if action contains unexpeceted command for this implementation.</exception>
    private void ValidateParameters(TestManager.Storage.ITestAction action, out string[] stsObjectsToSelect)
    {
      int iCountOfParams = GetIntParameterValue(action, NumArgsParam, true);
      System.Diagnostics.Debug.Assert(iCountOfParams >= 0);

      // Zero gives null instead of an empty array; Execute treats null as a request to clear the
      // selection.
      if (iCountOfParams == 0)
      {
        stsObjectsToSelect = null;
        return;
      }

      stsObjectsToSelect = new string[iCountOfParams];
      for (int i = 0; i < iCountOfParams; i++)
      {
        stsObjectsToSelect[i] = GetStringParameterValue(action, NthObjectPath(i), true);
      }
    }
    #endregion
  }
}
