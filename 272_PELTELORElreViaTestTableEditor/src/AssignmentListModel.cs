/*
 * Builds a two-column tree-table model (variable, value) from an assignment list and writes it
 * back to a list on request. A private list of assignment nodes mirrors the root nodes of the
 * underlying model index for index, and every add, insert and remove updates both in the same
 * order. The constructor turns each assignment into cell data through a shared visitor singleton.
 * Save copies the node data back in row order through ApplyDataList.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.TestTableObject;

namespace PELTELOR.ElreVia.TestTableEditor
{
    internal class AssignmentListModel : AbstractTreeTableModel
    {
        private TestTableEditor _editor;
        private long _position;
        /// <summary>
        /// Holds the same nodes, in the same order, as the underlying model's root nodes, so an
        /// index passed to InsertNode, RemoveNode or UpdateNode means the same row in both.
        /// </summary>
        private List<AssignmentNode> _children;
        public readonly bool IsGlobalInfo;

        public AssignmentListModel(TestTableEditor editor, IAssignmentList assigns, bool bGlobalInfo)
        {
            _editor = editor;
            this.IsGlobalInfo = bGlobalInfo;
            UnderlyingModel.AddColumn(Strings.Variable, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString,
                new TableView.VariableTTVEditor(_editor, true), true);
            UnderlyingModel.AddColumn(Strings.Value, HorizontalAlignment.Left, AssignValueTTVRenderer.Singleton, TextBoxTreeTableViewEditor.TextBox, true);
            if (assigns != null)
            {
                _position = assigns.Position;
                _children = new List<AssignmentNode>(assigns.Count);
                // The generator is shared, and its CellData holds only the result of the last
                // Accept, so it is read right after each visit and before the next one; the "as"
                // cast passes null when the data is not InputCellData.
                CellDataGenerator cdg = CellDataGenerator.Singleton;
                foreach (IAssignment assign in assigns)
                {
                    assign.Accept(cdg);
                    AddNode(assign.Position, cdg.CellData as InputCellData);
                }
            }
            else
            {
                // With no source list the model starts with no rows, and Position keeps its
                // default of 0.
                _children = new List<AssignmentNode>();
            }
        }

        internal long Position
        {
            get
            {
                return _position;
            }
        }

        internal TestTableEditor Editor
        {
            get
            {
                return _editor;
            }
        }

        internal void AddNodeWithoutObject()
        {
            // Appends an empty row at position 0, for a row that has no assignment object behind
            // it yet.
            AddNode(0, new InputCellData());
        }

        internal void AddNode(long nPosition, InputCellData data)
        {
            AssignmentNode assign = new AssignmentNode(this, nPosition, data);
            _children.Add(assign);
            UnderlyingModel.AddRootNode(assign);
        }

        internal void InsertNode(int nIndex, long nPosition, InputCellData data)
        {
            AssignmentNode assign = new AssignmentNode(this, nPosition, data);
            _children.Insert(nIndex, assign);
            UnderlyingModel.InsertRootNode(nIndex, assign);
        }

        internal void RemoveNode(int nIndex)
        {
            _children.RemoveAt(nIndex);
            UnderlyingModel.RemoveRootNode(nIndex);
        }

        internal void UpdateNode(int nIndex, InputCellData data)
        {
            // The node is read from the underlying model's root rather than from _children, which
            // only works while the two stay aligned; the change event then tells views to redraw
            // row nIndex.
            AssignmentNode assign = Sentinel.GetChild(nIndex) as AssignmentNode;
            assign.Data = data;
            RaiseChanged(new TreeTableModelEventArgs(null, nIndex, assign));
        }

        internal void Save(IAssignmentList assigns)
        {
            // Data is collected in row order, so after InsertNode(0, ...) the inserted data comes
            // first in the list passed to ApplyDataList.
            List<InputCellData> dataList = new List<InputCellData>(_children.Count);
            foreach (AssignmentNode child in _children)
            {
                dataList.Add(child.Data);
            }
            assigns.ApplyDataList(dataList);
        }
    }
}
