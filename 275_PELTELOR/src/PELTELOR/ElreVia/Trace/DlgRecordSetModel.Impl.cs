/*
 * RecordSetModel shows trace records in a one-column tree: each record is a root RecordNode, and
 * each of its signals becomes a VariableNode child. Refill clears the roots, builds one node per
 * record, fills its variables, adds it and expands the tree, all inside BeginUpdate/EndUpdate so
 * the view is updated as one batch. The Select methods switch MultiSelect off while they set a
 * selection and switch it back on in finally, even when the lookup throws. The Add and Remove
 * methods change the tree at run time; changes to a record's children go through RecordNode, which
 * raises the model events.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.TraceObject;

namespace PELTELOR.ElreVia.Trace
{
	public class RecordSetModel : AbstractTreeTableModel
	{
		#region ctor/dtor

		/// <summary>
		/// Registers the single "Name" column that both node types provide values for.
		/// </summary>
		public RecordSetModel(TreeTableView treeTableView)
		{
			_treeTableView = treeTableView;
			this.UnderlyingModel.AddColumn("Name", HorizontalAlignment.Left, TraceTreeTableViewRenderer.Renderer, TextBoxTreeTableViewEditor.TextBox, false);
		}

		#endregion

		#region Methods / handling

		public void Refill(TraceRec tr)
		{
			_treeTableView.BeginUpdate();
			try
			{
				Clear();
				
				RecordNode recNode = new RecordNode(this, tr);
				RefillRecordNode(recNode);
				this.UnderlyingModel.AddRootNode(recNode);
				
				// Expands only after every node is added, so the new variables are visible.
				_treeTableView.ExpandAll();				
			}
			finally
			{
				_treeTableView.EndUpdate();
			}
		}

		public void Refill(List<TraceRec> trl)
		{
			_treeTableView.BeginUpdate();
			try
			{
				Clear();

				for ( int i=0; i<trl.Count; i++)
				{
					TraceRec tr = trl[i];
					RecordNode recNode = new RecordNode(this, tr);
					RefillRecordNode(recNode);
					this.UnderlyingModel.AddRootNode(recNode);

					// select first record
					if (i==0)
					{
						// GetViewNode is called after AddRootNode, because the record needs a view
						// node before it can be selected.
						_treeTableView.GetViewNode(recNode).Selected = true;
					}
				}

				_treeTableView.ExpandAll();				
			}
			finally
			{
				_treeTableView.EndUpdate();
			}
		}

		public void SelectRecord()
		{
			_treeTableView.MultiSelect = false;
			try
			{
				// select the first record
				RecordNode n = (RecordNode)this.Sentinel.GetChild(0);
				// The model must hold at least one record.
				_treeTableView.GetViewNode(n).Selected = true;
			}
			finally
			{
				_treeTableView.MultiSelect = true;
			}
		}

		public void SelectVariable(Guid guidVariable)
		{
			_treeTableView.MultiSelect = false;
			try
			{
				// iterate through
				for (int i=0; i<this.Sentinel.ChildCount; i++)
				{
					RecordNode n = this.Sentinel.GetChild(i) as RecordNode;
					for (int j=0; j<n.ChildCount; j++)
					{
						VariableNode v = n.GetChild(j) as VariableNode;
						// Records and variables are searched in display order, and the first
						// signal with a matching guid wins; if nothing matches, the selection is
						// left as it was.
						if (v.Signal.guid==guidVariable)
						{
							TreeTableViewNode ttvn = _treeTableView.GetViewNode(v);
							// Expands the parent record so the selected variable row is visible.
							ttvn.Parent.Expand();
							ttvn.Selected = true;
							return;
						}
					}
				}
			}
			finally
			{
				_treeTableView.MultiSelect = true;
			}
		}

		/// <summary>
		/// nListEntry counts records and their variables as one flat list. With record A (2
		/// variables) and record B (1 variable): 0=A, 1 and 2 are A's variables, 3=B, 4=B's
		/// variable. An entry of 3 selects B, and an entry of 5 or more returns false.
		/// </summary>
		public bool SelectError(int nListEntry, InputPosition inputPosition, short nErrorOffset, int nErrorLength)
		{
			if (nListEntry<0)
			{
				return false;
			}
			_treeTableView.MultiSelect = false;
			try
			{
				int i = 0;
				// iterate through
				for (int j=0; j<this.Sentinel.ChildCount; j++)
				{
					RecordNode n = this.Sentinel.GetChild(j) as RecordNode;
					if (nListEntry==i)
					{
						_treeTableView.GetViewNode(n).Selected = true;
						// Passes the error position to the settings control the node last filled,
						// if there is one.
						n.SelectError(inputPosition, nErrorOffset, nErrorLength);
						return true;
					}
					// inc because of record itself
					i++;

					for (int k=0; k<n.ChildCount; k++)
					{
						VariableNode v = n.GetChild(k) as VariableNode;
						if (nListEntry==i)
						{
							TreeTableViewNode ttvn = _treeTableView.GetViewNode(v);
							ttvn.Parent.Expand();
							ttvn.Selected = true;
							v.SelectError(inputPosition, nErrorOffset, nErrorLength);
							return true;
						}
						// inc because of variable
						i++;
					}
				}
				return false;
			}
			finally
			{
				_treeTableView.MultiSelect = true;
			}
		}

		public void Clear()
		{
			this.UnderlyingModel.ClearRootNodes();
		}

		/// <summary>
		/// Drops the old children, then adds one VariableNode per signal in Record.Signals order
		/// through AddChild, which raises no insert events.
		/// </summary>
		public void RefillRecordNode(RecordNode recordNode)
		{
			// set new node data
			recordNode.Clear();
			foreach(TraceSignal ts in recordNode.Record.Signals)
			{
				VariableNode node = new VariableNode(ts, recordNode, this);
				recordNode.AddChild(node);
			}
		}

		/// <summary>
		/// A negative index appends the record and returns its position as the last root; otherwise
		/// the record is inserted at iIndex and that index is returned.
		/// </summary>
		public int AddRecordNode(RecordNode recordNode, int iIndex)
		{
			if (iIndex<0)
			{
				this.UnderlyingModel.AddRootNode(recordNode);
				iIndex = this.Sentinel.ChildCount - 1; // the host model's AddRootNode returns no index here
			}
			else
			{
				{
					this.UnderlyingModel.InsertRootNode(iIndex, recordNode);
				}
			}
			
			return iIndex;
		}

		public int AddVariableNode(RecordNode parentNode, VariableNode variableNode, int iIndex)
		{
			// InsertChild decides the final index and raises the inserted event.
			iIndex = parentNode.InsertChild(variableNode, iIndex);

			return iIndex;
		}


		public void RemoveNode(ITraceNode traceNode)
		{
			// Records are removed from the roots. Variables are removed from their parent record,
			// and a variable whose Parent is not a RecordNode is ignored.
			if ( traceNode.IsRecord() )
			{
				this.UnderlyingModel.RemoveRootNode(traceNode);
			}
			else
			{
				RecordNode rn = traceNode.Parent as RecordNode;
				if ( rn != null )
				{
					rn.RemoveChild(traceNode);										
				}
			}
		}

		#endregion

		#region Fields

		/// <summary>
		/// The view that this model drives, used for batched updates, expansion and mapping model
		/// nodes to view nodes.
		/// </summary>
		private TreeTableView _treeTableView;

		#endregion

	}
}
