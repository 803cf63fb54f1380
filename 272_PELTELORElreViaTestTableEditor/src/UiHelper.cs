/*
 * Finds the focused test table editor and table view through UIHelper, and exposes the node
 * selected in that view.
 */
using PELTELOR.ElreVia.TestTableEditor.TableView;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.TestTableEditor
{
    internal static class UiHelper
    {
        public static TestTableEditor Editor { get { return UIHelper.GetFirstFocusedUiElement<TestTableEditor>(); } }

        public static TestTableTableView TableView { get { return UIHelper.GetFirstFocusedUiElement<TestTableTableView>(); } }

        public static AbstractNode SelectedNodeOnTableView
        {
            get
            {
                var testTableView = TableView;
                if (testTableView != null)
                {
                    TableColumn col;
                    AbstractNode node = testTableView.GetSelectedNode(out col);
                    // When GetSelectedNode also reports a column, the property yields null instead
                    // of the node.
                    if (node != null && col == null)
                    {
                        return node;
                    }
                }
                return null;
            }
        }
    }
}
