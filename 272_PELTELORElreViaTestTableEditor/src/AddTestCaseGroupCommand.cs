/*
 * Command that adds a new test case group, named with the unnamed-group string, either inside
 * another group or directly to the test table. The target position arrives as the only batch
 * argument, usually produced by CreateBatchArguments in the base class from the current selection.
 * ExecuteBatch validates the argument, creates the group through the environment, then applies an
 * AddTestCaseGroupAction and hands it to the editor's undo manager.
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
    /// Adds a test case group to another test case group or the test table.
    /// </summary>
    [AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_cmd_add_test_case_group.htm")]
    [TypeGuid("{CE772B11-B666-4571-BED8-00BF36E24D8C}")]
    public class AddTestCaseGroupCommand : AddTCOGCommand, IStandardCommand
    {
        public static System.Guid CommandGuid
        {
            // The GUID comes from this class's TypeGuid attribute by reflection; removing the
            // attribute makes the [0] index throw.
            get { return ((TypeGuidAttribute)typeof(AddTestCaseGroupCommand).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid; }
        }

        /// <summary>
        /// Addresses the command in batch form as "TestTable" followed by "AddTestCaseGroup".
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "TestTable", "AddTestCaseGroup" };

        public string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }

        public string Description
        {
            get { return Strings.AddATestCaseGroupToAnOtherTestCaseGroupOrTheTestTable; }
        }

        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        public string Name
        {
            get { return Strings.AddTestCaseGroup; }
        }

        public Icon SmallIcon
        {
            get { return Resources.TestCaseGroup; }
        }

        public string ToolTipText
        {
            get { return Description; }
        }

        public void ExecuteBatch(string[] arguments)
        {
            // One argument is required and allowed; for example two arguments raise
            // BatchTooManyArgumentsException with expected count 1.
            if (arguments == null || arguments.Length < 1)
                throw new BatchTooFewArgumentsException(arguments, arguments.Length, 1);
            if (arguments.Length > 1)
                throw new BatchTooManyArgumentsException(arguments, arguments.Length, 1);
            var editor = UiHelper.Editor;
            // If no editor is active, the command returns quietly instead of failing.
            if (editor == null)
                return;
            long lPosition;
            // A non-numeric position string raises the wrong-type exception for argument index 0.
            if (!long.TryParse(arguments[0], out lPosition))
                throw new BatchWrongArgumentTypeException(arguments, 0, Strings.Long);
            var testCaseGroup = APEnvironment.CreateTestCaseGroup();
            testCaseGroup.Name = Strings.UnnamedTestCaseGroup;
            var action = new AddTestCaseGroupAction(editor, lPosition, testCaseGroup);
            // The action is applied first and only then stored, so a later undo reverses a change
            // that really happened.
            action.Redo();
            editor.UndoManager.AddAction(action);
        }
    }
}
