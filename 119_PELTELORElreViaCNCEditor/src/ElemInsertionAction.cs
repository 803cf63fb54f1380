/*
 * Undo/redo action for inserting one table node as a root node at a fixed index of the tree table
 * model. Redo inserts the node, subscribes the modification handler, raises the insert callback,
 * assigns geometry info and refreshes rows from that index to ChildCount-1. Undo removes the node,
 * unsubscribes the handler and raises the removal callback. The same node object is kept across
 * calls, so repeated undo and redo reinsert that one instance.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.CNCEditor {
    internal class ElemInsertionAction : IUndoRedoAction {

        private int                    m_iNr;
        private TableNode              m_node;
        private DefaultTreeTableModel  m_model;
        private Proc2<int, int>        m_refreshElems;
        private Proc1<ElemArgs>        m_onElemInserted;
        private Proc1<ElemArgs>        m_onElemRemoved;
        private Fun1<int, IGeoInfo>    m_getGI;
        private NodeChangeEvent        m_handleElemModification;

        public ElemInsertionAction(int iNr, TableNode n, DefaultTreeTableModel model, 
                                   Proc2<int, int> refreshElems,
                                   Proc1<ElemArgs> onElemInserted,
                                   Proc1<ElemArgs> onElemRemoved,
                                   Fun1<int, IGeoInfo> getGI,
                                   NodeChangeEvent handleElemModification) {
            m_iNr          = iNr;
            m_node         = n;
            m_model        = model;
            m_refreshElems = refreshElems;
            m_onElemInserted = onElemInserted;
            m_onElemRemoved  = onElemRemoved;
            m_getGI          = getGI;
            m_handleElemModification = handleElemModification;
        }


        /// <summary>
        /// Refresh starts one row before the removed index, clamped to 0 for the first row, e.g.
        /// m_iNr 3 refreshes from row 2 and m_iNr 0 from row 0.
        /// </summary>
        public void Undo() {
            m_model.RemoveRootNode(m_iNr);
            m_node.Changed -= m_handleElemModification;
            m_onElemRemoved(new ElemArgs(m_iNr, m_node.Elem));
            m_refreshElems(Math.Max(0, m_iNr-1), m_model.Sentinel.ChildCount-1);
        }


        public void Redo() {
            m_model.InsertRootNode(m_iNr, m_node);
            m_node.Changed += m_handleElemModification;
            m_onElemInserted(new ElemArgs(m_iNr, m_node.Elem));
            // GeoInfo is requested only after the node sits at m_iNr and the insert callback has
            // run.
            m_node.GeoInfo = m_getGI(m_iNr);
            m_refreshElems(m_iNr, m_model.Sentinel.ChildCount-1);
        }

        /// <summary>
        /// Returns false, so each insertion stays a separate undo step.
        /// </summary>
        public bool Merge(IUndoRedoAction action) {
            return false;
        }

    }
}
