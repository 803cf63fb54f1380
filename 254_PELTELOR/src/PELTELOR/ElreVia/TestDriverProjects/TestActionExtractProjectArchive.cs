/*
 * Extracts a project archive into a destination folder and then opens the extracted project
 * through the shared load routine of the base class. The archive file is opened twice. The first
 * pass only reads its layout: the project path, the item list and the names of external files. The
 * second pass extracts the project and, optionally, the external files, which are mapped to flat
 * names in the destination folder. The base-class options are loaded into a fresh instance before
 * any folder is created, so a bad message box setting stops the action early. Any error other than
 * a TestFailedException is wrapped in one.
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
using PELTELOR.ElreVia.TestManager.TestDriverProjectsShared;



namespace PELTELOR.ElreVia.TestDriverProjects
{
   /// <summary>
   /// Inheriting from TestActionLoadProjectBase supplies the update options, the message service
   /// setup and the project-open routine used after extraction.
   /// </summary>
   internal class TestActionExtractProjectArchive : TestActionLoadProjectBase
   {
      #region verb
      public const string VERB = "ExtractProjectArchive";
      #endregion

      #region configuration

      /// <summary>
      /// These four keys belong to this action only; the remaining keys it accepts are the
      /// base-class constants.
      /// </summary>
      public const string  CFG_PROJECTARCHIVE_FILE = "ProjectArchiveFile",
                           CFG_PROJECTARCHIVE_DESTINATION  = "ProjectArchiveDestination",
                           CFG_OVERRIDE_ALL_EXISTING = "OverrideAllExisting",
                           CFG_EXTRACT_ALL_ADDITIONAL = "ExtractAllAdditinalFiles";                     
      
                                                      
      /// <summary>
      /// Lists the four archive keys followed by all eight base-class keys, so this action accepts
      /// every option that the plain load action accepts.
      /// </summary>
      public static readonly ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions = {
         Factories.ConfigEntry.CreateDescription(CFG_PROJECTARCHIVE_FILE, Strings.Description_CFG_PROJECTARCHIVE_FILE),
         Factories.ConfigEntry.CreateDescription(CFG_PROJECTARCHIVE_DESTINATION, Strings.Description_CFG_PROJECTARCHIVE_DESTINATION),
         Factories.ConfigEntry.CreateDescription(CFG_OVERRIDE_ALL_EXISTING, Strings.Description_CFG_OVERRIDE_ALL_EXISTING),
         Factories.ConfigEntry.CreateDescription(CFG_EXTRACT_ALL_ADDITIONAL, Strings.Description_CFG_EXTRACT_ALL_ADDITIONAL),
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
      /// <summary>
      /// Reads the options, optionally disables project inspection, creates the destination folder,
      /// reads the archive layout, builds the external file mapping, extracts, and opens the
      /// project only if extraction reports success.
      /// </summary>
      public static void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
      {
         // Passing true marks the archive file and the destination folder as required parameters.
         string stProjectArchiveFile = Helpers.Configuration.GetStringParameterValue(action, CFG_PROJECTARCHIVE_FILE, true, inputArgs);
         string stProjectArchiveDestFolder = Helpers.Configuration.GetStringParameterValue(action, CFG_PROJECTARCHIVE_DESTINATION, true, inputArgs);
         // The override and extract-all flags are required booleans, unlike the optional
         // inspection flag below.
         bool bOverrideAllExisting = Helpers.Configuration.GetBoolParameterValue(action, CFG_OVERRIDE_ALL_EXISTING, inputArgs);
         bool bExtractAllAdditional = Helpers.Configuration.GetBoolParameterValue(action, CFG_EXTRACT_ALL_ADDITIONAL, inputArgs);

         // The disabler is stored in the context's scope objects under the same key and with the
         // same Sequence scope as in the plain load action, and only then is inspection disabled.
         if (Helpers.Configuration.GetOptionalBoolParameterValue(action, CFG_DISABLE_PROJECT_INSPECTION, inputArgs))
         {
            var pi = new ProjectInspectionDisabler();
            context.ScopeObjects.Add("TM_ProjectInspectionDisabler", pi, Scope.Sequence);
            pi.DisableInspection();
         }

         // The base-class option fields and its Execute are instance members, so an instance is
         // created just to hold the options; LoadConfig throws on an unknown message box handling
         // value before anything is written to disk.
         var sub = new TestActionExtractProjectArchive();
         sub.LoadConfig(action, inputArgs);

         IProjectArchiveService service = APEnvironment.CreateProjectArchiveService();
         // Declared outside the try so the finally block can close whichever stream is open when a
         // step throws.
         FileStream stream = null;
         try
         {
            try
            {
               // CreateDirectory also succeeds when the folder already exists, so only real
               // failures such as an invalid path reach the catch.
               Directory.CreateDirectory(stProjectArchiveDestFolder);
            }
            catch (Exception dirEx)
            {
               // The failure is reported with the folder name and the original exception as
               // arguments; this TestFailedException is rethrown unchanged by the catch further
               // down.
               throw new TestFailedException(String.Format(Strings.Error_ArchiveDestinationFolder_Pattern, stProjectArchiveDestFolder, dirEx.Message), new object[] { stProjectArchiveDestFolder, dirEx });
            }

            // First pass: this stream is used only to read the archive's metadata.
            stream = File.OpenRead(stProjectArchiveFile);

            //Gets the original project path
            string newProjectPath;
            IEnumerable<IProjectArchiveItem> projItems;
            IEnumerable<string> externalFiles;
            string stArchiveInfo;
            service.LoadArchiveFile(stream, out newProjectPath, out projItems, out externalFiles, out stArchiveInfo);
            // Closing and nulling the stream here keeps the finally block from closing it a second
            // time once the variable is reused for the extraction pass.
            stream.Close();
            stream = null;

            // For example, destination "C:\out" and archive path "Proj\Proj.project" give
            // "C:\out\Proj\Proj.project"; if the archive path is rooted, Path.Combine returns it
            // unchanged and the destination folder is not part of it.
            string stProjectPath = Path.Combine(stProjectArchiveDestFolder, newProjectPath);

            //Calculate additionals external file mapping
            IDictionary<string, string> extFiles = new Dictionary<string, string>();
            // When the flag is false, the mapping stays empty and is passed to the extraction as
            // is.
            if (bExtractAllAdditional)
            {
               foreach (string neFile in externalFiles)
               {
                  // Each external file is mapped by file name only, so "D:\libs\x.lib" becomes
                  // "C:\out\x.lib"; files from different folders that share a name map to one
                  // target, and a repeated source name makes Add throw, which the outer catch
                  // wraps.
                  extFiles.Add(neFile, Path.Combine(stProjectArchiveDestFolder, Path.GetFileName(neFile)));
               }
            }

            // The first stream was closed, so a new one is opened for the extraction pass and
            // stays open until the finally block.
            stream = File.OpenRead(stProjectArchiveFile);

            // The notify handler carries the override flag into extraction; when
            // ExtractArchiveFile returns false, the project is not opened and the action ends
            // without an error.
            if (service.ExtractArchiveFile(stream, stProjectPath, projItems, extFiles, new ExtractArchiveNotifyHandler(bOverrideAllExisting))) //Also Extracts the project
            {
               sub.Execute(stProjectPath, context);
            }

         }
         catch (TestFailedException)
         {
            throw; //Do not wrap exception
         }
         catch (Exception e)
         {
            // Other exceptions are wrapped using their full ToString text, which includes the
            // exception type and stack trace.
            throw new TestFailedException(e.ToString());
         }
         finally
         {
            // Closes the extraction stream, or the first stream if a failure happened before it
            // was closed.
            if (stream != null)
            {
               stream.Close();
            }
         }
      }
      #endregion
      #region validation

      /// <summary>
      /// Returns every problem at once rather than throwing, so a caller sees all bad keys of the
      /// action together.
      /// </summary>
      internal static ICollection<IMessage> ValidateConfiguration(ITestAction action) //only check for required elements, types and existence in storage file
      {
         var cfgHelper = Helpers.Configuration as ITestConfigurationHelper2;
         List<IMessage> list = new List<IMessage>();
         IConfigurationMessage cfgMsg;
         // Each check runs regardless of the previous results; cfgMsg is overwritten by every call
         // and is added only when that call fails.
         if (!cfgHelper.ValidateStringParameterValue(action, CFG_PROJECTARCHIVE_FILE, true, out cfgMsg)) //creates an error message
         {
            list.Add(cfgMsg);
         }
         if (!cfgHelper.ValidateStringParameterValue(action, CFG_PROJECTARCHIVE_DESTINATION, true, out cfgMsg)) //creates an error message
         {
            list.Add(cfgMsg);
         }
         if (!cfgHelper.ValidateBoolParameterValue(action, CFG_OVERRIDE_ALL_EXISTING, out cfgMsg)) //creates an error message
         {
            list.Add(cfgMsg);
         }
         if (!cfgHelper.ValidateBoolParameterValue(action, CFG_EXTRACT_ALL_ADDITIONAL, out cfgMsg)) //creates an error message
         {
            list.Add(cfgMsg);
         }

         // Appends the base-class option checks to the same list.
         ValidateConfiguration(action, list);

         return list;
      }

      #endregion
 
   }
}
