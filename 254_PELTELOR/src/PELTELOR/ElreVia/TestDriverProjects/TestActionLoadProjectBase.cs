/*
 * Holds the shared logic for actions that open a project. The options are read into instance
 * fields first. Opening then sets version update flags on the version compatibility manager, if
 * one exists, and opens the file as primary project while a message service answers the prompts it
 * expects, after which the handled prompts are checked. The message service lives in a static
 * field shared by every instance. After a check that did not wrap an error, the service is
 * reinstalled with CancelCheck handling, and a PrimaryProjectSwitched handler removes it when the
 * primary project changes. LoadConfig must be called before Execute, because Execute reads only
 * the fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Object;
using PELTELOR.ElreVia.Core.Properties;
using PELTELOR.ElreVia.ProjectArchive;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.MessageService;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverProjects
{
   internal abstract class TestActionLoadProjectBase
   {
      #region configuration
      /// <summary>
      /// Configuration keys shared by the derived actions; the string values are the key names used
      /// in stored configurations, spelled as they stand.
      /// </summary>
      public const string  CFG_UPDATE_STORAGE_FORMATE = "UpdateStorageFormate",
                           CFG_UPDATE_ALL_VERSIONS = "UpdateAllVersions",
                           CFG_UPDATE_COMPILER_VERSION = "UpdateCompilerVersion",
                           CFG_UPDATE_LIBRARY_VERSIONS  = "UpdateLibraryVerions",
                           CFG_UPDATE_VISUAL_PROFILE = "UpdateVisualisationProfile",
                           CFG_FAIL_ON_MISSING_LIBS = "FailOnMissingLibraries",
                           CFG_OTHER_MSG_BOXES = "OtherMessageBoxes",
                           CFG_DISABLE_PROJECT_INSPECTION = "DisableProjectInspection";
      /// <summary>
      /// These fields are filled by LoadConfig and stay false, or at the enum default, until it
      /// runs.
      /// </summary>
      protected bool _updateStorageFormate;
      protected bool _updateAllVersions;
      protected bool _updateCompilerVersion;
      protected bool _updateLibraryVersions;
      protected bool _updateVisualisationProfile;
      protected bool _failOnMissingLibraries;
      protected bool _disableProjectInspection;
      protected UnknownMessageHandling _handlingOfOtherMessageBoxes;

      #endregion
      #region test functions
      /// <summary>
      /// UpdateAllVersions and DisableProjectInspection are read as optional booleans; every other
      /// flag and the message box handling are required.
      /// </summary>
      protected void LoadConfig(ITestAction action, ITestCaseInputArguments inputArgs)
      {
         _updateStorageFormate = Helpers.Configuration.GetBoolParameterValue(action, CFG_UPDATE_STORAGE_FORMATE, inputArgs);
         _updateAllVersions = Helpers.Configuration.GetOptionalBoolParameterValue(action, CFG_UPDATE_ALL_VERSIONS, inputArgs);
         _updateCompilerVersion = Helpers.Configuration.GetBoolParameterValue(action, CFG_UPDATE_COMPILER_VERSION, inputArgs);
         _updateLibraryVersions = Helpers.Configuration.GetBoolParameterValue(action, CFG_UPDATE_LIBRARY_VERSIONS, inputArgs);
         _updateVisualisationProfile = Helpers.Configuration.GetBoolParameterValue(action, CFG_UPDATE_VISUAL_PROFILE, inputArgs);
         _failOnMissingLibraries = Helpers.Configuration.GetBoolParameterValue(action, CFG_FAIL_ON_MISSING_LIBS, inputArgs);
         _disableProjectInspection = Helpers.Configuration.GetOptionalBoolParameterValue(action, CFG_DISABLE_PROJECT_INSPECTION, inputArgs);
         // Enum.TryParse matches member names case-sensitively and also accepts any numeric
         // string, so a number passes even when no member has that value.
         if (!Enum.TryParse(Helpers.Configuration.GetStringParameterValue(action, CFG_OTHER_MSG_BOXES, true, inputArgs), out _handlingOfOtherMessageBoxes))
         {
            // Fails with an empty message text that names only the offending key.
            throw new TestActionConfigurationEntryException("", CFG_OTHER_MSG_BOXES);
         }

      }

      /// <summary>
      /// Closes the current primary project, sets version update flags, installs the message
      /// service, opens the project, optionally triggers an up-to-date check, then checks the
      /// handled prompts and reinstalls the service.
      /// </summary>
      protected void Execute(string stProjectFile, IExecutionContext context)
      {
         // If the current primary project refuses to close, the action fails before any settings
         // are changed.
         if (APEnvironment.Engine.Projects.PrimaryProject != null && !APEnvironment.Engine.Projects.PrimaryProject.Close())
         {
            throw new TestFailedException(Strings.Error_ProjectNotLoadedBecauseOfPrimaryProject);
         }

         // Without a version compatibility manager, the flag setup is skipped entirely.
         if (APEnvironment.VersionCompatibilityManagerOrNull != null)
         {
            // Only the IVersionCompatibilityManager2 interface offers SetVersionUpdateFlags, so a
            // manager without it is a precondition failure.
            var vcm = APEnvironment.VersionCompatibilityManagerOrNull as PELTELOR.ElreVia.VersionCompatibilityManager.IVersionCompatibilityManager2;
            if (vcm == null)
               throw new TestPreconditionsException(Strings.Error_NoInstanceWithTheInterfaceIVersionCompatibilityManager2.ToString());

            // LibraryMgrVersionUpdate is always part of the flags; the options add to it.
            PELTELOR.ElreVia.VersionCompatibilityManager.VersionUpdateFlags updateFlags = PELTELOR.ElreVia.VersionCompatibilityManager.VersionUpdateFlags.LibraryMgrVersionUpdate;
            // UpdateAllVersions takes precedence, and the three single options are then ignored.
            if (_updateAllVersions)
            {
               updateFlags |= PELTELOR.ElreVia.VersionCompatibilityManager.VersionUpdateFlags.All;
            }
            else
            {
               if (_updateCompilerVersion)
               {
                  updateFlags |= PELTELOR.ElreVia.VersionCompatibilityManager.VersionUpdateFlags.CompilerVersionUpdate;
               }
               if (_updateLibraryVersions)
               {
                  updateFlags |= PELTELOR.ElreVia.VersionCompatibilityManager.VersionUpdateFlags.LibraryVersionUpdate;
               }
               if (_updateVisualisationProfile)
               {
                  updateFlags |= PELTELOR.ElreVia.VersionCompatibilityManager.VersionUpdateFlags.VisuProfileUpdate;
               }
            }
            // Example: with all four update options false, the flags are still
            // LibraryMgrVersionUpdate alone, so this branch adds ProjectVersionUpdate.
            if (updateFlags == PELTELOR.ElreVia.VersionCompatibilityManager.VersionUpdateFlags.LibraryMgrVersionUpdate)
            {
               //at least some updateFlags must be selected. Otherwise only a warning "No Version Update Action performed" would be shown
               //but no version updater would appear and the project would be opened as it is
               updateFlags |= PELTELOR.ElreVia.VersionCompatibilityManager.VersionUpdateFlags.ProjectVersionUpdate;
            }
            vcm.SetVersionUpdateFlags(updateFlags);
         }

         #region preinstall message service
         // The list is kept so the same expectations can be added again when the service is
         // reinstalled in the finally block.
         List<IMessagePattern> expectedMessages = new List<IMessagePattern>();
         // Each call creates a new service and overwrites the static field that the switch handler
         // and later calls use.
         s_messageService = GenericMessageService.Create(APEnvironment.Engine);
         s_messageService.UnknownMessageHandling = _handlingOfOtherMessageBoxes;

         // The library failure prompt is answered OK and is optional, so its absence is not an
         // error; the same pattern is matched again below when FailOnMissingLibraries is set.
         var msgLibError = Helpers.MessageHandlingFactory.CreateMessagePattern();
         msgLibError.MessageKey = "OneOrMoreLibrariesFailedToLoad";
         msgLibError.Result = PromptResult.OK;
         msgLibError.IsOptional = true;
         expectedMessages.Add(msgLibError);

         var msgLossData = Helpers.MessageHandlingFactory.CreateMessagePattern();
         msgLossData.MessageKey = "LossOfDataWarning";
         // The data-loss prompt is answered Yes only when UpdateStorageFormate is set, which
         // matches the flag passed to OpenProject.
         msgLossData.Result = _updateStorageFormate ? PromptResult.Yes : PromptResult.No;
         msgLossData.IsOptional = true;
         expectedMessages.Add(msgLossData);

         var msgLossData2 = Helpers.MessageHandlingFactory.CreateMessagePattern(); //Problem is that the message is shown twice depending on the operation 
         // The second data-loss prompt gets the same answer and is also optional.
         msgLossData2.MessageKey = "LossOfDataWarning2";
         msgLossData2.Result = _updateStorageFormate ? PromptResult.Yes : PromptResult.No;
         msgLossData2.IsOptional = true;
         expectedMessages.Add(msgLossData2);

         s_messageService.AddExpectedMessages(expectedMessages);
         // Installed before OpenProject so prompts raised while opening are answered by the
         // service.
         s_messageService.Install(context, false);
         #endregion
         #region Act - Open Project
         try
         {
            // Opens the file as primary project that provides the language model, passing the
            // storage format option along.
            APEnvironment.ProjectsOrNull.OpenProject(stProjectFile, _updateStorageFormate,
                                              new[] { ProjectAttributes.Primary, ProjectAttributes.ProvidesLanguageModel });
         }
         catch (Exception e)
         {
            // On failure the service is removed and cleared before wrapping, so no prompt handling
            // stays active after the action fails.
            s_messageService.Uninstall();
            s_messageService = null;
            throw new TestFailedException(Strings.Error_OpenProject + e.Message, e);
         }
         #endregion
         #region Act - Check if version update needed

         // The up-to-date query runs only when at least one update option is set; the upToDate
         // result is not used.
         if (_updateAllVersions || _updateStorageFormate || _updateCompilerVersion || _updateLibraryVersions || _updateVisualisationProfile)
         {
            bool upToDate;
            APEnvironment.LanguageModelMgr.IsUpToDate(APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication, out upToDate);
         }
         #endregion
         #region Postinstall: Message service
         // Subscribed before Check so that a primary project switch during the check removes the
         // service.
         APEnvironment.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
         // Set only when a non-TestManagerException is wrapped; TestManagerException instances
         // leave it false and still get the reinstall below.
         bool excep = false;
         try
         {
            s_messageService.Check();

            #region check for failed Lib
            // When a matching library failure prompt was handled, the action fails even though the
            // prompt itself was answered.
            if (_failOnMissingLibraries)
            {
               foreach (IMessagePattern msg in s_messageService.HandledMessages)
               {
                  if (msg.Match(msgLibError))
                  {
                     throw new TestFailedException(Strings.Error_OneOrMoreLibraryReferencesFailedToLoad);
                  }
               }
            }
            #endregion

         }
         catch (TestManagerException)
         {
            throw;
         }
         catch (Exception e)
         {
            excep = true;
            throw new TestFailedException(Strings.Error_CheckingTheMessageService + e.Message, e);
         }
         finally
         {

            // Always uninstalls and unsubscribes first, so the handler is never subscribed twice
            // when it is added again below.
            s_messageService.Uninstall();
            APEnvironment.Engine.Projects.PrimaryProjectSwitched -= OnPrimaryProjectSwitched;
            if (!excep) //do not switch to manual mode if something else is wrong
            {
               s_messageService.UnknownMessageHandling = UnknownMessageHandling.CancelCheck; //reinstall MS because Messages for Appl/Obj-versions could be thrown later
               // The reinstalled service reuses the same expected prompts, with unknown prompts
               // now set to CancelCheck instead of the configured handling.
               s_messageService.AddExpectedMessages(expectedMessages);
               s_messageService.Install(context, false);
               // Subscribing again lets a later primary project switch remove the reinstalled
               // service.
               APEnvironment.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
            }

         }

         #endregion
      }

      /// <summary>
      /// Static handler: it removes the shared service once and unsubscribes itself; the null check
      /// makes later events do nothing after the field was cleared.
      /// </summary>
      private static void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
      {
         if (s_messageService != null)
         {
            s_messageService.Uninstall();
            s_messageService = null;
            APEnvironment.Engine.Projects.PrimaryProjectSwitched -= OnPrimaryProjectSwitched;
         }
      }

      #endregion
      #region properties

      /// <summary>
      /// Static, so only one message service exists at a time for all load actions, and each new
      /// Execute replaces it.
      /// </summary>
      protected static GenericMessageService s_messageService;
      #endregion
      #region validation

      /// <summary>
      /// Adds its messages to the caller's list and follows the same required and optional split as
      /// LoadConfig.
      /// </summary>
      protected static void ValidateConfiguration(ITestAction action, IList<IMessage> list) //only check for required elements, types and existence in storage file
      {
         var cfgHelper = Helpers.Configuration as ITestConfigurationHelper2;
         IConfigurationMessage cfgMsg;
         if (!cfgHelper.ValidateBoolParameterValue(action, CFG_UPDATE_STORAGE_FORMATE, out cfgMsg))   //creates an error message
         {
            list.Add(cfgMsg);
         }
         if (!cfgHelper.ValidateOptionalBoolParameterValue(action, CFG_UPDATE_ALL_VERSIONS, out cfgMsg))   //creates an error message
         {
            list.Add(cfgMsg);
         }
         if (!cfgHelper.ValidateBoolParameterValue(action, CFG_UPDATE_COMPILER_VERSION, out cfgMsg))   //creates an error message
         {
            list.Add(cfgMsg);
         }
         if (!cfgHelper.ValidateBoolParameterValue(action, CFG_UPDATE_LIBRARY_VERSIONS, out cfgMsg))   //creates an error message
         {
            list.Add(cfgMsg);
         }
         if (!cfgHelper.ValidateBoolParameterValue(action, CFG_UPDATE_VISUAL_PROFILE, out cfgMsg))   //creates an error message
         {
            list.Add(cfgMsg);
         }
         if (!cfgHelper.ValidateBoolParameterValue(action, CFG_FAIL_ON_MISSING_LIBS, out cfgMsg))   //creates an error message
         {
            list.Add(cfgMsg);
         }
         string stMessageBoxHandling;
         // This overload also returns the raw string, which must then parse with the same
         // Enum.TryParse rule as LoadConfig; a missing value and an unparseable value produce
         // different messages.
         if (cfgHelper.ValidateStringParameterValue(action, CFG_OTHER_MSG_BOXES, true, out stMessageBoxHandling, out cfgMsg))   //creates an error message
         {
            UnknownMessageHandling msgHandling;
            if (!Enum.TryParse(stMessageBoxHandling, out msgHandling))
            {
               list.Add(Helpers.MessageFactory.CreateConfigurationMessage(Severity.Error, Strings.Error_UnknownTypeForHandlingOfTheOtherMessageBoxes, CFG_OTHER_MSG_BOXES, stMessageBoxHandling));
            }
         }
         else
         {
            list.Add(cfgMsg);
         }

      }
      #endregion
   }
}
