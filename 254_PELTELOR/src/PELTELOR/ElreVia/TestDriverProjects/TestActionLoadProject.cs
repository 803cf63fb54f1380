/*
 * Opens an existing project file as the primary project, taking its path from the "PathToProject"
 * key and handing the version update settings, message box handling and opening itself to the base
 * class. If the optional flag is set, project inspection is disabled first by a disabler stored in
 * the execution context. TestManagerException instances pass through unchanged, and any other
 * error is wrapped with the project path.
 */
using System;
using System.Collections.Generic;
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
using PELTELOR.ElreVia.TestManager.TestDriverProjectsShared;

namespace PELTELOR.ElreVia.TestDriverProjects
{
   /// <summary>
   /// Adds only the path parameter to the base class; all other options and the open routine come
   /// from TestActionLoadProjectBase.
   /// </summary>
   internal class TestActionLoadProject : TestActionLoadProjectBase
   {
      #region verb
      public const string VERB = "LoadProject";
      #endregion

      #region configuration

                                                      
      /// <summary>
      /// The path key is written as a literal here and in Execute and ValidateConfiguration; the
      /// other eight entries are the base-class keys.
      /// </summary>
      public static readonly ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions = {
         Factories.ConfigEntry.CreateDescription("PathToProject", Strings.Description_CFG_PROJECTPATH),
         Factories.ConfigEntry.CreateDescription(CFG_UPDATE_STORAGE_FORMATE, Strings.Description_CFG_UPDATE_STOREAGE_FORMATE),
         Factories.ConfigEntry.CreateDescription(CFG_UPDATE_ALL_VERSIONS, Strings.Description_CFG_UPDATE_ALL_VERSIONS),
         Factories.ConfigEntry.CreateDescription(CFG_UPDATE_COMPILER_VERSION, Strings.Description_CFG_UPDATE_COMPILER_VERSION),
         Factories.ConfigEntry.CreateDescription(CFG_UPDATE_LIBRARY_VERSIONS, Strings.Description_CFG_UPDATE_LIBRARY_VERSIONS),
         Factories.ConfigEntry.CreateDescription(CFG_UPDATE_VISUAL_PROFILE, Strings.Description_CFG_UPDATE_VISUAL_PROFILE),
         Factories.ConfigEntry.CreateDescription(CFG_FAIL_ON_MISSING_LIBS, Strings.Description_CFG_FAIL_ON_MISSING_LIBS),
         Factories.ConfigEntry.CreateDescription(CFG_OTHER_MSG_BOXES, Strings.Description_CFG_OTHER_MSG_BOXES),
         Factories.ConfigEntry.CreateDescription(CFG_DISABLE_PROJECT_INSPECTION,Strings.Description_CFG_DISABLE_PROJECT_INSPECTION),
      };
      #endregion
      #region test functions
      public static void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
      {
         // Required string parameter; it is read before the try, so a missing path is not wrapped
         // by the catch below.
         string stProjectFile = Helpers.Configuration.GetStringParameterValue(action, "PathToProject", true, inputArgs);
         

         // The disabler is registered under a fixed key with Sequence scope before
         // DisableInspection is called, in the same way as in the archive action.
         if (Helpers.Configuration.GetOptionalBoolParameterValue(action, CFG_DISABLE_PROJECT_INSPECTION, inputArgs))
         {
            var pi = new ProjectInspectionDisabler();
            context.ScopeObjects.Add("TM_ProjectInspectionDisabler", pi, Scope.Sequence);
            pi.DisableInspection();
         }

         try
         {
            // A new instance holds the options that LoadConfig reads, and Execute then uses them;
            // configuration errors raised by LoadConfig also pass through the catch clauses below.
            var sub = new TestActionLoadProject();
            sub.LoadConfig(action, inputArgs);
            sub.Execute(stProjectFile, context);
         }
         catch (TestManagerException)
         {
            throw; //just forward TestManagerExceptions
         }
         catch (Exception e)
         {
            // The message combines the project path with the original message, and the original
            // exception is kept as the inner exception.
            throw new TestFailedException(string.Format(Strings.Error_LoadProject_Pattern, stProjectFile, e.Message), e);
         }
      }
      #endregion
      #region validation

      /// <summary>
      /// Checks the path key and then appends the checks for the shared base-class options.
      /// </summary>
      internal static ICollection<IMessage> ValidateConfiguration(ITestAction action) //only check for required elements, types and existence in storage file
      {
         var cfgHelper = Helpers.Configuration as ITestConfigurationHelper2;
         List<IMessage> list = new List<IMessage>();
         IConfigurationMessage cfgMsg;
         if (!cfgHelper.ValidateStringParameterValue(action, "PathToProject", true, out cfgMsg)) //creates an error message
         {
            list.Add(cfgMsg);
         }

         // Adds the base-class validation of the update and message box options to the same list.
         ValidateConfiguration(action, list);

         return list;
      }
      #endregion
   }
}
