using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TestManager.Execution;
using Storage = PELTELOR.ElreVia.TestManager.Storage;
using Execution = PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TMObjects
{
  /// <summary>
  /// This test case checks whether an object exists and optionally matches a given type.
  /// </summary>
  internal class ExistsObjectTestCase : TestCaseBase, ITestCaseImplementation
  {
    /// <summary>
    /// An optional filter: a GUID is compared with the type's TypeGuid, any other text with type or
    /// interface names.
    /// </summary>
    internal const string ObjectTypeFilter = "ObjectTypeFilter";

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
      System.Diagnostics.Debug.Assert(action.Command.Verb == "ExistsObject");

      IProject primProj = APEnvironment.Engine.Projects.PrimaryProject;
      if (primProj == null)
        throw new TestPreconditionsException(Strings.PrimaryProjectNecessary);

      string stObjectPath;
      string stTypeFilter;
      ValidateParameters(action, out stObjectPath, out stTypeFilter);
      // Placeholders are substituted after reading, in both the path and the filter.
      stObjectPath = TestDriver.Helper.SubstitutePlaceHolders(stObjectPath, inputArgs, ObjectPathParam);
      stTypeFilter = TestDriver.Helper.SubstitutePlaceHolders(stTypeFilter, inputArgs, ObjectTypeFilter);

      ISVNode svn = Utilities.FindSVNodeByPath(APEnvironment.Engine.Projects.PrimaryProject.Handle, stObjectPath);
      if (svn == null)
        throw new TestFailedException("Object {0} not found", stObjectPath);

      IMetaObjectStub mos = svn.GetMetaObjectStub();
      // Without a filter, the step only checks that the object exists.
      if (!string.IsNullOrEmpty(stTypeFilter))
      {
        System.Type type = mos.ObjectType;
        System.Guid guid;

        // compare typeGuid
        if (Utilities.TryParse(stTypeFilter, out guid))
        {
          System.Guid actualTypeGuid = Core.Components.TypeGuidAttribute.FromType(type).Guid;

          if (!actualTypeGuid.Equals(guid))
            throw new TestFailedException("Expected TypeGuid {0} does not match actual TypeGuid {1}",
              guid, actualTypeGuid);
        }
        // compare typename
        else
        {
          // Either the short name or the full name matches, compared case-sensitively.
          bool bIsMatch = type.Name.Equals(stTypeFilter) || type.FullName.Equals(stTypeFilter);

          // Interfaces implemented by the type also count, so a filter can name an interface.
          if (!bIsMatch)
            foreach (System.Type impl in type.GetInterfaces())
              if (impl.Name.Equals(stTypeFilter) || impl.FullName.Equals(stTypeFilter))
              {
                bIsMatch = true;
                break;
              }

          if (!bIsMatch)
            throw new TestFailedException("Object of type {0} does not match expected type {1}.", type.FullName, stTypeFilter);
        }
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
      return new ExistsObjectConfigurator(action);
    }

    /// <summary>
    /// Validates the parameters given by action.
    /// </summary>
    /// <param name="action">Test action step for configuration page.</param>
    /// <param name="stEditorToOpen">Parameter value.</param>
    /// <param name="stObjectTypeFilter">Parameter value.</param>
    /// <exception cref="System.ArgumentNullException">Thrown, if action is null.</exception>
    /// <exception cref="System.ArgumentException">Thrown, if action contains unexpeceted command for this implementation.</exception>
    private void ValidateParameters(TestManager.Storage.ITestAction action, out string stEditorToOpen, out string stObjectTypeFilter)
    {
      stEditorToOpen = GetStringParameterValue(action, ObjectPathParam, true);
      // The type filter is optional; the path is required.
      stObjectTypeFilter = GetStringParameterValue(action, ObjectTypeFilter, false);
    }

    #endregion
  }
}
