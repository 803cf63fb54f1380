using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.PInvoke;
using PELTELOR.ElreVia.TestManager.Execution;
using Storage = PELTELOR.ElreVia.TestManager.Storage;
using Execution = PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TMObjects
{
  /// <summary>
  /// TestCase to Open an editor.
  /// </summary>
  internal class OpenEditorTestAction : TestCaseBase, ITestCaseImplementation
  {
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
      System.Diagnostics.Debug.Assert(action.Command.Verb == "OpenEditor");

      IProject primProj = APEnvironment.Engine.Projects.PrimaryProject;
      if (primProj == null)
        throw new TestPreconditionsException(Strings.PrimaryProjectNecessary);

      string stEditorToOpen;
      ValidateParameters(action, out stEditorToOpen);
      stEditorToOpen = TestDriver.Helper.SubstitutePlaceHolders(stEditorToOpen, inputArgs, null);
      // The path must resolve to a single object; an empty GUID and empty string are passed
      // through as the remaining editor arguments.
      IMetaObjectStub mo = Utilities.FindUniqueObjectByPath(APEnvironment.Engine.Projects.PrimaryProject.Handle, stEditorToOpen);
      APEnvironment.Engine.Frame.OpenEditorView(mo, System.Guid.Empty, string.Empty);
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
      return new OpenEditorConfigurator(action);
    }

    #endregion

    #region Utility methods

    /// <summary>
    /// Validates the parameters given by action.
    /// </summary>
    /// <param name="action">Test action step for configuration page.</param>
    /// <param name="stEditorToOpen">Parameter value.</param>
    /// <exception cref="System.ArgumentNullException">Thrown, if action is null.</exception>
    /// <exception cref="System.ArgumentException">Thrown, if action contains unexpeceted command for this implementation.</exception>
    private void ValidateParameters(TestManager.Storage.ITestAction action, out string stEditorToOpen)
    {
      stEditorToOpen = GetStringParameterValue(action, ObjectPathParam, true);
    }

    #endregion
  }

  /// <summary>
  /// TestCase to close an editor.
  /// </summary>
  internal class CloseEditorTestAction : TestCaseBase, ITestCaseImplementation
  {
    // Helper for intenal running functions in the primar thread 

    private void RunInPrimaryThread(Delegate d)
    {

      // Engine state is only accessed through this call; the call waits until the delegate has
      // run, so variables it sets can be read right after.
      APEnvironment.Engine.InvokeInPrimaryThread(d, null, false);
    }

    #region ITestCaseImplementation Members

    private delegate void Del();
    /// <summary>
    /// Timeout in milliseconds used when none is configured.
    /// </summary>
    private const int DefaultTimeout = 1000;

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
      System.Diagnostics.Debug.Assert(action.Command.Verb == "CloseEditor");

      IProject primProject = null;
      // Even reading the primary project goes through the primary thread, because this step runs
      // on the test manager thread.
      RunInPrimaryThread(new Del(() =>
      {
        primProject = APEnvironment.Engine.Projects.PrimaryProject;
      }
        ));
      if (primProject == null)
        throw new TestPreconditionsException(Strings.PrimaryProjectNecessary);

      string stEditorToClose;
      int nTimeout;
      bool bCloseAllEditors;
      ValidateParameters(action, inputArgs, out stEditorToClose, out bCloseAllEditors, out nTimeout);

      // collect all editors to be closed
      // Following code is now wait for thread-save
      IEditorView[] ieViews = null;
      if (!bCloseAllEditors)
      {
        IMetaObjectStub moObjectToCloseEditor = null;
        RunInPrimaryThread(new Del(() =>
        {
          moObjectToCloseEditor = Utilities.FindUniqueObjectByPath(
            APEnvironment.Engine.Projects.PrimaryProject.Handle,
            stEditorToClose);
        }));

        // Each lookup is its own primary-thread call; the captured locals carry results between
        // them.
        RunInPrimaryThread(new Del(() =>
        {
          ieViews = APEnvironment.Engine.Frame.GetEditorViews(moObjectToCloseEditor);
        }));

        // Closing a single object's editor requires at least one open editor for it; with none,
        // this is a precondition failure.
        if (ieViews.Length == 0)
          throw new TestPreconditionsException(string.Format(
            System.Globalization.CultureInfo.CurrentCulture,
            Strings.EditorNotOpenError,
            stEditorToClose));
      }
      else
      {
        RunInPrimaryThread(new Del(() =>
        {
          ieViews = APEnvironment.Engine.Frame.GetEditorViews();
        }));
      }

      bool bCurrentEditorClosed = false;
      List<string> lstNotClosedEditors = new List<string>();
      // Editors are closed one at a time; those not confirmed closed within the timeout are
      // collected so that all of them are reported together.
      foreach (IEditorView view in ieViews)
      {
        RunInPrimaryThread(new Del(() =>
        {
          bCurrentEditorClosed = WaitForEditorClosed(view, nTimeout);
        }));
        if (!bCurrentEditorClosed)
          lstNotClosedEditors.Add(view.Caption);
      }

      // Feedback errors
      if (lstNotClosedEditors.Count > 0)
      {
        // The captions are joined with HTML line breaks for the failure report.
        throw new TestFailedException(Strings.EditorsNotClosedError, string.Join("<br />", lstNotClosedEditors.ToArray()));
      }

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
      return new CloseEditorConfigurator(action);
    }

    #endregion

    #region Utility methods

    /// <summary>
    /// Validates the parameters given by action.
    /// </summary>
    /// <param name="action">Test action step for configuration page.</param>
    /// <param name="inputArgs">List of input variables.</param>
    /// <param name="stEditorToClose">Parameter value.</param>
    /// <param name="bCloseAllEditors">Parameter value.</param>
    /// <param name="nTimeout">Parameter value.</param>
    /// <exception cref="System.ArgumentNullException">Thrown, if action is null.</exception>
    /// <exception cref="System.ArgumentException">Thrown, if action contains unexpeceted command for this implementation.</exception>
    private void ValidateParameters(TestManager.Storage.ITestAction action, TestManager.Execution.ITestCaseInputArguments inputArgs, out string stEditorToClose, out bool bCloseAllEditors, out int nTimeout)
    {
      // With close-all set, the object path is still read and substituted but not used.
      bCloseAllEditors = GetOptionalBoolParameterValue(action, CloseAllEditorsParam);
      string stParam = GetOptionalStringParameterValue(action, ObjectPathParam);
      stEditorToClose = TestDriver.Helper.SubstitutePlaceHolders(stParam, inputArgs, ObjectPathParam);
      string sTimeout = GetOptionalStringParameterValue(action, TimeoutParam);
      // A missing or empty timeout falls back to 1000 ms; a negative or non-numeric value is
      // rejected.
      if (string.IsNullOrEmpty(sTimeout))
      {
        nTimeout = DefaultTimeout;
        return;
      }
      else if (!int.TryParse(sTimeout, out nTimeout)
        || nTimeout < 0)
      {
        throw new TestPreconditionsException(Strings.TimeoutHasToBeAnUnsignedIntegerError);
      }
    }

    /// <summary>
    /// Waits until the view was closed.
    /// </summary>
    /// <param name="view">View to wait for.</param>
    /// <param name="nTimeout">No longer than however many milliseconds.</param>
    /// <returns>True if file was closed; false otherwise.</returns>
    private bool WaitForEditorClosed(IEditorView view, int nTimeout)
    {
      // Despite its name, this is the deadline, e.g. a 1000 ms timeout gives now plus one second.
      DateTime startTime = DateTime.Now + TimeSpan.FromMilliseconds(nTimeout);
      bool isViewClosed = false;
      bool noSpuriousWakeUp = true;

      using (Timer timer = new Timer())
      {
        // The timer's Tick does nothing; its message wakes WaitMessage so the deadline is checked
        // again even if nothing else arrives.
        timer.Interval = Math.Max(1, nTimeout);
        timer.Tick += delegate(object s, EventArgs e)
        {
        };

        // Only the close event for this view is counted; closing any other view is ignored.
        ViewEventHandler viewHandler = delegate(object s, ViewEventArgs e)
        {
          if (view == e.View)
            isViewClosed = true;
        };

        // The handler is attached before CloseView so that a close event raised during the call is
        // not missed.
        ((IFrame2)APEnvironment.Engine.Frame).ViewClosed += viewHandler;
        try
        {
          timer.Start();
          APEnvironment.Engine.Frame.CloseView(view);
          // Pumps messages until the close event arrives or the deadline passes.
          while (!isViewClosed && DateTime.Now <= startTime)
          {
            noSpuriousWakeUp = false;
            User32.WaitMessage();
            System.Windows.Forms.Application.DoEvents();
          }
        }
        finally
        {
          // Always detached, so the handler does not outlive this wait.
          ((IFrame2)APEnvironment.Engine.Frame).ViewClosed -= viewHandler;
        }
      }
      // If the loop never ran, the view is counted as closed when it is no longer among the open editor views.
      return isViewClosed || (noSpuriousWakeUp && Array.IndexOf(APEnvironment.Engine.Frame.GetEditorViews(), view) < 0);
    }

    #endregion
  }



}
