/*
 * RecordNode and VariableNode are the two levels of the RecordSetModel tree: a record is a root
 * holding its variables in order, and a variable is always a leaf. Each node returns its single
 * column as a TraceTreeData made of a colour, the text and a flag. FillData stores the settings
 * control it fills, and SaveData and SelectError then forward to that stored control, so FillData
 * has to run first. InsertChild and RemoveChild raise model events, while AddChild and Clear only
 * change the child list.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.TraceObject;

namespace PELTELOR.ElreVia.Trace
{
	/// <summary>
	/// Record node in a tree table.
	/// </summary>
	public class RecordNode : ITraceNode, ITreeTableNode
	{
		#region Constants
		
		private const int COLIDX_NAME = 0;
		#endregion

		#region ctor /dtor

		/// <summary>
		/// Constructor.
		/// </summary>
		public RecordNode(RecordSetModel model, TraceRec tr)
		{
			_model = model;
			_tr = tr;
		}

		#endregion

		#region Fields

		/// <summary>
		/// Used to raise insert and remove events for this record's children.
		/// </summary>
		private RecordSetModel _model;
		
		/// <summary>
		/// The children in display order; their positions are the indexes that GetIndex and the
		/// model events use.
		/// </summary>
		private ArrayList _alVariableNodes = new ArrayList();

		private TraceRec _tr;

		/// <summary>
		/// The control that FillData filled last; it is null until then, and SelectError does
		/// nothing while it is null.
		/// </summary>
		private RecordSettings _dialogRecordSettings;

		#endregion

		#region Methods

		/// <summary>
		/// Returns the position reported by ArrayList.Add. No event is raised, so this suits
		/// building a record before it is shown.
		/// </summary>
		public int AddChild(VariableNode nodeVariable)
		{
			nodeVariable.Parent = this;
			return _alVariableNodes.Add(nodeVariable);
		}

		/// <summary>
		/// A negative index appends the child (with three children it lands at 3); any other index
		/// inserts there and shifts later children down. Either way the inserted event reports the
		/// final index.
		/// </summary>
		public int InsertChild(VariableNode nodeVariable, int iIndex)
		{
			if (iIndex<0)
			{
				iIndex = this.AddChild(nodeVariable);
			}
			else
			{
				nodeVariable.Parent = this;
				_alVariableNodes.Insert(iIndex, nodeVariable);		
			}
			_model.RaiseInserted(new TreeTableModelEventArgs(this, iIndex, nodeVariable));

			return iIndex;
		}

		public void RemoveChild(ITraceNode traceNode)
		{
			// The index is taken before removal, so the event reports the position the child had.
			// Nodes that are not children are ignored.
			int idx = _alVariableNodes.IndexOf(traceNode);
			if ( idx >= 0 )
			{
				_alVariableNodes.Remove(traceNode);
				_model.RaiseRemoved(new TreeTableModelEventArgs(this, idx, traceNode));										
			}			
		}

		#endregion

		#region ITreeTableNode

		/// <summary>
		/// Gets the value of this node.
		/// </summary>
		/// <param name="nColumnIndex"></param>
		/// <returns></returns>
		public object GetValue(int nColumnIndex)
		{
			// Shows the record name in black; the column index is not consulted.
			return new TraceTreeData(System.Drawing.Color.Black, _tr.RecordName, false);
		}

		/// <summary>
		/// Sets the value of this node.
		/// </summary>
		/// <param name="nColumnIndex"></param>
		/// <param name="value"></param>
		public void SetValue(int nColumnIndex, object value)
		{
			throw new ArgumentOutOfRangeException();
		}

		public ITreeTableNode Parent
		{
			get
			{
				// Records are roots, so they have no parent node.
				return null;
			}
		}

		public bool HasChildren
		{
			get
			{
				return _alVariableNodes.Count>0;
			}
		}

		public int ChildCount
		{
			get
			{
				return _alVariableNodes.Count;
			}
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			return _alVariableNodes[nIndex] as VariableNode;
		}

		public int GetIndex(ITreeTableNode node)
		{
			// Compares references and returns -1 when the node is not a child.
			for (int i=0; i<_alVariableNodes.Count; i++)
			{
				if (node==(_alVariableNodes[i] as ITreeTableNode))
				{
					return i;
				}
			}
			return -1;
		}

		public bool IsEditable(int nColumnIndex)
		{
			return true;
		}

		/// <summary>
		/// Swaps the two children in place without raising a model event.
		/// </summary>
		public void SwapChildren(int nIndex1, int nIndex2)
		{
			object dummy = _alVariableNodes[nIndex1];
			_alVariableNodes[nIndex1] = _alVariableNodes[nIndex2];
			_alVariableNodes[nIndex2] = dummy;
		}

		#endregion

		#region Properties / interface

		public TraceRec Record
		{
			get
			{
				return _tr;
			}
		}
		#endregion

		#region Methods

		public void Clear()
		{
			// Clears each child's Parent before emptying the list, so removed nodes no longer
			// point back to this record.
			foreach (VariableNode v in _alVariableNodes)
			{
				v.Parent = null;
			}
			_alVariableNodes.Clear();
		}

		/// <summary>
		/// Controls of any other type are ignored.
		/// </summary>
		public void FillData(UserControl dlg)
		{
			if ( !(dlg is RecordSettings) )
				return;
			
			RecordSettings dlgRecordSettings = (RecordSettings)dlg;
			_dialogRecordSettings = dlgRecordSettings;
			dlgRecordSettings.Fill(this);
		}

		#endregion
		#region ITraceNode Member

		public bool IsRecord()
		{
			return true;
		}

		public void SaveData()
		{
			// Relies on FillData having stored a control.
			_dialogRecordSettings.SaveData();
		}

		#endregion

		public void SelectError(InputPosition inputPosition, short nErrorOffset, int nErrorLength)
		{
			if (_dialogRecordSettings!=null)
			{
				_dialogRecordSettings.SelectError(inputPosition, nErrorOffset, nErrorLength);
			}
		}
	}

	/// <summary>
	/// Variable node in a tree table.
	/// </summary>
	public class VariableNode : ITraceNode, ITreeTableNode
	{
		#region ctor /dtor

		/// <summary>
		/// Constructor.
		/// </summary>
		public VariableNode(TraceSignal tv, ITraceNode parentNode, RecordSetModel model)
		{
			// The parent may be null, as it is for copies made by Duplicate.
			this.Parent = parentNode;
			_ts = tv;
			_model = model;
		}

		#endregion
		#region Fields

		private TraceSignal _ts;
		private RecordSetModel _model;
		/// <summary>
		/// Set by the constructor, AddChild and InsertChild; cleared by RecordNode.Clear.
		/// </summary>
		private ITreeTableNode _nodeParent;
		private VariableSettings _dialogVarSettings;

		#endregion
		#region ITreeTableNode

		/// <summary>
		/// Gets the value of this node.
		/// </summary>
		/// <param name="nColumnIndex"></param>
		/// <returns></returns>
		public object GetValue(int nColumnIndex)
		{
					// The text is two spaces followed by PH.DisplayName of the signal. The colour
					// is the signal's nGraphColor read as a 32-bit ARGB value.
					System.Text.StringBuilder val = new System.Text.StringBuilder();
					val.Append(@"  ");
					val.Append(PH.DisplayName(_ts));
					return new TraceTreeData(Color.FromArgb(_ts.nGraphColor), val.ToString(), true);
		}

		/// <summary>
		/// Sets the value of this node.
		/// </summary>
		/// <param name="nColumnIndex"></param>
		/// <param name="value"></param>
		public void SetValue(int nColumnIndex, object value)
		{
			throw new ArgumentOutOfRangeException();
		}

		public bool HasChildren
		{
			get
			{
				return false;
			}
		}

		public int ChildCount
		{
			get
			{
				return 0;
			}
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			throw new ArgumentOutOfRangeException();
		}
		
		public ITreeTableNode Parent
		{
			get
			{
				return _nodeParent;
			}
			set
			{
				_nodeParent = value;
			}
		}

		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}

		#endregion

		#region Properties / interface

		public TraceSignal Signal
		{
			get
			{
				return _ts;
			}
		}
		#endregion

		public void Invalidate()
		{
			// Reports this variable's position in its parent, so Parent must be set.
			_model.RaiseChanged(new TreeTableModelEventArgs(this.Parent, this.Parent.GetIndex(this), this));
		}

		public void FillData(UserControl dlg)
		{
			if ( !(dlg is VariableSettings) )
				return;
			
			VariableSettings dlgVarSettings = (VariableSettings)dlg;
			_dialogVarSettings = dlgVarSettings;
			// Also gives the control the parent record, or null if the parent is not a RecordNode.
			dlgVarSettings.Fill(this, this.Parent as RecordNode);
		}

		public void SaveData()
		{
			_dialogVarSettings.SaveData();
		}

		#region ITraceNode Member

		public bool IsRecord()
		{
			return false;
		}

		/// <summary>
		/// Builds a new TraceSignal from this node's signal and the flag. The copy has no parent,
		/// so the caller still has to add it to a record.
		/// </summary>
		public ITraceNode Duplicate(bool bUniqueBuffer)
		{
			return new VariableNode(new TraceSignal(this.Signal, bUniqueBuffer), null, _model);
		}

		#endregion

		public void SelectError(InputPosition inputPosition, short sOffset, int nLength)
		{
			// Does nothing until FillData has stored a settings control.
			if (_dialogVarSettings!=null)
			{
				_dialogVarSettings.SelectError(inputPosition, sOffset, nLength);
			}			
		}
		
	}
}
