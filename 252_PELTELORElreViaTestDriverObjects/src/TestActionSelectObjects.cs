/*
 * Replaces the primary project's tree selection with the objects named in the configuration, or
 * clears it when NumObjects is zero. ValidateParameters turns NumObjects into the paths
 * ObjectPath_0 to ObjectPath_{n-1}, with placeholders replaced. Execute resolves each path to a
 * node and requires all nodes to be either inside the devices structured view or all outside it.
 * The new selection is assigned once, at the end; the clipboard and delete actions read it from
 * project.SelectedSVNodes. ValidateConfiguration checks NumObjects first and checks the path
 * settings only when that count is valid.
 */
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core;

using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TestDriverObjects
{
    /// <summary>
    /// SelectObjects
    /// </summary>
    static class TestActionSelectObjects
    {
        #region Execution

        /// <summary>
        /// SelectObjects
        /// </summary>
        public const string VERB = "SelectObjects";

        /// <summary>
        /// Executes select object action.
        /// </summary>
        /// <param name="action"><see cref="ITestAction"/> to execute.</param>
        /// <param name="inputArgs">Arguments passed to the action.</param>
        /// <param name="outputArgs">Results of the action.</param>
        /// <param name="context">Additional runtime context (temp file handling,...).</param>
        public static void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
        {
            #region Project
            // Selection is stored on the primary project, so without one there is nothing to
            // select in.
            IProject project = APEnvironment.Engine.Projects.PrimaryProject;
            if (project == null)
            {
                throw new TestPreconditionsException(Strings.Error_NoPrimaryProject);
            }
            #endregion

            #region Parameters
            string[] stsObjectsToSelect;
            // A null result stands for NumObjects equal to zero, not for a missing setting.
            ValidateParameters(action, inputArgs, out stsObjectsToSelect);
            #endregion

            #region Null deselects all
            // An empty array, not null, is assigned, so readers of SelectedSVNodes see an empty
            // selection.
            if (null == stsObjectsToSelect)
            {
                project.SelectedSVNodes = new ISVNode[0];
                return;
            }
            #endregion

            // initialized records whether a first node has been seen; mode holds whether that
            // first node is in the devices structured view.
            var selection = new List<ISVNode>();
            bool initialized = false;
            bool mode = false;
            foreach (string stSingleObjectToSelect in stsObjectsToSelect)
            {
                string stSingleObjectPath = Helpers.Arguments.SubstitutePlaceHolders(stSingleObjectToSelect, inputArgs, null);
                ISVNode node = Helpers.Execution.FindSVNodeByPath(project.Handle, stSingleObjectPath);
                // This splits nodes into two groups only, devices view versus any other view, so
                // two different non-device views give the same value and are allowed together.
                bool currMode = node.StructuredView.StructuredViewGuid == Guids.DevicesStructuredView;

                // The first node fixes the group; each later node must match it, e.g. a devices
                // node followed by a node in another view gives true then false and fails.
                if (!initialized)
                {
                    mode = currMode;
                    initialized = true;
                }
                else
                {
                    if (currMode != mode)
                        throw new TestFailedException(Strings.Error_ObjectsInDifferentStructuredViews);
                }
                // Nodes keep the configured order, ObjectPath_0 first.
                selection.Add(node);
            }

            // The selection is replaced in one assignment after every path has resolved, so a
            // failure earlier leaves the previous selection untouched.
            project.SelectedSVNodes = selection.ToArray();
        }

        static void ValidateParameters(ITestAction action, ITestCaseInputArguments inputArgs, out string[] stsObjectsToSelect)
        {
            // NumObjects is a required integer setting; its value sets how many path settings are
            // read.
            int iNumObjects = Helpers.Configuration.GetIntParameterValue(action, "NumObjects", true);

            // Zero is turned into null, which Execute treats as clearing the selection.
            if (0 == iNumObjects)
            {
                stsObjectsToSelect = null;
                return;
            }

            stsObjectsToSelect = new string[iNumObjects];

            for (int i = 0; i < iNumObjects; i++)
            {
                // The setting names are zero-based, so NumObjects 2 reads ObjectPath_0 and
                // ObjectPath_1.
                string stParameteName = string.Format("ObjectPath_{0}", i);
                // Each path setting is required, so a missing ObjectPath_i is an error while
                // reading.
                string stValue = Helpers.Configuration.GetStringParameterValue(action, stParameteName, true);
                stsObjectsToSelect[i] = Helpers.Arguments.SubstitutePlaceHolders(stValue, inputArgs, stParameteName);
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
            ITestConfigurationHelper2 configHelper2 = Helpers.Configuration as ITestConfigurationHelper2;

            List<IMessage> messages = new List<IMessage>();
            IConfigurationMessage oMessage;
            // The path settings are checked only when NumObjects itself is valid, since their
            // count comes from its value.
            if (configHelper2.ValidateIntParameterValue(action, "NumObjects", true, true, out oMessage))
            {
                // The count is read straight from the action's test data, after validation has
                // accepted it.
                int iNumObjects = Helpers.CreateTestDataAccess(action).ReadInt("NumObjects");
                // A count of zero or less means no path settings are expected or checked.
                if (iNumObjects > 0)
                {
                    for (int i = 0; i < iNumObjects; i++)
                    {
                        string stParameteName = string.Format("ObjectPath_{0}", i);
                        if (!configHelper2.ValidateStringParameterValue(action, stParameteName, true, out oMessage))
                            messages.Add(oMessage);
                    }
                }
            }
            else
            {
                // An invalid NumObjects yields only its own message; no path settings are checked
                // then.
                messages.Add(oMessage);
            }
            // An empty list means the configuration is valid.
            return messages;
        }

        /// <summary>
        /// Descriptions of the configuration entries of a test action.
        /// </summary>
        public static readonly ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions =
            new ITestConfigurationEntryDescription[] {
					new TestConfigurationEntryDescription("NumObjects", Strings.Description_CFG_NUMBER_OF_OBJECT_PATH),
                };
        #endregion
    }
}
