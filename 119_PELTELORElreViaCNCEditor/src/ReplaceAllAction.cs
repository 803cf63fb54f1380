/*
 * Undo/redo action that replaces every table row at once with one of two stored element lists.
 * Both directions call DoReplace. It clears the root nodes and builds a TableNode for each element
 * with the modification handler attached. It re-appends the former last root node, notifies with
 * index -1, assigns GeoInfo row by row, refreshes all rows and adjusts the columns.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.CNCEditor {
    internal class ReplaceAllAction : IUndoRedoAction {

        private DefaultTreeTableModel   m_model;
        private TableNodeParams         m_params;
        private IEnumerable<ITableElem> m_oldElems;
        private IEnumerable<ITableElem> m_newElems;
        private Proc2 <int, int>        m_refreshElems;
        private Proc1 <ElemArgs>        m_onReplaceAll;
        private Fun1  <int, IGeoInfo>   m_getGI;
        private NodeChangeEvent         m_handleElemModification;
        private Proc0                   m_adjustCols;


        public ReplaceAllAction(
            DefaultTreeTableModel   model,
            TableNodeParams         ps,
            IEnumerable<ITableElem> oldElems,
            IEnumerable<ITableElem> newElems,
            Proc2 <int, int>        refreshElems,
            Proc1 <ElemArgs>        onReplaceAll,
            Fun1  <int, IGeoInfo>   getGI,
            NodeChangeEvent         handleElemModification,
            Proc0                   adjustCols
            ) {
            m_model       = model;
            m_params      = ps;
            m_oldElems    = oldElems;
            m_newElems    = newElems;
            m_refreshElems = refreshElems;
            m_onReplaceAll = onReplaceAll;
            m_getGI        = getGI;
            m_handleElemModification = handleElemModification;
            m_adjustCols             = adjustCols;
        }


        public void Undo() {
            DoReplace(m_oldElems);
        }

        public void Redo() {
            DoReplace(m_newElems);
        }


        private void DoReplace(IEnumerable<ITableElem> elems) {
            // The last root node is saved before clearing and appended again after the new rows,
            // so it stays last.
            int nSentinelIndex = m_model.Sentinel.ChildCount-1;
            ITreeTableNode sentinel = m_model.Sentinel.GetChild(nSentinelIndex);
            m_model.ClearRootNodes();
            // One GeoInfo instance is shared by all new nodes until the loop below gives each row
            // its own.
            GeoInfo gi = new GeoInfo((short) 100, MathU.V3(0,0,0), MathU.V3(0,0,0));
            foreach (ITableElem e in elems) {
                TableNode n = new TableNode(m_params, e, gi);
                n.Changed += m_handleElemModification;
                m_model.AddRootNode(n);
            }
            m_model.AddRootNode(sentinel);
            // ElemArgs gets -1 instead of a row index.
            m_onReplaceAll(new ElemArgs(-1));
            
            int     i=0;
            TableNode node;
            // The loop stops before the last child, so the re-appended node is never cast to
            // TableNode, e.g. three elements give ChildCount 4 and rows 0..2.
            while (i<m_model.Sentinel.ChildCount-1)  {
                node = (TableNode) m_model.Sentinel.GetChild(i);
                node.GeoInfo = m_getGI(i);
                i++;
            } 
            m_refreshElems(0, m_model.Sentinel.ChildCount-1);
            m_adjustCols();
        }


        public bool Merge(IUndoRedoAction action) {
            return false;
        }
    }
}
