/*
 * Defines the flat nodes the tree-table model holds. TableNode wraps one element with its geo
 * info, and EmptyNode is the trailing row. Both read the column config and parent from a shared
 * TableNodeParams and have no children. Cell edits don't change a node directly.
 * TableNode.SetValue asks the column for a new element and raises Changed with its row index, and
 * EmptyNode raises Changed with the chosen type.
 */
namespace PELTELOR.ElreVia.CNCEditor
{
	using PELTELOR.ElreVia.Controls.Controls;

	internal class TableNodeParams
	{
		public TableNodeParams(IColumnConfig cc, ITreeTableNode parent)
		{
			m_cc = cc;
			m_parent = parent;
		}

		public IColumnConfig m_cc;
		public ITreeTableNode m_parent;
	}

	internal class TableNode : PELTELOR.ElreVia.Controls.Controls.ITreeTableNode
	{
		public TableNode(TableNodeParams ps, ITableElem elem, IGeoInfo gi)
		{
			m_params = ps;
			m_elem = elem;
			m_gi = gi;
		}

		public ITableElem Elem
		{
			get { return m_elem; }
			set { m_elem = value; }
		}

		public IGeoInfo GeoInfo
		{
			set { m_gi = value; }
			get { return m_gi; }
		}

		public event NodeChangeEvent Changed;

        #region ITreeTableNode Members
        public int ChildCount
		{
			get { return 0; }
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			return null;
		}

		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		public object GetValue(int nColumnIndex)
		{
			// The row index is asked of the parent on each call rather than stored, so it stays
			// correct after insertions and removals.
			int iNr = this.Parent.GetIndex (this);
            IColDesc colDesc = this.GetColDesc(nColumnIndex);
            return colDesc.Read(iNr, m_elem, m_gi);
		}

		public bool HasChildren
		{
			get { return false; }
		}

		public bool IsEditable(int nColumnIndex)
		{
			IColDesc cd = this.GetColDesc (nColumnIndex);
            // A cell is editable only if its column applies to this element and is writable given
            // its geo info.
            return cd.IsApplicable(m_elem) && cd.IsWritable(m_elem, m_gi);
		}

		public ITreeTableNode Parent
		{
			get { return m_params.m_parent; }
		}

		public void SetValue(int nColumnIndex, object value)
		{
			IColDesc cd = this.GetColDesc(nColumnIndex);
			ITableElem newElem = cd.Change (m_elem, m_gi, value);
			// A null result from Change means the value was rejected, and nothing is raised.
			if ((newElem != null) && (Changed != null))
				Changed (this.Parent.GetIndex (this), this, newElem);
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}
        #endregion

        #region members
        public IColDesc GetColDesc(int nColumnIndex)
		{
			return m_params.m_cc.GetVisibleDescription (nColumnIndex);
		}

		private TableNodeParams m_params;

		private ITableElem m_elem;
		private IGeoInfo m_gi;
        #endregion
	}

	internal class EmptyNode : PELTELOR.ElreVia.Controls.Controls.ITreeTableNode
	{
		public EmptyNode(TableNodeParams ps)
		{
			m_params = ps;
		}

		public event EmptyNodeChangeEvent Changed;

		public int ChildCount
		{
			get { return 0; }
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			return null;
		}

		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		public object GetValue(int nColumnIndex)
		{
			IColDesc cd = this.GetColDesc(nColumnIndex);
			// The type column shows EMPTY as an int; every other column shows an empty string.
			if (cd is CDType)
				return (int)TableElemType.EMPTY;
			else
				return "";
		}

		public bool HasChildren
		{
			get { return false; }
		}

		public bool IsEditable(int nColumnIndex)
		{
			IColDesc cd = this.GetColDesc (nColumnIndex);
			// Only the type column can be edited in the empty row.
			return cd is CDType;
		}

		public ITreeTableNode Parent
		{
			get { return m_params.m_parent; }
		}

		public void SetValue(int nColumnIndex, object value)
		{
			// The value is unboxed as int and then converted, so the editor must supply a boxed
			// int.
			TableElemType t = (TableElemType)(int)value;
			// Choosing EMPTY does nothing.
			if ((t != TableElemType.EMPTY) && (Changed != null))
			{
				Changed (this, t);
			}
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}

		public IColDesc GetColDesc(int nColumnIndex)
		{
			return m_params.m_cc.GetVisibleDescription(nColumnIndex);
		}

		private TableNodeParams m_params;
	}
}
