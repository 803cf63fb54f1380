/*
 * Implements the UninstallLibrary verb: a library named by company, name and version is looked up
 * in a chosen repository and uninstalled from it. Execute reads all parameters first and rejects a
 * library name that starts with '#'. It then resolves the manager, the repository and the library
 * in that order, and a missing manager or library ends the test as a precondition failure. An
 * error from the uninstall itself becomes a test failure. ValidateConfiguration combines the
 * shared library checks from TestActionBase with a check of the repository name.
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
  internal static class TestActionUninstallLibrary
  {
    public const string VERB = "UninstallLibrary";

    #region Execute

    public static void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
    {
      string stLibraryName = Helpers.Configuration.GetStringParameterValue(action, "LibraryName", true, inputArgs);
      // Whitespace is trimmed before the test, so " #Lib" is rejected just like "#Lib". The
      // library name must be given literally here.
      if (stLibraryName.Trim().StartsWith("#"))
      { throw new TestActionConfigurationEntryException("No placeholder allowed!", "LibraryName"); }
      string stVersion = Helpers.Configuration.GetStringParameterValue(action, "Version", true, inputArgs);
      string stCompany = Helpers.Configuration.GetStringParameterValue(action, "Company", true, inputArgs);
      string stRepositoryName = Helpers.Configuration.GetOptionalStringParameterValue(action, "Repository", inputArgs);
      IManagedLibraryManager libMgr = ComponentManager.Singleton.TryCreateInstance<IManagedLibraryManager>(Guids.ManagedLibraryManager);
      if (libMgr == null)
      { throw new TestPreconditionsException(Strings.Error_NoManagedLibraryManager); }
      // The repository is resolved before the library lookup because the lookup searches inside
      // it, and the error message below names it.
      IManagedLibraryRepository libRepository = TestActionBase.FindRepository(libMgr, stRepositoryName);
      // The not-found message is passed into the lookup. The null check that follows still covers
      // the case where the lookup returns null.
      IManagedLibrary lib = TestActionBase.FindManagedLibrary(libMgr, libRepository, stCompany, stLibraryName, stVersion, Strings.LibraryUninstallNotFoundError);
      // The message shows the library in the "Name, Version (Company)" form built by
      // Utilities.CreateDisplayName. For example, company A, name Lib and version 1.0 give "Lib,
      // 1.0 (A)".
      if (lib == null)
      { throw new TestPreconditionsException(string.Format(Strings.Error_Library0WasNotFoundInLibraryRepository1, Utilities.CreateDisplayName(stCompany, stLibraryName, stVersion), libRepository.Name)); }

      // As with install, any exception from the manager becomes a TestFailedException whose
      // message is the localized prefix followed by the original message.
      try
      { libMgr.UninstallLibrary(libRepository, lib); }
      catch (Exception ex)
      { throw new TestFailedException(Strings.Error_UninstallLibrary + ex.Message, ex); }
    }

    #endregion


    #region ValidateConfiguration

    internal static System.Collections.Generic.ICollection<IMessage> ValidateConfiguration(ITestAction action)
    {
      ITestConfigurationHelper2 hlpConfig = Helpers.Configuration as ITestConfigurationHelper2;
      List<IMessage> msgs = new List<IMessage>();

      bool bIsStaticDescription;
      // TestActionBase validates the library name, version and company together. That check is
      // shared rather than repeated here parameter by parameter.
      System.Collections.Generic.ICollection<IMessage> tempMsgs = TestActionBase.ValidateLibraryFromConfig(action, out bIsStaticDescription);
      // A null or empty result adds nothing to the list.
      if ((tempMsgs != null) && (tempMsgs.Count > 0))
      { msgs.AddRange(tempMsgs); }

      IConfigurationMessage msg;
      if (!hlpConfig.ValidateStringParameterValue(action, "Repository", true, out msg))
      { msgs.Add(msg); }

      return msgs;
    }

    #endregion

    #region Constants

    /// <summary>
    /// These describe the four parameters that Execute reads, each under the same name string that
    /// Execute uses.
    /// </summary>
    public static readonly ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions = new ITestConfigurationEntryDescription[]
    {
      Factories.ConfigEntry.CreateDescription("LibraryName", Strings.Description_CFG_LIBRARY_NAME),
      Factories.ConfigEntry.CreateDescription("Version", Strings.Description_CFG_VERSION),
      Factories.ConfigEntry.CreateDescription("Company", Strings.Description_CFG_COMPANY),
      Factories.ConfigEntry.CreateDescription("Repository", Strings.Description_CFG_REPOSITORY_NAME),
    };

    #endregion
  }
}
