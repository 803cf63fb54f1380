using System;
using System.IO;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TestManager.Execution;
using Storage = PELTELOR.ElreVia.TestManager.Storage;
using Execution = PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TMObjects
{
  /// <summary>
  /// TestCase to load/import an object into a given project.
  /// </summary>
  internal class ReplaceObjectTestcase : TestCaseBase, ITestCaseImplementation
  {
    #region Parameter attribute names

    /// <summary>
    /// Names of the action parameters read by this step; renaming one breaks test steps already
    /// stored under the old name.
    /// </summary>
    internal const string SourceFileNameParam = "SourceFileName";
    internal const string ObjectDataParam = "ObjectData";
    internal const string UseDataFromConfigurationParam = "DataFromConfiguration";

    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="ReplaceObjectTestcase"/> class.
    /// </summary>
    public ReplaceObjectTestcase()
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
      // The driver dispatches by verb, so this step only runs for the verb registered as
      // "ReplaceObject".
      System.Diagnostics.Debug.Assert(action.Command.Verb == "ReplaceObject");

      // Every lookup and the import run against the primary project; without one the step cannot
      // start, so it fails as a precondition rather than as a test failure.
      IProject primProj = APEnvironment.Engine.Projects.PrimaryProject;
      if (primProj == null)
        throw new TestPreconditionsException(Strings.PrimaryProjectNecessary);

      ObjectImporterBase importer;
      // Parameter errors surface here, before the try block, so they are reported as argument or
      // precondition errors and not wrapped as test failures.
      ValidateParameters(action, primProj.Handle, inputArgs, out importer);

      try
      {
        importer.Import(primProj.Handle);
      }
      catch (PELTELOR.ElreVia.UserManagement.PermissionNotGrantedException priEx)
      {
        // A missing permission is reported as a test failure carrying the original message and
        // exception.
        throw new TestFailedException(string.Format(PELTELOR.ElreVia.TMObjects.Strings.TestFailedByException_Pattern, priEx.Message), priEx);
      }
      catch (TestFailedException)
      {
        // Test failures raised during the import pass through unchanged so their message is not
        // wrapped a second time.
        throw;
      }
      catch (Exception ex)
      {
        // Any other exception becomes a test failure, so the test manager only ever sees the
        // documented exception types from the import.
        throw new TestFailedException(string.Format(PELTELOR.ElreVia.TMObjects.Strings.TestFailedByException_Pattern, ex.Message), ex);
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
      return new ReplaceObjectConfigurator(action);
    }

    #endregion

    #region Utility methods

    /// <summary>
    /// Validates the parameters given by action.
    /// </summary>
    /// <param name="action">Test action step for configuration page.</param>
    /// <param name="iProjectHandle">Handle of Project containing the object.</param>
    /// <param name="inputArgs">List of input variables.</param>
    /// <param name="outImporter">Importer for the object to replace.</param>
    /// <exception cref="System.ArgumentNullException">Thrown, if action is null.</exception>
    /// <exception cref="System.ArgumentException">Thrown, if action contains unexpeceted command for this implementation.</exception>
    private void ValidateParameters(TestManager.Storage.ITestAction action, int iProjectHandle, Execution.ITestCaseInputArguments inputArgs, out ObjectImporterBase outImporter)
    {
      // The object path is required and may hold placeholders, which are replaced from the input
      // arguments before the lookup.
      string stPath = GetStringParameterValue(action, ObjectPathParam, true);
      string stFullFilePath = TestDriver.Helper.SubstitutePlaceHolders(stPath, inputArgs, ObjectPathParam);

      ISVNode svnObjectInControl = null;
      // The node to replace is resolved once here and handed to the importer; the import replaces
      // this node's content.
      svnObjectInControl = Utilities.FindSVNodeByPath(iProjectHandle, stFullFilePath);
      
      // The configuration data option is checked first and wins if both it and the
      // file-from-variable option are set.
      if (GetOptionalBoolParameterValue(action, UseDataFromConfigurationParam))
      {
        string stData = GetStringParameterValue(action, ObjectDataParam, true);

        outImporter = new LoadFromConfigurationFileImporter(svnObjectInControl, stData);
      }
      else if (GetOptionalBoolParameterValue(action, UseFileFromVariable))
      {
         // The variable must be present even though this branch then always throws, so a missing
         // variable is reported as the more specific error.
         if (!inputArgs.Contains(ExportFileNameVar))
           throw new MissingTestExecutionInputArgumentException(Strings.RequiredVariableMissingError, ExportFileNameVar);

         throw new NotImplementedException("Will be implemented, when variables work correctly");
      }
      else
      {
        string stFileName = GetStringParameterValue(action, SourceFileNameParam, true);
        // Placeholders are only substituted in a non-empty file name; an empty name goes to the
        // importer as it is.
        if (!string.IsNullOrEmpty(stFileName))
          stFileName = TestDriver.Helper.SubstitutePlaceHolders(stFileName, inputArgs, SourceFileNameParam);

        // Default source: the object data is read from a file on disk.
        outImporter = new LoadFromFileImporter(svnObjectInControl, stFileName);
      }
    }

    #endregion

    /// <summary>
    /// Helper class to create import the object.
    /// </summary>
    private abstract class ObjectImporterBase
    {
      /// <summary>
      /// Subclasses only decide where the bytes come from; the import itself is the same for every
      /// source.
      /// </summary>
      private ISVNode _svnObject;

      protected ObjectImporterBase(ISVNode svnObject)
      {
        _svnObject = svnObject;
      }

      public void Import(int iProjectHandle)
      {
        // The stream is disposed after the import, which closes the file handle or releases the
        // memory buffer.
        using (Stream stData = GetStream())
        {
          // This must not occur
          System.Diagnostics.Debug.Assert(stData != null);

          ObjectExportImport.ImportObjectOnly(_svnObject, stData);
        }
      }

      protected abstract Stream GetStream();
    }

    #region Streamproviders

    /// <summary>
    /// Configuration text is turned into bytes as UTF-8, so the data stored in the configuration
    /// has to be in that encoding.
    /// </summary>
    internal static readonly Encoding DataInConfigurationEncoding = Encoding.UTF8;

    /// <summary>
    /// Streamprovider using object data as file given in the configuration.
    /// </summary>
    private class LoadFromConfigurationFileImporter : ObjectImporterBase
    {
      private string _stData;

      public LoadFromConfigurationFileImporter(ISVNode optParent, string stData)
        : base(optParent)
      {
        // Null is rejected at construction so a missing value fails before any import starts.
        if (stData == null)
          throw new ArgumentNullException("stData");

        _stData = stData;
      }

      protected override Stream GetStream()
      {
        // The buffer is not writable, so the importer can only read from it.
        return new System.IO.MemoryStream(DataInConfigurationEncoding.GetBytes(_stData), false);
      }
    }

    /// <summary>
    /// Streamprovider using object data as file.
    /// </summary>
    private class LoadFromFileImporter : ObjectImporterBase
    {
      private string _stFileName;

      public LoadFromFileImporter(ISVNode optParent, string stFileName)
        : base(optParent)
      {
        // Null is rejected at construction; whether the file exists is only checked when the
        // stream is opened.
        if (stFileName == null)
          throw new ArgumentNullException("stFileName");

        _stFileName = stFileName;
      }

      protected override Stream GetStream()
      {
        // The file is opened read-only and must already exist; a missing file throws, and Execute
        // reports that as a test failure.
        return new System.IO.FileStream(_stFileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
      }
    }
    #endregion

  }


}
