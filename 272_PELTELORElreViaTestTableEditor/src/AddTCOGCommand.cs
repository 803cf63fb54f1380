/*
 * Shared enabled check and batch arguments for commands that add a test case or a test case group.
 * Both read the selection from the active table view through GetSelectedNode. The command is
 * enabled only when a whole test case group row is selected, or when nothing is selected in the
 * space below the last row. CreateBatchArguments then returns one position string, using the table
 * model's own position in the second case.
 */
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.TestTableEditor.TableView;

namespace PELTELOR.ElreVia.TestTableEditor
{
    /// <summary>
    /// Abstract implemenation of add test case or test case group command.
    /// </summary>
    public abstract class AddTCOGCommand : AbstractElementCommand
    {
        public bool Enabled
        {
            get
            {
                var view = UiHelper.TableView;
                if (view == null)
                    return false;
                TableColumn tc;
                int nOffset;
                var node = view.GetSelectedNode(out tc, out nOffset);
                // No node with offset zero is the empty area under the rows, which adds to the
                // table itself; any other offset disables the command.
                if (node == null)
                    return nOffset == 0; // in space below last row
                // tc must be null: a selected column inside the group row does not count as
                // selecting the group.
                return tc == null && node is TestCaseGroupNode;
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
                if (node == null)
                {
                    if (nOffset == 0)
                        return new[] { view.Model.Position.ToString() };
                }
                else if (tc == null && node is TestCaseGroupNode)
                {
                    return new[] { node.Position.ToString() };
                }
            }
            // Any selection that Enabled rejects gives an empty argument list.
            return new string[0];
        }
    }
}
