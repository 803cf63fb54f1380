using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TestManager.Execution;
using Storage = PELTELOR.ElreVia.TestManager.Storage;
using Execution = PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TMObjects
{
  /// <summary>
  /// This test case allows to rename any object in any structured view.
  /// </summary>
  internal class RenameObjectTestcase : TestCaseBase, ITestCaseImplementation
  {
    #region Parameter attribute names
    
    // ObjectPathParam from TestCaseBase is reused
    internal const string NewObjectNameParam = "NewObjectName";
    /// <summary>
    /// When set, the object's own CanRename flag is checked first and the step fails without trying
    /// to rename.
    /// </summary>
    internal const string RespectCanRenameParam = "RespectCanRename";

    #endregion
    
    /// <summary>
    /// Initializes a new instance of the <see cref="RenameObjectTestcase"/> class.
    /// </summary>
    public RenameObjectTestcase()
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
      // Only reached through the verb "RenameObject".
      System.Diagnostics.Debug.Assert(action.Command.Verb == "RenameObject");

      IProject primProj = APEnvironment.Engine.Projects.PrimaryProject;
      if (primProj == null)
        throw new TestPreconditionsException(Strings.PrimaryProjectNecessary);

      string stObjectPath;
      string stNewName;
      ErrorReason err;
      bool bRespectCanRename;

      // First validate parameter
      ValidateParameters(action, inputArgs, out stObjectPath, out stNewName, out bRespectCanRename, out err);

      // Than check for preconditions
      ISVNode svnToRename;
      // The path has to resolve to exactly one node before renaming.
      Utilities.FindUniqueSVNodeAndAccordingStructuredView(primProj.Handle, stObjectPath, out svnToRename);
      System.Diagnostics.Debug.Assert(svnToRename != null);

      try
      {
        // The CanRename check sits inside the try block, so its failure also goes through the
        // expected-outcome handling below.
        if (bRespectCanRename)
        {
          IMetaObject mo = svnToRename.GetObjectToRead();
          System.Diagnostics.Debug.Assert(mo.Object != null);
          if (!mo.Object.CanRename)
          {
            throw new TestFailedException(string.Format(System.Globalization.CultureInfo.CurrentCulture,
              Strings.ObjectX0CannotBeRenamed,
              stObjectPath));
          }
        }

        // Now do the command and check its outcomes
        svnToRename.Rename(stNewName);

        // check if source does not exist
        ISVNode svnShouldBeNull = Utilities.FindSVNodeByPathNoThrow(primProj.Handle, stObjectPath);
        // After a successful rename the old path must no longer resolve; if it still does, the
        // rename did not take effect.
        if (svnShouldBeNull != null)
          throw new TestFailedException(string.Format(PELTELOR.ElreVia.TMObjects.Strings.SourceObjectStillExisting, stObjectPath));

        // check if target does exist
        string[] astPathNodes = stObjectPath.Split('.');
        // The expected new path keeps the parent segments and replaces only the last one, e.g.
        // "App.Plc.Old" renamed to "New" gives "App.Plc.New".
        astPathNodes[astPathNodes.Length - 1] = stNewName;
        string stPath = string.Join(".", astPathNodes);
        ISVNode svnShouldExist = Utilities.FindSVNodeByPathNoThrow(primProj.Handle, stPath);
        if (svnShouldExist == null)
          throw new TestFailedException(string.Format(PELTELOR.ElreVia.TMObjects.Strings.DestinationObjecNotExisting, stPath));
      }
      catch (Exception ex)
      {
        // The configured error reason decides whether an exception means the step passed or
        // failed.
        switch (err)
        {
          case ErrorReason.MustSucceed:
            // no exception should occur
            if (ex is TestFailedException) throw;
            // Unexpected exceptions are wrapped with the object path and the original message.
            throw new TestFailedException(string.Format(PELTELOR.ElreVia.TMObjects.Strings.RenamingObjectFailedError_Pattern, stObjectPath, ex.Message), ex);
          case ErrorReason.InvalidName:
            // specific error
            if (ex is ObjectNameInvalidException) return;
            // A check failure is a different error from the one expected, so it passes through as
            // it is.
            if (ex is TestFailedException) throw;
            throw new TestFailedException(string.Format(PELTELOR.ElreVia.TMObjects.Strings.WrongErrorResultError_Pattern, ex.Message), ex);
          case ErrorReason.MustFail:
            // anything is ok
            return;
          default:
            break;
        }
      }
      // Exception should have occured but didn't
      if (err != ErrorReason.MustSucceed)
        throw new TestFailedException(Strings.TestSucceededEvenIfItShouldFailError);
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
      return new RenameObjectConfigurator(action);
    }

    #endregion

    #region Utility methods

    /// <summary>
    /// The order must match the ErrorReason values, since MapErrorString maps the configured string
    /// through this array.
    /// </summary>
    internal static readonly string[] Error_Reasons = new string[]
    { "MustSucceed", "InvalidName", "MustFail"};

    /// <summary>
    /// Validates the parameters given by action.
    /// </summary>
    /// <param name="action">Test action step for configuration page.</param>
    /// <param name="inputArgs">List of input variables.</param>
    /// <param name="stObjectPath">Parameter value.</param>
    /// <param name="stNewObjectName">Parameter value.</param>
    /// <param name="bRespectCanRename">Parameter value.</param>
    /// <param name="error">Parameter value.</param>
    /// <exception cref="System.ArgumentNullException">Thrown, if action is null.</exception>
    /// <exception cref="System.ArgumentException">Thrown, if action contains unexpeceted command for this implementation.</exception>
    private void ValidateParameters(TestManager.Storage.ITestAction action, Execution.ITestCaseInputArguments inputArgs, out string stObjectPath, out string stNewObjectName,
      out bool bRespectCanRename, out ErrorReason error)
    {
      string stPath = GetStringParameterValue(action, ObjectPathParam, true);
      stObjectPath = TestDriver.Helper.SubstitutePlaceHolders(stPath, inputArgs, ObjectPathParam);
      string stNewName = GetStringParameterValue(action, NewObjectNameParam, true);
      stNewObjectName = TestDriver.Helper.SubstitutePlaceHolders(stNewName, inputArgs, NewObjectNameParam);

      // When no error reason is configured, the rename is expected to succeed.
      error = ErrorReason.MustSucceed;
      string stError = GetOptionalStringParameterValue(action, ErrorReasonParam);
      if (stError != null)
      {
        error = MapErrorString(action, ErrorReasonParam, stError, Error_Reasons);
      }

      bRespectCanRename = GetOptionalBoolParameterValue(action, RespectCanRenameParam);
    }



    #endregion
  }
}
