/*
 * Command that inserts a new test step before the selected test step, or adds one when the virtual
 * step row is selected. CreateBatchArguments encodes the selection as either one position or
 * "virtual" plus the parent's position. ExecuteBatch decodes the same format. A real position
 * produces an InsertTestStepAction, and the virtual form produces an AddTestStepAction at the
 * parent. The chosen action is applied and then registered with the editor's undo manager.
 */
using System.Drawing;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.TestTableEditor.Properties;
using PELTELOR.ElreVia.TestTableEditor.TableView;

namespace PELTELOR.ElreVia.TestTableEditor
{
    /// <summary>
    /// Inserts a test step.
    /// </summary>
    [AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_cmd_insert_test_step.htm")]
    [TypeGuid("{3178EA13-2EFA-4FC3-B50C-66C3DD222CA4}")]
    public class InsertTestStepCommand : AbstractElementCommand, IStandardCommand
    {
        public static System.Guid CommandGuid
        {
            // Reads this command's GUID from its TypeGuid attribute.
            get { return ((TypeGuidAttribute)typeof(InsertTestStepCommand).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid; }
        }

        /// <summary>
        /// Batch address: "TestTable" with the verb "InsertTestStep".
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "TestTable", "InsertTestStep" };

        public string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }

        public string Description
        {
            get { return Strings.InsertATestStepBeforeAnotherTestStep; }
        }

        public bool Enabled
        {
            get
            {
                var node = UiHelper.SelectedNodeOnTableView;
                // Enabled accepts the same two node kinds that CreateBatchArguments encodes, so an
                // enabled command always yields arguments.
                return node != null && (node is TestStepNode || node is VirtualTestStepNode);
            }
        }

        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        public string Name
        {
            get { return Strings.InsertTestStep; }
        }

        public Icon SmallIcon
        {
            get { return Resources.Action; }
        }

        public string ToolTipText
        {
            get { return Description; }
        }

        public string[] CreateBatchArguments()
        {
            var node = UiHelper.SelectedNodeOnTableView;
            if (node != null)
            {
                if (node is TestStepNode)
                {
                    return new[] { node.Position.ToString() };
                }
                if (node is VirtualTestStepNode)
                {
                    // A virtual step row has no position; the parent's position is passed behind
                    // the "virtual" marker.
                    var parent = CommandHelper.GetParentOfNode(node);
                    return new[] { "virtual", parent.ToString() };
                }
            }
            return new string[0];
        }

        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null || arguments.Length < 1)
                throw new BatchTooFewArgumentsException(arguments, arguments.Length, 1);
            // The first argument decides the format. With "virtual" up to two arguments are
            // allowed, otherwise only one.
            var virt = arguments[0] == "virtual";
            if (virt)
            {
                if (arguments.Length > 2)
                    throw new BatchTooManyArgumentsException(arguments, arguments.Length, 2);
            }
            else if (arguments.Length > 1)
                throw new BatchTooManyArgumentsException(arguments, arguments.Length, 1);
            var editor = UiHelper.Editor;
            if (editor == null)
                return;
            long lPosition;
            // The position is argument 1 in virtual form and argument 0 otherwise. For example,
            // ["virtual", "12"] parses 12 and adds a step at position 12, while ["7"] inserts
            // before the step at position 7.
            if (!long.TryParse(arguments[virt ? 1 : 0], out lPosition))
                throw new BatchWrongArgumentTypeException(arguments, virt ? 1 : 0, Strings.Long);
            var newestStep = APEnvironment.CreateTestStep();

            IUndoableAction action;
            if (virt)
            {
                action = new AddTestStepAction(editor, lPosition, newestStep);
            }
            else
            {
                action = new InsertTestStepAction(editor, lPosition, newestStep);
            }
            // The action is applied before it is recorded, so undo always reverses a performed
            // change.
            action.Redo();
            editor.UndoManager.AddAction(action);
        }
    }
}
