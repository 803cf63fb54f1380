/*
 * Saves the current primary project, either in place or, when ProjectSaveAs is true, under a new
 * path read from "PathToProject". Save-as refuses to use a path where a file already exists.
 * Without a primary project the action fails as a precondition error. A TestFailedException passes
 * through unchanged, and any other error is wrapped with the original message.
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
   /// <summary>
   /// Static class: unlike the load actions, it holds no options between calls and does not use the
   /// base class.
   /// </summary>
   internal static class TestActionSaveProject
   {
      #region verb
      public const string VERB = "SaveProject";

      #endregion

      #region configuration

      public const string  CFG_PROJECT_SAVE_AS  = "ProjectSaveAs";                      
                   
      /// <summary>
      /// The path key is shared by name with the load action but is used here only for save-as.
      /// </summary>
      public static readonly ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions = {
         Factories.ConfigEntry.CreateDescription(CFG_PROJECT_SAVE_AS, Strings.Description_CFG_PROJECT_SAVE_AS),
         Factories.ConfigEntry.CreateDescription("PathToProject", Strings.Description_CFG_PROJECTPATH)
      };
      #endregion
      #region test functions
      public static void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
      {
         // Checked before any configuration is read, so a missing primary project is reported even
         // when the options are invalid.
         IProject ip = APEnvironment.Engine.Projects.PrimaryProject;
         if (ip == null)
         {
            throw new TestPreconditionsException(Strings.Error_NoPrimaryProject);
         }
         
         bool bSaveAs  = Helpers.Configuration.GetBoolParameterValue(action, CFG_PROJECT_SAVE_AS, inputArgs);
         string stProjectFile = null;
         if (bSaveAs)
         {
            // The path is read only for save-as, so it may be absent from the configuration
            // otherwise.
            stProjectFile  = Helpers.Configuration.GetStringParameterValue(action, "PathToProject", true, inputArgs);
         }
         
         try
         {
            if (!bSaveAs)
            {
               ip.Save();
            }
            else
            {
               // An existing file at the target path fails the action instead of being
               // overwritten.
               if (File.Exists(stProjectFile))
               {
                  throw new TestFailedException(Strings.Error_AFileWithTheSpecfiedPath0AlreadyExists, stProjectFile);
               }
               // The project path is changed before saving, so the following Save writes to the
               // new location.
               ip.Path = stProjectFile;
               ip.Save();
            }
         }
         catch (TestFailedException)
         {
            throw;
         }
         catch (Exception e)
         {
            // The message includes only the original message text; the exception itself is kept as
            // the inner exception.
            throw new TestFailedException(string.Format(Strings.Error_SaveProject_Pattern, e.Message),e);
         }  
      }
      #endregion
      #region validation

      /// <summary>
      /// The path is validated only when ProjectSaveAs parses and is true.
      /// </summary>
      internal static ICollection<IMessage> ValidateConfiguration(ITestAction action) //only check for required elements, types and existence in storage file
      {
         var cfgHelper = Helpers.Configuration as ITestConfigurationHelper2;
         List<IMessage> list = new List<IMessage>();
         bool bSaveAs;
         IConfigurationMessage cfgMsg;
         if (cfgHelper.ValidateBoolParameterValue(action, CFG_PROJECT_SAVE_AS, out bSaveAs, out cfgMsg)) 
         {             
            if (bSaveAs)
            {
               if (!cfgHelper.ValidateStringParameterValue(action, "PathToProject", true, out cfgMsg))
               {
                  list.Add(cfgMsg);
               }
            }
         }
         else
         {
            // If ProjectSaveAs is missing or not a boolean, only that message is reported and the
            // path is not checked.
            list.Add(cfgMsg);
         }
         return list;
      }
      #endregion
      
   }
}
