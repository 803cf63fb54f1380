/*
 * Shared enabled check and batch arguments for commands that insert a test case or test case group
 * at the selected row. The command is enabled for a selected test case, test case group or virtual
 * test case row. For a real row the argument is its position. For a virtual row it is the pair
 * "virtual" and the parent position, since that row has no position of its own.
 */
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.TestTableEditor.TableView;

namespace PELTELOR.ElreVia.TestTableEditor
{
    /// <summary>
    /// Abstract implementation of insert test case or test case group command.
    /// </summary>
    public abstract class InsertTCOGCommand : AbstractElementCommand
    {
        public bool Enabled
        {
            get
            {
                var node = UiHelper.SelectedNodeOnTableView;
                // Unlike the add commands, the column part of the selection is not checked here,
                // so a selected cell in one of these rows also enables the command.
                return node != null && (node is TestCaseNode || node is TestCaseGroupNode || node is VirtualTestCaseNode);
            }
        }

        public string[] CreateBatchArguments()
        {
            var view = UiHelper.TableView;
            if (view != null)
            {
                TableColumn tc;
                int nOffset;
                var node = view.GetSelectedNode(out tc, out nOffset);
                if (node != null)
                {
                    if (node is TestCaseGroupNode || node is TestCaseNode)
                    {
                        return new[] { node.Position.ToString() };
                    }
                    if (node is VirtualTestCaseNode)
                    {
                        var parent = CommandHelper.GetParentOfNode(node);
                        // The "virtual" marker tells the executing command to read the parent's
                        // position from the second argument.
                        return new[] { "virtual", parent.ToString() };
                    }
                }
            }
            return new string[0];
        }
    }
}
