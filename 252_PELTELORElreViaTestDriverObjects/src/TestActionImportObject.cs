using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core;

using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Execution;

using PELTELOR.ElreVia.UserManagement;

namespace PELTELOR.ElreVia.TestDriverObjects
{
    /// <summary>
    /// ImportObject
    /// </summary>
    static class TestActionImportObject
    {
        #region Execution

        /// <summary>
        /// ImportObject
        /// </summary>
        public const string VERB = "ImportObject";

        //@ import object data (native export or plcopenxml) from xml file (source file)
        //  exception when object import error
        /// <summary>
        /// Executes import action
        /// </summary> 
        /// <param name="action"><see cref="ITestAction"/> to execute.</param>
        /// <param name="inputArgs">Arguments passed to the action.</param>
        /// <param name="outputArgs">Results of the action.</param>
        /// <param name="context">Additional runtime context (temp file handling,...).</param>
        /// <exception cref="TestPreconditionsException">Testing not possible.</exception>
        /// <exception cref="TestFailedException">Test action failed execution.</exception>
        public static void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
        {
            #region PrimaryProject
            // The primary project is checked before any parameter is read, so a missing project
            // reports a precondition problem rather than a test failure.
            IProject projectPrimary = APEnvironment.Engine.Projects.PrimaryProject;
            if (projectPrimary == null)
            {
                throw new TestPreconditionsException(Strings.Error_NoPrimaryProject);
            }
            #endregion

            #region Parameters
            ISVNode treenodeParent;
            // ObjectParent is optional; when it is null or empty the import goes into the root
            // node that FindSVNodeByPath returns for a null path.
            string stParent = Helpers.Configuration.GetOptionalStringParameterValue(action, "ObjectParent", inputArgs);

            // get parent node
            if (!string.IsNullOrEmpty(stParent))
                treenodeParent = Helpers.Execution.FindSVNodeByPath(projectPrimary.Handle, stParent);     // in path
            else
                treenodeParent = Helpers.Execution.FindSVNodeByPath(projectPrimary.Handle, null);         // in root

            // The source file name is required, and it is read only after the parent node has been
            // resolved.
            string stSourceFilename = Helpers.Configuration.GetStringParameterValue(action, "SourceFileName", true, inputArgs);
            #endregion

            try
            {
                // check for old or new import format
                FileInfo srcFile = new FileInfo(stSourceFilename);
                // Only the extension picks the format: a file ending in ".export", in any letter
                // case, takes the native path, and every other file, including one with no
                // extension, is treated as PLCopenXML.
                string extFile = srcFile.Extension;
                if (!string.IsNullOrEmpty(extFile) && (string.Compare(".export", extFile, StringComparison.CurrentCultureIgnoreCase) == 0))
                {
                    // try import object(s) (native export)
                    NativeImportProgressReporter reporter = new NativeImportProgressReporter();
                    try
                    {
                        // The parent node's object is fetched for reading before the native
                        // import; the PLCopenXML branch makes no such call.
                        treenodeParent.GetObjectToRead();
                        // The last argument is true here and in the PLCopenXML call; conflicts and
                        // skipped objects are collected by the reporter rather than thrown.
                        ObjectExportImport2.ImportNativeXML(reporter, stSourceFilename, projectPrimary.Handle, treenodeParent, true);
                    }
                    catch (Exception exc)
                    {
                        // test failed
                        throw new TestFailedException(Strings.Error_ImportFromFile_Failed, exc);
                    }

                    // conflicts and skips?
                    if (reporter.ConflictingObjects.Count > 0 || reporter.SkippedObjects.Count > 0)
                    {
                        // compose final error
                        string objectsOfConflictsAndSkippeds = TestActionBase.PrepareErrorOfConflictsAndSkippeds(reporter.ConflictingObjects, reporter.SkippedObjects);

                        // test failed
                        throw new TestFailedException(string.Format(Strings.Error_ImportingObject_Pattern, objectsOfConflictsAndSkippeds));
                    }
                }
                else
                {
                    // try import object(s) (plcopenxml)
                    PLCopenXMLImportReporter reporter = new PLCopenXMLImportReporter();
                    try
                    {
                        // Conflicts and skips are checked only after the import returns, so
                        // objects that imported cleanly stay in the project even when the action
                        // then fails.
                        ObjectExportImport2.ImportPLCopenXML(reporter, stSourceFilename, projectPrimary.Handle, treenodeParent, true);
                    }
                    catch (Exception exc)
                    {
                        // test failed
                        throw new TestFailedException(Strings.Error_ImportFromFile_Failed, exc);
                    }

                    // conflicts and skips?
                    if (reporter.ConflictingObjects.Count > 0 || reporter.SkippedObjects.Count > 0)
                    {
                        // compose final error
                        string objectsOfConflictsAndSkippeds = TestActionBase.PrepareErrorOfConflictsAndSkippeds(reporter.ConflictingObjects, reporter.SkippedObjects);

                        // test failed
                        throw new TestFailedException(string.Format(Strings.Error_ImportingObject_Pattern, objectsOfConflictsAndSkippeds));
                    }
                }
            }
            catch (PermissionNotGrantedException ex1)
            {
                // A permission refusal is reported as a test failure that carries the refusal
                // message, not as a precondition problem.
                throw new TestFailedException(string.Format(Strings.Error_TestFailed_Pattern, ex1.Message), ex1);
            }
            catch (TestFailedException)
            {
                // TestFailedException is rethrown unchanged so the specific import messages built
                // above are not wrapped in the generic pattern.
                throw;
            }
            catch (Exception ex)
            {
                // Any other exception, including a null reference from an unresolved parent node,
                // becomes a generic test failure that keeps the original as its inner exception.
                throw new TestFailedException(string.Format(Strings.Error_TestFailed_Pattern, ex.Message), ex);
            }
        }
        #endregion

        #region Configuration
        /// <summary>
        /// Validates the configuration of a test action.
        /// </summary>
        /// <param name="action"><see cref="ITestAction"/> to validate.</param>
        /// <returns>The messages. If there are no error-messages, the configuration is valid.</returns>
        public static ICollection<IMessage> ValidateConfiguration(ITestAction action)
        {
            // Validation only checks the parameters; it does not confirm that the file or the
            // parent path exists.
            ITestConfigurationHelper2 configHelper2 = Helpers.Configuration as ITestConfigurationHelper2;

            List<IMessage> messages = new List<IMessage>();
            IConfigurationMessage oMessage;
            // ObjectParent is validated as optional and SourceFileName as required, which matches
            // how Execute reads them.
            if (!configHelper2.ValidateStringParameterValue(action, "ObjectParent", false, out oMessage))
                messages.Add(oMessage);
            if (!configHelper2.ValidateStringParameterValue(action, "SourceFileName", true, out oMessage))
                messages.Add(oMessage);
            return messages;
        }

        /// <summary>
        /// Descriptions of the configuration entries of a test action.
        /// </summary>
        public static readonly ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions =  
            new ITestConfigurationEntryDescription[] { 
					new TestConfigurationEntryDescription("ObjectParent", Strings.Description_CFG_PARENTOBJECT),
					new TestConfigurationEntryDescription("SourceFileName", Strings.Description_CFG_SOURCE_FILE),
                };
        #endregion

        #region Data in configuration

        /// <summary>
        /// Encoding of object data in configuration
        /// </summary>
        public static readonly Encoding DataInConfigurationEncoding = Encoding.UTF8;
        #endregion
    }
}
