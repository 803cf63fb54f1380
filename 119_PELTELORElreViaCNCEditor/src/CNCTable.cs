/*
 * A Windows Forms control that shows a list of table elements as flat rows of a tree-table view:
 * one root node per element, plus a trailing empty row whose type cell is used to request
 * appending a new element. BuildModel must run before Reload, because Reload clears and fills the
 * model that BuildModel creates. Reload takes its data from the object returned by the callback it
 * is given. Cell edits, insertions, removals and bulk replacements are each wrapped in an
 * undo/redo action, run at once and recorded by the undo manager. These actions call back into
 * this control to refresh rows, look up geometry info and raise the matching public events.
 */
namespace PELTELOR.ElreVia.CNCEditor
{
	using System.Collections.Generic;
	using System.Windows.Forms;
	using System.Diagnostics;
	using PELTELOR.ElreVia.Controls.Controls;
	using PELTELOR.ElreVia.Utilities;

	internal class CNCTable : System.Windows.Forms.UserControl
    {
        public CNCTable()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Selection changes in the view are forwarded as SelectionChanged, carrying the single
			// selected row or -1.
			m_ttv.SelectionChanged += new System.EventHandler(this.TTV_SelChanged);

			m_getObj = null;
			m_model = null;
			// Starts with no column config and no parent; BuildModel fills both in. Every node
			// holds this same instance, so later updates reach all nodes at once.
			m_params = new TableNodeParams(null, null);
			m_udm = new UndoRedo();
		}

        #region public methods
        /// <summary>
        /// True only once Reload has stored a callback.
        /// </summary>
        public bool Initialized
		{
			get { return (m_getObj != null); }
		}

		/// <summary>
		/// Builds a fresh model with one column per entry of the column config created from
		/// tableCols. If the view already shows a model, its root nodes, including the trailing
		/// empty row, are moved into the new one, so existing rows survive a column change.
		/// </summary>
		public void BuildModel(List<int> tableCols)	// lazy dimensioning
		{
			m_model = new DefaultTreeTableModel();
			m_params.m_cc = new ColumnConfig(tableCols);
			// Nodes find their own row index by asking this parent, so it must be the sentinel of
			// the model the view displays.
			m_params.m_parent = m_model.Sentinel;

			foreach (IColDesc cd in (ColumnConfig)m_params.m_cc)
				m_model.AddColumn(
					cd.Name,
					HorizontalAlignment.Left,
					cd.GetRenderer(),
					cd.GetEditor(),
					true);

			if (m_ttv.Model != null) // a modell has already been defined
			{   // reuse current root nodes (but need to add some for new columns...)
				ITreeTableNode root_node = m_ttv.Model.Sentinel;
				// Moved nodes share m_params, so they now report the new sentinel as their parent
				// and read cells through the new column config.
				for (int i = 0; i != root_node.ChildCount; i++)
				{
					ITreeTableNode nd = root_node.GetChild (i);
					m_model.AddRootNode (nd);
				}
			}
			m_ttv.Model = m_model;
			AdjustColumnWidth();
		}

		/**
		 * Reload element list from ICNCTableObject; the method returning the ICNCTableObject
		 * must have been given.
		 */
		public void Reload(Fun1<bool, ICNCTableObject> getObj)
		{
			m_model.ClearRootNodes();
			m_getObj = getObj;

			// Element i is paired with Queue[i], so Queue needs at least as many entries as
			// Elements has.
			ICNCTableObject tbo = m_getObj(false);
            int iNr = 0;

            foreach (ITableElem te in tbo.Elements)
            {
				TableNode nd = new TableNode (m_params, te, tbo.Queue [iNr++]);
				nd.Changed += new NodeChangeEvent (this.HandleElemModification);
				m_model.AddRootNode(nd);
            }

			// The empty row is always last; NumElems and ElemEnum subtract one child for it.
			EmptyNode en = new EmptyNode (m_params);
			en.Changed += new EmptyNodeChangeEvent (this.HandleAppendNew);
			m_model.AddRootNode (en);
			// Recorded actions hold references to the nodes just discarded, so the undo history is
			// cleared with them.
			m_udm.Clear();
			AdjustColumnWidth();
		}

		public bool Empty
		{
			get { return this.NumElems == 0; }
		}

		// events
		public event EventT<ElemArgs> ElemModified;
		public event EventT<ElemArgs> ElemInserted;
		public event EventT<ElemArgs> ElemRemoved;
		public event EventT<ElemArgs> AllElemsReplaced;
		public event EventT<ElemArgs> SelectionChanged;
		public event EventT<ElemArgs> InsertionRequested;

		// element accessors
		// number of elements
		public int NumElems
		{
			// Example: 4 root rows give 3 elements. The clamp yields 0 when the model has no rows
			// at all.
			get { return System.Math.Max (0, m_model.Sentinel.ChildCount - 1); }
		}

		// retrieve an element
		public ITableElem GetElem(int iNr)
		{
			// The cast fails for index NumElems, which is the empty row.
			TableNode nd = (TableNode)m_model.Sentinel.GetChild(iNr);
			return nd.Elem;
		}

		// modify an element
		public void ModifyElem(int iNr, ITableElem teNew)
		{
			TableNode nd = (TableNode)m_model.Sentinel.GetChild(iNr);
			// Goes through the same undoable path as a cell edit in the view.
			HandleElemModification (iNr, nd, teNew);
		}

		// insert an element
		public void InsertElem(int iNr, ITableElem teNew, IGeoInfo gi)
		{
			// The geo info is stamped with the target row number before the node is created.
			gi.SOURCELINE_NR = iNr;
			TableNode nd = new TableNode (m_params, teNew, gi);
			HandleElemInsertion (iNr, nd);
		}

		// remove an element
		public void RemoveElem(int iNr)
		{
			this.HandleElemRemoval (iNr);
		}

		// replace all elements
		public void ReplaceAllElems(IEnumerable<ITableElem> newElems)
		{
			this.HandleReplaceAll (newElems);
		}

		// undo/redo
		public IUndoRedo UndoManager
		{
			get { return m_udm; }
		}

		// return enumerator over elements
		public IEnumerable<ITableElem> Elements
		{
			// Enumerates the live model each time it is iterated; it holds no copy.
			get { return new ElemEnum (m_model.Sentinel); }
		}

		// select a row
		public void SelectRow(int iNr)
		{
			// View rows equal element numbers because all nodes are flat roots.
			m_ttv.GetNodeAtRow (iNr).Focus (0);
			m_ttv.GetNodeAtRow (iNr).Selected = true;
			this.OnSelectionChanged (new ElemArgs (iNr));
		}

		// retrieve number of the selected row (if only one selected); -1 otherwise
		public int SelectedRow
		{
			get
			{
				System.Collections.IList selnds = m_ttv.SelectedNodes;
				// MultiSelect is off, so this is 0 or 1 in practice; no selection gives -1.
				if (selnds.Count == 1)
					return ((TreeTableViewNode)selnds [0]).Index;
				else
					return -1;
			}
		}
        #endregion

        #region signal handlers
		// dispatch events
		protected void OnElemModified(ElemArgs e)
		{
			if (ElemModified != null)
				ElemModified (this, e);
		}

		protected void OnElemInserted(ElemArgs e)
		{
			if (ElemInserted != null)
				ElemInserted (this, e);
		}

		protected void OnElemRemoved(ElemArgs e)
		{
			if (ElemRemoved != null)
				ElemRemoved (this, e);
		}

		protected void OnReplaceAll(ElemArgs e)
		{
			if (AllElemsReplaced != null)
				AllElemsReplaced (this, e);
		}

		protected void OnSelectionChanged(ElemArgs e)
		{
			if (SelectionChanged != null)
				SelectionChanged (this, e);
		}

		protected void OnInsertionRequested(ElemArgs e)
		{
			if (InsertionRequested != null)
				InsertionRequested (this, e);
		}

		// event handlers
		private void HandleElemModification(int iNr, TableNode node, ITableElem teNew)
		{
			ElemModificationAction ema = new ElemModificationAction (
				iNr, node, teNew,
				new Proc1<int> (this.RefreshElem),
				new Proc1<ElemArgs> (this.OnElemModified),
				new Fun1<int, IGeoInfo> (this.GetGeoInfo));
			this.PerformAction (ema);
		}

		private void HandleElemInsertion(int iNr, TableNode node)
		{
			// The insertion action receives the model, the refresh, insert and remove callbacks,
			// and the modification handler.
			ElemInsertionAction eia = new ElemInsertionAction (
				iNr, node, m_model,
				new Proc2<int, int> (this.RefreshElems),
				new Proc1<ElemArgs> (this.OnElemInserted),
				new Proc1<ElemArgs> (this.OnElemRemoved),
				new Fun1<int, IGeoInfo> (this.GetGeoInfo),
				new NodeChangeEvent (this.HandleElemModification));
			this.PerformAction (eia);
		}

		private void HandleElemRemoval(int iNr)
		{
			TableNode node = (TableNode)m_model.Sentinel.GetChild(iNr);
			// Removal is built as the insertion action for the existing node, wrapped in
			// InverseAction, with the same callbacks as an insertion.
			ElemInsertionAction eia = new ElemInsertionAction (
				iNr, node, m_model,
				new Proc2<int, int> (this.RefreshElems),
				new Proc1<ElemArgs> (this.OnElemInserted),
				new Proc1<ElemArgs> (this.OnElemRemoved),
				new Fun1<int, IGeoInfo> (this.GetGeoInfo),
				new NodeChangeEvent (this.HandleElemModification));
			this.PerformAction (new InverseAction (eia));
		}

		private void HandleAppendNew(EmptyNode node, TableElemType t)
		{
			// Nothing is inserted here. The row number is NumElems, the position after the last
			// element, and the list changes only if a handler calls InsertElem.
			this.OnInsertionRequested (new ElemArgs (this.NumElems, null, t));
		}

		private void HandleReplaceAll(IEnumerable<ITableElem> newElems)
		{
			ReplaceAllAction ra = new ReplaceAllAction (
				m_model, m_params, new List<ITableElem> (this.Elements), newElems,
				new Proc2<int, int> (this.RefreshElems),
				new Proc1<ElemArgs> (this.OnReplaceAll),
				new Fun1<int, IGeoInfo> (this.GetGeoInfo),
				new NodeChangeEvent (this.HandleElemModification),
				new Proc0 (this.AdjustColumnWidth));
			this.PerformAction (ra);
		}

		private void PerformAction(IUndoRedoAction a)
		{
			// The change is applied by calling Redo first and then recorded, so a later Undo
			// reverses exactly what ran.
			a.Redo();
			m_udm.AddAction(a);
		}

		private void TTV_SelChanged(object sender, System.EventArgs e)
		{
			int iSel = this.SelectedRow;
			this.OnSelectionChanged (new ElemArgs (iSel));
		}

		private void TTV_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == System.Windows.Forms.MouseButtons.Right)
			{
				TreeTableViewNode nd = m_ttv.GetNodeAt (e.X, e.Y);
				if (nd != null)
					this.ShowContextMenu (nd, new System.Drawing.Point (e.X, e.Y));
			}
		}

		private void ShowContextMenu(TreeTableViewNode n, System.Drawing.Point pnt)
		{
			Trace.Assert (n != null);
			int rownr = m_ttv.GetRowOfNode (n);
			// Rows outside the element range, such as the empty row, get no menu.
			if (rownr >= 0 && rownr < this.NumElems)
			{
				List<MenuItem> mis = new List<MenuItem>();
				MenuItem mi_insert = new MenuItem (Strings.Table_InsertElem, new System.EventHandler (this.ContextMenu_InsertRow));
				mi_insert.Tag = rownr;
				mis.Add (mi_insert);

				MenuItem mi_remove = new MenuItem (Strings.Table_RemoveElem, new System.EventHandler (this.ContextMenu_RemoveRow));
				mi_remove.Tag = rownr;
				mis.Add (mi_remove);

				int focuscol;
				// Apply-to-all is offered only when a cell of the clicked node has focus and that
				// column supports it.
				if (n.IsFocused(out focuscol))
				{   // one of our nodes
					IColDesc cd = m_params.m_cc.GetVisibleDescription (focuscol);
					if (cd.SupportsApplyToAll())
					{
						MenuItem mi_apply = new MenuItem (Strings.Table_ApplyToAll, new System.EventHandler (this.ContextMenu_ApplyToAll));
						// ContextMenu_ApplyToAll casts this tag back to Pair<TreeTableViewNode,
						// int>.
						mi_apply.Tag = PairH.Create (n, focuscol);
						mis.Add (mi_apply);
					}
				}

				MenuItem[] arr_mi = new MenuItem[mis.Count];
				mis.CopyTo (arr_mi);
				ContextMenu c = new ContextMenu (arr_mi);
				c.Show (m_ttv, pnt);
			}
		}

		private void ContextMenu_InsertRow(object sender, System.EventArgs e)
		{
			MenuItem mi = (MenuItem)sender;
			int rownr = (int)mi.Tag;
			// A row inserted from the menu is requested as type LIN at the clicked row.
			this.OnInsertionRequested (new ElemArgs (rownr, TableElemType.LIN));
		}

		private void ContextMenu_RemoveRow(object sender, System.EventArgs e)
		{
			MenuItem mi = (MenuItem)sender;
			int rownr = (int)mi.Tag;
			this.RemoveElem (rownr);
		}

		private void ContextMenu_ApplyToAll(object sender, System.EventArgs e)
		{
			MenuItem mi = (MenuItem)sender;
			Pair<TreeTableViewNode, int> pa = (Pair<TreeTableViewNode, int>)mi.Tag;
			TreeTableViewNode node = pa.first;
			int colnr = pa.second;
			IColDesc cd = m_params.m_cc.GetVisibleDescription (colnr);
			// Passes true here; a null result aborts with nothing changed.
			ICNCTableObject tbo = m_getObj (true);
			if (tbo == null)
				return;

			IList<IGeoInfo> geois = tbo.Queue;
			TableNode nd = (TableNode)m_ttv.GetModelNode (node);
			// The clicked row's value is written to every other row where the column applies, is
			// writable and Change returns non-null; all other rows are kept. Example: with 3 rows
			// and row 1 clicked, rows 0 and 2 may change. The result goes through one
			// ReplaceAllElems call, so it is a single undo step.
			object val = cd.Read (nd.Parent.GetIndex (nd), nd.Elem, geois [node.Index]);
			List<ITableElem> newelems = new List<ITableElem>();
			int i = 0;
			bool writable;
			foreach (ITableElem te in this.Elements)
			{
				writable = false;
				// The source row is kept as it is.
				if (i != node.Index)
				{
					IGeoInfo gi = geois [i];
					if (cd.IsApplicable (te) && cd.IsWritable (te, gi))
					{
						ITableElem te_new = cd.Change (te, gi, val);
						if (te_new != null)
						{
							newelems.Add (te_new);
							writable = true;
						}
					}
				}
				if (!writable)
					newelems.Add (te);
				i++;
			}
			this.ReplaceAllElems (newelems);
		}
        #endregion

        #region helper methods
		// model accessors
		private IGeoInfo GetGeoInfo(int iNr)
		{
			ICNCTableObject tbo = m_getObj(false);
			// Geo info is read fresh from the object on each call.
			return tbo.Queue [iNr];
		}

		// update modified cells
		private void RefreshElems(int iFirst, int iEnd)
		{
			// iEnd is exclusive.
			for (int iNr = iFirst; iNr < iEnd; iNr++)
				this.RefreshSingleElem (iNr);
		}

		private void RefreshElem(int iNr)
		{
			// Also refreshes the rows just before and after, since a row's displayed values may
			// depend on its neighbours. Example: iNr 5 refreshes rows 4 to 6 (end is exclusive);
			// iNr 0 refreshes rows 0 and 1.
			int iBegin = System.Math.Max (iNr - 1, 0);
			// NumElems + 1 lets the empty row be refreshed too. Example: NumElems 3, iNr 2 gives
			// end min(4, 4) = 4, so rows 1 to 3 are refreshed.
			int iEnd = System.Math.Min (iNr + 2, this.NumElems + 1);
			this.RefreshElems (iBegin, iEnd);
		}

		private void RefreshSingleElem(int iNr)
		{
			// A change notification for one root row makes the view redraw it.
			TreeTableModelEventArgs tea = new TreeTableModelEventArgs (
				m_model.Sentinel,
				iNr,
				m_model.Sentinel.GetChild(iNr));
			m_model.RaiseChanged (tea);
		}

		private void AdjustColumnWidth()
		{
			// Called after a model rebuild, a reload and a replace-all, so widths fit the new
			// content.
			for (int i = 0; i != m_model.ColumnCount; i++)
				m_ttv.AdjustColumnWidth (i, true);
		}
        #endregion

        #region Component Designer generated code
		private System.ComponentModel.IContainer components;
		private TreeTableView m_ttv;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CNCTable));
			this.m_ttv = new TreeTableView();
			this.SuspendLayout();
			// 
			// m_ttv
			// 
			this.m_ttv.BackColor = System.Drawing.SystemColors.Window;
			this.m_ttv.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this.m_ttv, "m_ttv");
			this.m_ttv.DoNotShrinkColumnsAutomatically = false;
			this.m_ttv.ForceFocusOnClick = false;
			this.m_ttv.GridLines = true;
			this.m_ttv.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.m_ttv.HideSelection = true;
			this.m_ttv.ImmediateEdit = true;
			this.m_ttv.Indent = 20;
			this.m_ttv.KeepColumnWidthsAdjusted = false;
			this.m_ttv.Model = null;
			this.m_ttv.MultiSelect = false;
			this.m_ttv.Name = "m_ttv";
			this.m_ttv.NoSearchStrings = false;
			this.m_ttv.OpenEditOnDblClk = true;
			this.m_ttv.ReadOnly = false;
			this.m_ttv.Scrollable = true;
			this.m_ttv.ShowLines = true;
			this.m_ttv.ShowPlusMinus = false;
			this.m_ttv.ShowRootLines = true;
			this.m_ttv.ToggleOnDblClk = false;
			this.m_ttv.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TTV_MouseDown);
			// 
			// CNCTable
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_ttv);
			this.Name = "CNCTable";
			this.ResumeLayout(false);
		}
        #endregion

        #region utility classes
        /// <summary>
        /// Yields the element of each root row except the last. The child count is read when
        /// enumeration starts.
        /// </summary>
        private class ElemEnum : IEnumerable<ITableElem>
		{
			ITreeTableNode m_root;

			public ElemEnum(ITreeTableNode root)
			{
				m_root = root;
			}

			public IEnumerator<ITableElem> GetEnumerator()
			{
				int n = System.Math.Max (0, m_root.ChildCount - 1);	// exclude the empty node at the end
				for (int i = 0; i != n; i++)
				{
					TableNode nd = (TableNode)m_root.GetChild (i);
					yield return nd.Elem;
				}
				yield break;
			}

			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
			{
				return this.GetEnumerator ();
			}
		}
        #endregion

        #region fields and enums
        /// <summary>
        /// The callback given to Reload; it stays null until then, which Initialized reports.
        /// </summary>
        private Fun1<bool, ICNCTableObject> m_getObj;
		private DefaultTreeTableModel m_model;
		private TableNodeParams m_params;
		private UndoRedo m_udm;
        #endregion
    }
}
