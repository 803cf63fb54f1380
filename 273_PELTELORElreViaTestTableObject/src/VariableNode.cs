using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TestTableObject
{
	#region VariableGroupNode

	/// <summary>
	/// Represents a group of variables.
	/// 
	/// A group is displayed as a tree node with a tri-state checkbox on the left side.
	/// Each group owns a fixed-size list of variables. Each variable is displayed as
	/// a child node of the group. Each variable child node has either a content of 
	/// "X"	or no content at all. 
	/// </summary>
	internal class VariableGroupNode : ITreeTableNode
	{

		/// <summary>
		/// The model receives every change notification raised by this group and its children, and
		/// also supplies the sentinel that gives this group's row index.
		/// </summary>
		private VariablesModel _model;
		private List<VariableNode> _children;
		private CheckState _state;
		private string _name;

		/// <summary>
		/// Children are built in the order the variables are enumerated, and every child starts
		/// unselected, so a new group is always Unchecked.
		/// </summary>
		public VariableGroupNode(VariablesModel model, string stName, ICollection<IVariableType> variables)
		{
			_model = model;
			_state = CheckState.Unchecked;
			_name = stName;
			_children = new List<VariableNode>(variables.Count);
			foreach (IVariableType var in variables)
			{
				VariableNode variableNode = new VariableNode(this, var);
				_children.Add(variableNode);
			}
		}

		internal VariablesModel Model
		{
			get { return _model; }
		}

		internal IList<IVariableType> Selected
		{
			get
			{
				List<IVariableType> result = new List<IVariableType>(_children.Count);
				foreach (VariableNode node in _children)
				{
					if (node.Selected)
					{
						result.Add(node.VariableType);
					}
				}
				return result;
			}
			// This setter only ever selects; variables missing from the value keep their current
			// state. A null value throws on the first child, while an empty group never reads it.
			set
			{
				foreach (VariableNode node in _children)
				{
					string stVariable = node.VariableType.Variable;
					// A name that appears more than once in the value just sets Selected again on
					// the same node. Each assignment raises a change event for that node.
					foreach (IVariableType varType in value)
					{
						if (varType.Variable == stVariable)
						{
							node.Selected = true;
						}
					}
				}
				// The children are set through Selected, which does not recompute the group state,
				// so Update must run once after the loop.
				Update();
			}
		}

		#region ITreeTableNode Members

		public int ChildCount
		{
			get { return _children.Count; }
		}

		public bool HasChildren
		{
			get { return _children.Count > 0; }
		}

		public ITreeTableNode Parent
		{
			get { return null; }
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			return _children[nIndex];
		}

		public int GetIndex(ITreeTableNode node)
		{		
			return _children.IndexOf(node as VariableNode);
		}

		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case 0:
					return new IconLabelTreeTableViewCellData(CheckStateImages.GetImage(_state), _name);
				case 1:
					return "";
				default:
					throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		public bool IsEditable(int nColumnIndex)
		{
			return nColumnIndex == 0;
		}

		public void SetValue(int nColumnIndex, object value)
		{
			switch (nColumnIndex)
			{
				case 0:
					// Clicking an Indeterminated group checks every child, so a partial selection
					// can only be cleared by a second click.
					switch (_state)
					{
						case CheckState.Unchecked:
						case CheckState.Indeterminated:
							_state = CheckState.Checked;
							SetSelectAndUpdateChildren(true);
							break;
						case CheckState.Checked:
							_state = CheckState.Unchecked;
							SetSelectAndUpdateChildren(false);
							break;
					}
					// Inform listeners
					_model.RaiseChanged(new TreeTableModelEventArgs(null, _model.Sentinel.GetIndex(this), this));
					break;
				case 1:
					throw new InvalidOperationException(Strings.ThisCellCanNotBeEdited);
				default:
					throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{			
			throw new InvalidOperationException();
		}

		#endregion // ITreeTableNode members

		#region Private helpers

		/// <summary>
		/// Sets the <see cref="VariableNode.Selected"/> property of the children to the passed value
		/// and UPDATES the children
		/// </summary>
		/// <param name="bSelected"></param>
		private void SetSelectAndUpdateChildren(bool bSelected)
		{
			// Each child raises one event from its Selected setter and a second one here, so the
			// view is refreshed twice for every child.
			for (int i = 0; i < _children.Count; i++)
			{
				_children[i].Selected = bSelected;
				_model.RaiseChanged(new TreeTableModelEventArgs(this, i, _children[i]));
			}
		}

		/// <summary>
		/// Update the <see cref="CheckState"/> and notifies the parent to revalidate
		/// </summary>
		internal void Update()
		{
			// The change event is raised only when the state really changes, which keeps repeated
			// Update calls quiet.
			CheckState checkstate = CheckChildren();
			if (_state != checkstate)
			{
				_state = checkstate;			
				_model.RaiseChanged(new TreeTableModelEventArgs(null , _model.Sentinel.GetIndex(this), this));
			}
		}
		/// <summary>
		/// Gets whether <see cref="VariableNode"/>s are selected
		/// </summary>
		/// <returns></returns>
		private CheckState CheckChildren()
		{
			int nCount = 0;
			foreach (VariableNode child in _children)
			{
				if (child.Selected)
				{
					nCount++;
				}
			}
			// With no children the count is 0, so an empty group is reported as Unchecked and can
			// never show Checked.
			if (nCount == 0)
			{
				return CheckState.Unchecked;
			}
			else if (nCount < _children.Count)
			{
				return CheckState.Indeterminated;
			}
			return CheckState.Checked;
		}
		#endregion
	} // VariableGroupNode

	#endregion // VariableGroupNode

	#region VariableNode

	/// <summary>
	/// Represents a node of the test table.
	/// </summary>
	internal class VariableNode : ITreeTableNode
	{

		private VariableGroupNode _parent;
		private bool _selected;

		private IVariableType _varType;


		public VariableNode(VariableGroupNode parent, IVariableType varType)
		{
			_parent = parent;
			_selected = false;

			_varType = varType;
		}

		public IVariableType VariableType
		{
			get { return _varType; }			
		}

		public bool Selected
		{
			get { return _selected; }
			set
			{
				_selected = value;
				// Setting Selected refreshes only this row. The group's check state is left alone,
				// so callers must call Update on the parent afterwards.
				_parent.Model.RaiseChanged(new TreeTableModelEventArgs(_parent, _parent.GetIndex(this), this));
			}
		}

		#region ITreeTableNode Members

		public int ChildCount
		{
			get { return 0; }
		}

		public bool HasChildren
		{
			get { return false; }
		}

		/// <summary>
		/// Returns null even though the owning group is known; the view tracks parents through the
		/// event arguments.
		/// </summary>
		public ITreeTableNode Parent
		{
			get { return null; }
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			throw new InvalidOperationException();
		}

		public int GetIndex(ITreeTableNode node)
		{			
			throw new InvalidOperationException();
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{			
			throw new InvalidOperationException();
		}

		public bool IsEditable(int nColumnIndex)
		{
			return nColumnIndex == 0;
		}

		public object GetValue(int nColumnIndex)
		{			
			switch (nColumnIndex)
			{
				case 0:
					// Checked mark or not
					return new IconLabelTreeTableViewCellData(_selected ? CheckStateImages.Checked : CheckStateImages.Unchecked, _varType.Variable);
				case 1:
					// Type
					return _varType.Type;
				default:
					throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		public void SetValue(int nColumnIndex, object value)
		{
			switch (nColumnIndex)
			{
				case 0:
					// variable name or checkmark

					// No other possibility: If I were checked, my text could not have been edited, because checked 
					// state was caused by one-click-edit and one-click-edit causes *this* setter being called
					// before the edited text could be set.
					string sText = (value as IconLabelTreeTableViewCellData).Label as string;
					if (sText == _varType.Variable)
					{
						// The field is written directly instead of going through Selected, so the
						// row change is raised here and the group state is recomputed afterwards.
						_selected = !_selected;
						_parent.Model.RaiseChanged(new TreeTableModelEventArgs(_parent, _parent.GetIndex(this), this));
						_parent.Update();
					}
					else
					{
						// A different label renames the variable itself. This changes no selection
						// and raises no event.
						_varType.Variable = sText;
					}
					break;
				case 1:
					// type
					throw new InvalidOperationException(Strings.ThisCellCanNotBeEdited);
				default:
					throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		#endregion // ITreeTableNode members

	} // Variable
	#endregion // Variable



	#region CheckStateImages

	internal static class CheckStateImages
	{
		public static System.Drawing.Image GetImage(CheckState state)
		{
			switch (state)
			{
				case CheckState.Checked:
					return Checked;
				case CheckState.Indeterminated:
					return Indeterminated;
				case CheckState.Unchecked:
					return Unchecked;
				default:
					throw new ArgumentException("Unknown check state", "state");
			}
		}

		#region  Images

		/// <summary>
		/// These are shared static fields that every node reads, so replacing one of them changes
		/// the icon for all rows.
		/// </summary>
		public static System.Drawing.Image Checked = Properties.Resources.checkbox_checked;

		public static System.Drawing.Image Indeterminated = Properties.Resources.checkbox_indeterminate;

		public static System.Drawing.Image Unchecked = Properties.Resources.checkbox_unchecked;

		#endregion // Images
	}
	#endregion // CheckStateImages


	#region CheckboxLabelTTVRenderer

	/// <summary>
	/// Renders a check mark or nothing and a label into a Tree Table View node.
	/// Otherwise isn't different from the base class.
	/// </summary>
	internal class CheckBoxLabelTTVRenderer : IconLabelTreeTableViewRenderer
	{
		/// <summary>
		/// The singleton is created lazily without any locking, which relies on being used only
		/// from the UI thread.
		/// </summary>
		private static CheckBoxLabelTTVRenderer s_singleton;
		public static CheckBoxLabelTTVRenderer Singleton
		{
			get
			{
				if (s_singleton == null)
				{
					s_singleton = new CheckBoxLabelTTVRenderer();
				}
				return s_singleton;
			}
		}
		public CheckBoxLabelTTVRenderer() : base(false)
		{ }

		/// <summary>
		/// return the editable area just on the icon.
		/// </summary>
		/// <param name="node"></param>
		/// <param name="nColumnIndex"></param>
		/// <param name="g"></param>
		/// <returns></returns>
		public override System.Drawing.Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}
			// Only the icon area is editable, so a click on the label does not toggle the
			// checkbox.
			return node.GetBounds(nColumnIndex, CellBoundsPortion.Icon);
		}
	}
	#endregion // CheckBoxLabelTTVRenderer

	#region ChechBoxLabelTTVEditor

	/// <summary>
	/// Returns a dummy control holding the currently evaluated variable string as <see cref="ITreeTableViewEditor.BeginEdit"/>
	/// and sets the string to the node in  <see cref="ITreeTableViewEditor.AcceptEdit"/>
	/// One click edit is always enabled. 
	/// </summary>
	internal class CheckBoxLabelTTVEditor : ITreeTableViewEditor
	{
		private static CheckBoxLabelTTVEditor s_singleton;
		public static CheckBoxLabelTTVEditor Singleton
		{
			get
			{
				if (s_singleton == null)
				{
					s_singleton = new CheckBoxLabelTTVEditor();
				}
				return s_singleton;
			}
		}
		#region ITreeTableViewEditor Members

		public System.Windows.Forms.Control BeginEdit(TreeTableViewNode node, int nModelColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			// The zero-size TextBox never shows. It only carries the current cell value in Tag
			// through to AcceptEdit.
			TextBox t = new TextBox();
			t.Bounds = System.Drawing.Rectangle.Empty;
			t.Tag = node.CellValues[nModelColumnIndex];
			// Marking the edit as complete right away makes a single click commit it through
			// AcceptEdit and then SetValue.
			bEditComplete = true;
			return t;
		}

		public object AcceptEdit(TreeTableViewNode node, System.Windows.Forms.Control control)
		{
			// Any other Tag gives null, and the node's SetValue then throws on it.
			if (control.Tag is IconLabelTreeTableViewCellData)
			{
				return control.Tag;
			}
			return null;
		}

		public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
		{
			return true;
		}

		#endregion
	}
	#endregion // CheckboxLabelTTVEditor;
}
