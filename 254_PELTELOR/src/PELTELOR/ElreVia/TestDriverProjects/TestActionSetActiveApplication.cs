/*
 * Makes a named application the active application of the primary project. The name is read raw
 * from "AppName" and then has placeholders replaced from the input arguments. The first
 * application object matching that name path is used. The action fails when there is no primary
 * project or when nothing matches.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.TestDriverProjectsShared;

namespace PELTELOR.ElreVia.TestDriverProjects
{
   internal static class TestActionSetActiveApplication
   {
      #region verb
      public const string VERB = "SetActiveApplication";
      #endregion

      #region configuration

      public static readonly ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions = {
         Factories.ConfigEntry.CreateDescription("AppName", Strings.Description_CFG_APPLICATION_NAME)                                         
      };
      #endregion
      #region test functions
      public static void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
      {
         // Read without the input arguments, so placeholders are replaced in a separate step
         // below.
         var name = Helpers.Configuration.GetStringParameterValue(action, "AppName", true);      
      
         // The substituted name is used both for the lookup and in the not-found message.
         var tname = Helpers.Arguments.SubstitutePlaceHolders(name, inputArgs, "AppName");
        
         IProject ip = APEnvironment.Engine.Projects.PrimaryProject;
         if (ip == null)
         {
            throw new TestPreconditionsException(Strings.Error_NoPrimaryProject);
         }

         // The lookup starts at the project handle and is limited to application objects; when
         // several match, only the first is activated.
         Guid[] objs = Helpers.Execution.GetObjectsByNamePath(ip.Handle, tname, typeof(IApplicationObject));
         if (objs != null && objs.Length > 0)
         {
            ip.ActiveApplication = objs[0]; //Set active application
            return;
         }
          // Reached when the lookup returns null or an empty array; the message shows the name
          // after substitution.
          throw new TestFailedException(string.Format(Strings.Error_ApplicationNotFound_Pattern, tname));
      }
      #endregion
      #region validation

      /// <summary>
      /// Checks only that the name is present; whether such an application exists is known only
      /// when the action runs.
      /// </summary>
      internal static ICollection<IMessage> ValidateConfiguration(ITestAction action) //only check for required elements, types and existence in storage file
      {
         var cfgHelper = Helpers.Configuration as ITestConfigurationHelper2;
         List<IMessage> list = new List<IMessage>();
         IConfigurationMessage cfgMsg;
         if (!cfgHelper.ValidateStringParameterValue(action, "AppName", true, out cfgMsg))   //creates an error message
         {
            list.Add(cfgMsg);
         }
         return list;
      }
      #endregion
      
   }
}
