/*
 * Command that adds a new test case, named with the unnamed-test-case string, to the group or
 * table whose position is passed as its single batch argument. The argument normally comes from
 * CreateBatchArguments in the base class. ExecuteBatch checks the argument count and type, builds
 * an AddTestCaseAction, applies it at once with Redo and then registers it with the editor's undo
 * manager.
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
    /// Adds a test case to a test case group.
    /// </summary>
    [AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_cmd_add_test_case_table_editor.htm")]
    [TypeGuid("{5580543C-AB83-4BE9-9FE0-32685D98DB8D}")]
    public class AddTestCaseCommand : AddTCOGCommand, IStandardCommand
    {
        public static System.Guid CommandGuid
        {
            // The command's identity is read by reflection from the TypeGuid attribute on this
            // class, so the attribute must stay on the class.
            get { return ((TypeGuidAttribute)typeof(AddTestCaseCommand).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid; }
        }

        /// <summary>
        /// Batch path under which this command is addressed: the category "TestTable" and the verb
        /// "AddTestCase".
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "TestTable", "AddTestCase" };

        public string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }

        public string Description
        {
            get { return Strings.AddATestCaseToTheTestCaseGroupOrTheTestTable; }
        }

        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        public string Name
        {
            get { return Strings.AddTestCase; }
        }

        public Icon SmallIcon
        {
            get { return Resources.TestCase; }
        }

        public string ToolTipText
        {
            get { return Description; }
        }

        public void ExecuteBatch(string[] arguments)
        {
            // Exactly one argument, the target position, is accepted: zero arguments or two or
            // more raise the matching batch exceptions.
            if (arguments == null || arguments.Length < 1)
                throw new BatchTooFewArgumentsException(arguments, arguments.Length, 1);
            if (arguments.Length > 1)
                throw new BatchTooManyArgumentsException(arguments, arguments.Length, 1);
            var editor = UiHelper.Editor;
            // Without an open editor the command silently does nothing, after the count checks but
            // before the position is parsed.
            if (editor == null)
                return;
            long lPosition;
            // The position must parse as a long; for example "abc" raises the wrong-type exception
            // for argument 0.
            if (!long.TryParse(arguments[0], out lPosition))
                throw new BatchWrongArgumentTypeException(arguments, 0, Strings.Long);
            var testCase = APEnvironment.CreateTestCase();
            testCase.Name = Strings.UnnamedTestCase;
            var action = new AddTestCaseAction(editor, lPosition, testCase);
            // Redo performs the insertion. The action is then recorded, so the undo manager only
            // receives an action that has already been applied.
            action.Redo();
            editor.UndoManager.AddAction(action);
        }
    }
}
