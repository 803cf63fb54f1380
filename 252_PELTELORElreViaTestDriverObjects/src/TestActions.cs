/*
 * Defines test actions that act on objects in the primary project, along with the helpers they
 * share. TestActionBase holds the configuration keys and builds a message listing conflicting and
 * skipped object paths. It also copies the selected nodes to the clipboard and produces temporary
 * file paths. TestActionChangeImplementation checks that its two configuration entries are valid.
 * Its Execute finds the first object matching a name that has had placeholders substituted, checks
 * it out for modification and replaces the text of its first ST implementation part. It then
 * commits the object, or hands it back unsaved if any step fails.
 */
namespace PELTELOR.ElreVia.TestDriverObjects {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.STObject;
    using PELTELOR.ElreVia.TestManager;
    using PELTELOR.ElreVia.TestManager.Execution;
    using PELTELOR.ElreVia.TestManager.Storage;
    using PELTELOR.ElreVia.Utilities;
    
    internal static class TestActionBase {
        #region Constants (1)

        public const string CFG_POUNAME = "POUName";

        public const string CFG_STCODE = "ST-Code";

        public const string CFG_PARENT_OBJECT = "ObjectParent";

        public const string CFG_SOURCE_FILE = "SourceFileName";

        public const string CFG_OBJECT_PATH = "ObjectPath";

        public const string CFG_NUMBER_OF_OBJECT_PATH = "NumObjects";

        /// <summary>
        /// A format pattern whose {0} is meant to be filled with an index through string.Format.
        /// </summary>
        public const string CFG_OBJECT_PATH_INDEXED = "ObjectPath_{0}";

        public const string CFG_NAVIGATOR_MODE = "NavigatorMode";

        #region Constants of variable declaration
        /// <summary>
        /// String value of the filename for export.
        /// </summary>
        public const string VAR_EXPORT_FILE_NAME = "ExportFileName";
        #endregion
        #endregion

        #region Static Methods (2)

        /// <summary>
        /// Prepare an error message about conflicts or skipping operations.
        /// </summary>
        /// <param name="conflicts">The objects with conflicts.</param>
        /// <param name="skippeds">The objects of whose operations was skipped.</param>
        public static string PrepareErrorOfConflictsAndSkippeds(ICollection<string> conflicts, ICollection<string> skippeds) {
            // The output is built in two parts: the conflicting paths first, then the skipped
            // paths, each part with its own localized suffix. If both collections are empty, the
            // result is an empty string.
            System.Text.StringBuilder error = new System.Text.StringBuilder();
            // The flag is reset before each list, so a separator is written only between items of
            // the same list. For example, conflicts {A, B} and skippeds {C} give "A, B <conflict
            // text>", a line break, then "C <skipped text>".
            bool first = true;
            if (conflicts.Count > 0) {
                foreach (string path in conflicts) {
                    if (!first) {
                        error.Append(", ");
                    }
                    first = false;
                    error.Append(path);
                }
                error.Append(" " + Strings.Error_Part_Conflicting);
                // The line break is written only when a skipped part will follow, so a message
                // with only conflicts does not end in a newline.
                if (skippeds.Count > 0) {
                    error.AppendLine();
                }
            }
            first = true;
            if (skippeds.Count > 0) {
                foreach (string path in skippeds) {
                    if (!first) {
                        error.Append(", ");
                    }
                    first = false;
                    error.Append(path);
                }
                error.Append(" " + Strings.Error_Part_Skipped);
            }
            string errorMsg = error.ToString();
            return errorMsg;
        }

        /// <summary>
        /// Reduces each conflict to its Name, then reuses the string overload, so both overloads
        /// produce the same format.
        /// </summary>
        public static string PrepareErrorOfConflictsAndSkippeds(ICollection<PasteConflict> conflicts, ICollection<string> skippeds) {
            List<string> names = new List<string>(conflicts.Count);
            foreach (PasteConflict conflict in conflicts) {
                names.Add(conflict.Name);
            }
            return PrepareErrorOfConflictsAndSkippeds(names, skippeds);
        }

        /// <summary>
        /// Copies the selected objects onto the clip board.
        /// </summary>
        /// <param name="project">The project containing the selected objects.</param>
        /// <remarks>
        /// The objects are written to a stream by the structured view of the
        /// first selected node.
        /// </remarks>
        public static void CopySelectedObjectsToClipBoard(IProject project) {
            // Both a null project and an empty selection are rejected before any stream is
            // created.
            if (project == null) {
                throw new ArgumentNullException("project");
            }
            ISVNode[] svNodes = project.SelectedSVNodes;
            if (svNodes == null || svNodes.Length == 0) {
                throw new InvalidOperationException(Strings.Error_SelectedObjectNecessary);
            }
            using (ChunkedMemoryStream memStream = new ChunkedMemoryStream()) {
                // The structured view of the first node serializes the whole selection, not just
                // that one node.
                svNodes[0].StructuredView.CopyToStream(svNodes, memStream, true);
                // The clipboard receives the stream contents as a byte array. Windows Forms
                // requires this call to run on an STA thread.
                System.Windows.Forms.Clipboard.SetDataObject(memStream.ToArray());
            }
        }

        public static string GetTempFilePath() {
            // When an engine is present, the path comes from its temporary file service. The cast
            // requires the engine to implement IEngine8 and throws InvalidCastException if it does
            // not.
            if (APEnvironment.Engine != null) {
                return ((IEngine8)APEnvironment.Engine).TemporaryFileService.GetTempFile("TestDriverObjects");
            } else {
                // The fallback combines the system temp folder with a random name.
                // Path.GetRandomFileName does not create the file.
                return System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetRandomFileName());
            }
        }
        #endregion
    }

    /// <summary>
    /// Modifies an existing implementation (ST) of an object.
    /// The objects must already exist.
    /// </summary>
    internal static class TestActionChangeImplementation {
        #region Constants (2)

        /// <summary>
        /// Modifies an existing implementation (ST) of an object.
        /// </summary>
        public const string VERB = "ChangeImplementation";

        /// <summary>
        /// Descriptions of the configuration entries of the action.
        /// </summary>
        public static readonly ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions = new ITestConfigurationEntryDescription[] { 
            new TestConfigurationEntryDescription(TestActionBase.CFG_POUNAME, Strings.Description_CFG_POUNAME), 
            new TestConfigurationEntryDescription(TestActionBase.CFG_STCODE, Strings.Description_CFG_STCODE)
        };
        #endregion

        #region Static Methods (2)
        /// <summary>
        /// Each failed parameter check adds one message, so an empty list means the configuration
        /// passed both checks.
        /// </summary>
        public static ICollection<IMessage> ValidateConfiguration(ITestAction action) {
            ITestConfigurationHelper2 ch = Helpers.Configuration as ITestConfigurationHelper2;
            List<IMessage> messages = new List<IMessage>();
            IConfigurationMessage msg;
            if (!ch.ValidateStringParameterValue(action, TestActionBase.CFG_POUNAME, true, out msg))
                messages.Add(msg);
            if (!ch.ValidateStringParameterValue(action, TestActionBase.CFG_STCODE, false, out msg))
                messages.Add(msg);
            return messages;
        }

        public static void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context) {

            // This check sits outside the try block, so a missing project surfaces as a
            // precondition failure and is not wrapped.
            IProject project = APEnvironment.Engine.Projects.PrimaryProject;
            if (project == null) {
                throw new TestPreconditionsException(Strings.Error_NoPrimaryProject);
            }

            // read config variables
            string configPOU = Helpers.Configuration.GetStringParameterValue(action, TestActionBase.CFG_POUNAME, true);
            string configST = Helpers.Configuration.GetStringParameterValue(action, TestActionBase.CFG_STCODE, false);

            // childObj is non-null only while the object is checked out and not yet committed. The
            // finally block relies on this.
            IMetaObject childObj = null;
            try {
                // Placeholders in the configured name are replaced with values from the input
                // arguments before the lookup.
                string filterPOU = Helpers.Arguments.SubstitutePlaceHolders(configPOU, inputArgs, TestActionBase.CFG_POUNAME);
                Guid[] childObjGuids = Helpers.Execution.GetGuidOfObjectsByName(project.Handle, filterPOU);
                if (childObjGuids == null || childObjGuids.Length == 0) {
                    throw new TestPreconditionsException(Strings.Error_NoObjectWithTheFollowingPathFound + filterPOU);
                }

                // If several objects match the name, only the first one is modified.
                childObj = APEnvironment.ObjectMgr.GetObjectToModify(project.Handle, childObjGuids[0]);

                ISTImplementationObject implObj = null;
                // The search stops at the first embedded object whose runtime type implements
                // ISTImplementationObject.
                foreach (IEmbeddedObject item in childObj.Object.EmbeddedObjects) {
                    if (typeof(ISTImplementationObject).IsAssignableFrom(item.GetType())) {
                        implObj = item as ISTImplementationObject;
                        break;
                    }
                }
                if (implObj == null) {
                    throw new TestPreconditionsException(Strings.Error_SpecifiedObjectDoesNotContainASTImplementationPart);
                }
                string filterST = Helpers.Arguments.SubstitutePlaceHolders(configST, inputArgs, TestActionBase.CFG_STCODE);
                // The entire implementation text is replaced, not merged, by the configured code
                // after its own placeholders are substituted.
                implObj.TextDocument.Text = filterST;
                APEnvironment.ObjectMgr.SetObject(childObj, true, null);
                // Clearing the reference after the commit keeps the finally block from handing the
                // object back a second time.
                childObj = null;
            } catch (TestExecutionException) {
                throw; // no modification, rethrow exception
            } catch (Exception x) {
                throw new TestFailedException(x.Message, x);
            } finally {
                // A non-null reference here means something failed between checkout and commit.
                // The object is then handed back with the flag false, the opposite of the commit
                // on the success path.
                if (childObj != null) {
                    APEnvironment.ObjectMgr.SetObject(childObj, false, null);
                }
            }
        }
        #endregion
    }
}
