/*
 * Command that appends a new test step to the test case currently selected in the table view.
 * Enabled and CreateBatchArguments both look at UiHelper.SelectedNodeOnTableView and accept only a
 * TestCaseNode. The batch argument is that test case's position. ExecuteBatch parses the position
 * back, applies an AddTestStepAction for a freshly created step and registers it for undo.
 */
using System.Drawing;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.TestTableEditor.Properties;
using PELTELOR.ElreVia.TestTableEditor.TableView;

namespace PELTELOR.ElreVia.TestTableEditor
{
    /// <summary>
    /// Adds a test step.
    /// </summary>
    [AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_cmd_add_test_step.htm")]
    [TypeGuid("{C68DADB4-3A39-488F-9276-D8C353742FA8}")]
    public class AddTestStepCommand : AbstractElementCommand, IStandardCommand
    {
        public static System.Guid CommandGuid
        {
            // Reads the command GUID from the TypeGuid attribute declared on this class.
            get { return ((TypeGuidAttribute)typeof(AddTestStepCommand).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid; }
        }

        /// <summary>
        /// Batch address: category "TestTable", verb "AddTestStep".
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "TestTable", "AddTestStep" };

        public string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }

        public string[] CreateBatchArguments()
        {
            // Only a selected test case yields an argument, its position as a string. Any other
            // selection, or none, yields an empty array.
            var node = UiHelper.SelectedNodeOnTableView;
            if (node != null && node is TestCaseNode)
            {
                return new[] { node.Position.ToString() };
            }
            return new string[0];
        }

        public void ExecuteBatch(string[] arguments)
        {
            // One position argument is required; zero or more than one is rejected before the
            // editor is consulted.
            if (arguments == null || arguments.Length < 1)
                throw new BatchTooFewArgumentsException(arguments, arguments.Length, 1);
            if (arguments.Length > 1)
                throw new BatchTooManyArgumentsException(arguments, arguments.Length, 1);
            var editor = UiHelper.Editor;
            if (editor == null)
                return;
            long lPosition;
            // Unlike the other add commands, the expected type in the error is the literal text
            // "long", not a localized string.
            if (!long.TryParse(arguments[0], out lPosition))
                throw new BatchWrongArgumentTypeException(arguments, 0, "long");
            // The step is created from the environment without setting a name. The action is
            // applied by Redo and then recorded in the editor's undo manager.
            var action = new AddTestStepAction(editor, lPosition, APEnvironment.CreateTestStep());
            action.Redo();
            editor.UndoManager.AddAction(action);
        }

        #region IStandardCommand Members

        public bool Enabled
        {
            get
            {
                // Enabled uses the same TestCaseNode test as CreateBatchArguments, so an enabled
                // command always has a position argument.
                var node = UiHelper.SelectedNodeOnTableView;
                return node != null && node is TestCaseNode;
            }
        }

        public string Description
        {
            get { return Strings.AddATestStepToTheTestCase; }
        }

        public string Name
        {
            get { return Strings.AddTestStep; }
        }

        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        public Icon SmallIcon
        {
            get { return Resources.Action; }
        }

        public string ToolTipText
        {
            get { return Description; }
        }

        #endregion
    }
}
