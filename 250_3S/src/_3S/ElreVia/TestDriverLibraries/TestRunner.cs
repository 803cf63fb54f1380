/*
 * Implements the libraries test driver by dispatching each call to one of four static action
 * classes, chosen by the verb of the test action. Execute, ValidateConfiguration, GetConfigEntries
 * and CreateConfigPages each switch over the same four verbs: add, remove, install and uninstall.
 * A verb outside that set throws in every dispatching method, but the kind of exception differs:
 * execution and validation throw UnknownTestExecutorVerbException, while descriptions and pages
 * throw NotImplementedException.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using static PELTELOR.ElreVia.Core.SystemInstances;
using PELTELOR.ElreVia.TestDriverLibraries.ConfigPages;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Validation;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.Core.Components;


namespace PELTELOR.ElreVia.TestDriverLibraries
{
  /// <summary>
  /// The DriverLibraries test driver
  /// </summary>
  /// <remarks>
  /// The driver provides support for executing tests containing commands to add, remove,
  /// install or uninstall libraries.
  /// </remarks>
  /// <conformsto>ITestRunner2</conformsto>
  /// <conformsto>ITestCaseConfigurator</conformsto>
  [TypeGuid("{9A5633E8-AAC3-478B-BEB7-9735D15D3E41}")]
  public class TestRunner : ITestRunner2, ITestCaseConfigurator, ITestActionConfigurationValidator
  {
    /// <summary>
    /// Name returns this constant, and the unknown-verb exceptions below also use it to identify
    /// the driver.
    /// </summary>
    public const string DRIVER_NAME = "TestManager.Libraries";


    #region ITestRunner2 Members


    #region Execute

    /// <summary>
    /// Each case passes all four arguments through unchanged. When the call comes through the
    /// overload without a context, context is null.
    /// </summary>
    public void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
    {
      switch (action.Command.Verb)
      {
        case TestActionAddLibrary.VERB:
          TestActionAddLibrary.Execute(action, inputArgs, outputArgs, context);
          break;
        case TestActionRemoveLibrary.VERB:
          TestActionRemoveLibrary.Execute(action, inputArgs, outputArgs, context);
          break;
        case TestActionInstallLibrary.VERB:
          TestActionInstallLibrary.Execute(action, inputArgs, outputArgs, context);
          break;
        case TestActionUninstallLibrary.VERB:
          TestActionUninstallLibrary.Execute(action, inputArgs, outputArgs, context);
          break;
        default:
          // The exception carries the action title, the verb and this driver's name, so the action
          // that failed can be located.
          throw new UnknownTestExecutorVerbException("Unknown command", action.Title, action.Command.Verb, Name);
      }
    }

    public void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs)
    {
      // Forwards a null context to the four-argument overload.
      Execute(action, inputArgs, outputArgs, null);
    }

    #endregion


    #region Name / Verbs / Description

    public string Name
    { get { return DRIVER_NAME; } }

    public string Description
    { get { return Strings.Description_TestDriver; } }

    /// <summary>
    /// Holds the same four verbs as the cases of every switch in this class. A new verb has to be
    /// added both here and to each switch.
    /// </summary>
    private readonly string[] LIST_OF_VERBS = new string[]
    {
      TestActionAddLibrary.VERB,
      TestActionRemoveLibrary.VERB,
      TestActionInstallLibrary.VERB,
      TestActionUninstallLibrary.VERB
    };

    /// <summary>
    /// Returns the array itself rather than a copy, so every caller shares the one instance.
    /// </summary>
    public string[] Verbs
    { get { return LIST_OF_VERBS; } }

    #endregion


    /// <summary>
    /// Returns the action class's static array, so repeated calls share it. For InstallLibrary, for
    /// example, it holds the PathToLibrary and Repository descriptions.
    /// </summary>
    public ITestConfigurationEntryDescription[] GetConfigEntries(string stVerb)
    {
      switch (stVerb)
      {
        case TestActionAddLibrary.VERB:
          return TestActionAddLibrary.ConfigurationEntryDescriptions;
        case TestActionRemoveLibrary.VERB:
          return TestActionRemoveLibrary.ConfigurationEntryDescriptions;
        case TestActionInstallLibrary.VERB:
          return TestActionInstallLibrary.ConfigurationEntryDescriptions;
        case TestActionUninstallLibrary.VERB:
          return TestActionUninstallLibrary.ConfigurationEntryDescriptions;
        default:
          throw new NotImplementedException("No descriptions");
      }
    }

    #endregion ITestRunner2 Members


    #region ITestCaseConfigurator Members

    /// <summary>
    /// Create the configuration pages for a test action
    /// </summary>
    public ITestCaseConfiguratorPage[] CreateConfigPages(ITestAction action)
    {
      // Each known verb gets exactly one page, newly built around the given action on every call.
      switch (action.Command.Verb)
      {
        case TestActionAddLibrary.VERB:
          return new ITestCaseConfiguratorPage[] { new AddLibraryPage(action) };
        case TestActionRemoveLibrary.VERB:
          return new ITestCaseConfiguratorPage[] { new RemoveLibraryPage(action) };
        case TestActionInstallLibrary.VERB:
          return new ITestCaseConfiguratorPage[] { new InstallLibraryPage(action) };
        case TestActionUninstallLibrary.VERB:
          return new ITestCaseConfiguratorPage[] { new UninstallLibraryPage(action) };
        default:
          throw new NotImplementedException("No configuration pages implemented yet!");
      }
    }
    #endregion // ITestCaseConfigurator Members

    #region ITestActionConfigurationValidator Member

    /// <summary>
    /// Validates the configuration of a test action.
    /// </summary>
    /// <param name="action"> the test action containing the configuration. </param>
    /// <returns> a collection of <see cref="IMessage" />. It is empty, when the validation succeeded. It also might contain
    /// <see cref="IConfigurationWarning" /> or <see cref="IConfigurationInfo" />. </returns>
    public System.Collections.Generic.ICollection<IMessage> ValidateConfiguration(ITestAction action)
    {
      // The action class's list is returned as is. For InstallLibrary, an empty list means that
      // both parameters passed validation.
      switch (action.Command.Verb)
      {
        case TestActionAddLibrary.VERB:
          return TestActionAddLibrary.ValidateConfiguration(action);
        case TestActionRemoveLibrary.VERB:
          return TestActionRemoveLibrary.ValidateConfiguration(action);
        case TestActionInstallLibrary.VERB:
          return TestActionInstallLibrary.ValidateConfiguration(action);
        case TestActionUninstallLibrary.VERB:
          return TestActionUninstallLibrary.ValidateConfiguration(action);
        default:
          throw new UnknownTestExecutorVerbException("Unknown command", action.Title, action.Command.Verb, Name);
      }
    }
    #endregion // ITestActionConfigurationValidator Member
  }
}
