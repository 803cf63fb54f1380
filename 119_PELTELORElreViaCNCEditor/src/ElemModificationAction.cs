/*
 * An undoable change of the element held by one row. Redo sets the new element and Undo the old
 * one. Each then raises the modified event, reloads the node's geo info through the callback and
 * refreshes the row and its neighbours.
 */
namespace PELTELOR.ElreVia.CNCEditor
{
	using PELTELOR.ElreVia.CNCFBInstance;
	using PELTELOR.ElreVia.Controls.Controls;
	using PELTELOR.ElreVia.Utilities;

	internal class ElemModificationAction : IUndoRedoAction
	{
		public ElemModificationAction
		( int iNr, TableNode n, ITableElem teNew
		, Proc1<int> refreshElem
		, Proc1<ElemArgs> onElemModified
		, Fun1<int, IGeoInfo> getGI)
		{
			m_iNr = iNr;
			m_node = n;
			// The old element is captured here, so the action must be built before the node is
			// changed.
			m_elemOld = n.Elem;
			m_elemNew = teNew;
			m_refreshElem = refreshElem;
			m_onElemModified = onElemModified;
			m_getGI = getGI;
		}

		public void Undo()
		{
			m_node.Elem = m_elemOld;
			m_onElemModified (new ElemArgs (m_iNr, m_node.Elem));
			// Geo info is fetched after the event, so it reflects whatever handlers of the event
			// did to the source object.
			m_node.GeoInfo = m_getGI (m_iNr);
			m_refreshElem (m_iNr);
		}

		public void Redo()
		{
			m_node.Elem = m_elemNew;
			m_onElemModified (new ElemArgs (m_iNr, m_node.Elem));
			m_node.GeoInfo = m_getGI (m_iNr);
			m_refreshElem (m_iNr);
		}

		public bool Merge(IUndoRedoAction action)
		{
			ElemModificationAction ema = action as ElemModificationAction;
			if (ema != null)
			{
				// Merging two edits of the same node keeps this action's old element and takes the
				// later new one, so one Undo returns to the state before both.
				if (ema.m_node == m_node)
				{
					m_elemNew = ema.m_elemNew;
					return true;
				}
			}
			return false;
		}

		private int m_iNr;
		private TableNode m_node;
		private ITableElem m_elemOld;
		private ITableElem m_elemNew;
		Proc1<int> m_refreshElem;
		Proc1<ElemArgs> m_onElemModified;
		Fun1<int, IGeoInfo> m_getGI;
	}
}
