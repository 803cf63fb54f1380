/*
 * Implements the InstallLibrary verb: it reads a library path and an optional repository name from
 * the action's configuration, then asks the managed library manager to install the library into
 * that repository. Execute reports a missing manager as a precondition error, and any error during
 * the install as a test failure that keeps the original message. ValidateConfiguration checks the
 * same two parameters without running anything, and ConfigurationEntryDescriptions lists them for
 * the runner.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Factories;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverLibraries
{
  internal static class TestActionInstallLibrary
  {
    public const string VERB = "InstallLibrary";

    #region Execute

    public static void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
    {
      // Passing inputArgs lets the helper use the test case's input arguments when it builds the
      // value. The path is required, whereas the repository name below is optional.
      string stLibraryPath = Helpers.Configuration.GetStringParameterValue(action, CFG_LIBRARY_PATH, true, inputArgs);
      string stRepositoryName = Helpers.Configuration.GetOptionalStringParameterValue(action, "Repository", inputArgs);
      IManagedLibraryManager libMgr = ComponentManager.Singleton.TryCreateInstance<IManagedLibraryManager>(Guids.ManagedLibraryManager);
      if (libMgr == null)
      { throw new TestPreconditionsException(Strings.Error_NoManagedLibraryManager); }
      // The repository name, which may be empty or missing, is passed on as read.
      // TestActionBase.FindRepository decides which repository that selects.
      IManagedLibraryRepository libRepository = TestActionBase.FindRepository(libMgr, stRepositoryName);
      // Any install exception is rethrown as TestFailedException, so it counts as a failed test.
      // The message is the localized prefix followed directly by ex.Message, and the original
      // exception is kept as the inner one.
      try
      { libMgr.InstallLibrary(libRepository, stLibraryPath, true); }
      catch (Exception ex)
      { throw new TestFailedException(Strings.Error_InstallLibrary + ex.Message, ex); }
    }

    #endregion


    #region ValidateConfiguration

    internal static System.Collections.Generic.ICollection<IMessage> ValidateConfiguration(ITestAction action)
    {
      ITestConfigurationHelper2 hlpConfig = Helpers.Configuration as ITestConfigurationHelper2;
      List<IMessage> msgs = new List<IMessage>();

      IConfigurationMessage msg;
      if (!hlpConfig.ValidateStringParameterValue(action, CFG_LIBRARY_PATH, /*can contain placeholders*/true, out msg))
      { msgs.Add(msg); }

      // This check runs even when the path check failed, so both messages can be reported
      // together. The same out variable is reused because each message is added before the next
      // call.
      if (!hlpConfig.ValidateStringParameterValue(action, "Repository", true, out msg))
      { msgs.Add(msg); }
      return msgs;
    }

    #endregion


    #region Constants

    public const string CFG_LIBRARY_PATH = "PathToLibrary";

    /// <summary>
    /// Built once when the class initializes, through Factories.ConfigEntry. These names must match
    /// those read in Execute and checked in ValidateConfiguration.
    /// </summary>
    public static readonly ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions = new ITestConfigurationEntryDescription[]
    {
      Factories.ConfigEntry.CreateDescription(CFG_LIBRARY_PATH, Strings.Description_CFG_LIBRARY_PATH),
      Factories.ConfigEntry.CreateDescription("Repository", Strings.Description_CFG_REPOSITORY_NAME),
    };

    #endregion
  }
}
