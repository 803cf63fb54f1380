using System;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels.Renderer;
#pragma warning disable 1587
/// <summary>
/// Represents the PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels namespace and contains all related types.
/// </summary>
#pragma warning restore 1587
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels
{
	/// <summary>
	/// Represents a node of the a tree table containing one structure component assignment.
	/// </summary>
	internal sealed class AdditionalParameterStructureTreeTableNode : AlarmObjectTreeTableNode, ITreeTableNode
	{
		#region Fields
		/// <summary>
		/// Holds the structure component assignment represented by this node.
		/// </summary>
		private IStructureComponentAssignment _structureComponentAssignment;
		
		/// <summary>
		/// Holds the model that this node is associated with.
		/// </summary>
		private AdditionalParameterStructureTreeTableModel _owningModel;
		#endregion

		#region Construction and destruction
		/// <summary>
		/// Initializes a new instance of the <see cref="AdditionalParameterStructureTreeTableNode"/> class.
		/// </summary>
		/// <param name="structureComponentAssignment">The structure component assignment represented by this node.</param>
		/// <param name="owningModel">The model that the new node is associated with.</param>
		internal AdditionalParameterStructureTreeTableNode(IStructureComponentAssignment structureComponentAssignment, AdditionalParameterStructureTreeTableModel owningModel)
		{
			_structureComponentAssignment = structureComponentAssignment;
			_owningModel = owningModel;
		}
		#endregion

		#region Public properties
		/// <summary>
		/// Gets the <see cref="IStructureComponentAssignment"/> represented by this node.
		/// </summary>
		internal IStructureComponentAssignment StructureComponentAssignment
		{
			get { return _structureComponentAssignment; }
		}
		#endregion

		#region ITreeTableNode Members
		/// <summary>
		/// Gets the 0-based index of the specified node.
		/// </summary>
		/// <param name="node">The node to get the index of.</param>
		/// <returns>The index of the node.</returns>
		public int GetIndex(ITreeTableNode node)
		{
			// The index is taken from the model's sentinel, so it is the row of the given node
			// among the model's root nodes, not a child index below this node.
			return _owningModel.Sentinel.GetIndex(node);
		}

		/// <summary>
		/// Gets the value for the specified column.
		/// </summary>
		/// <param name="nColumnIndex">Index of the column to retrieve the value for.</param>
		/// <returns>The value of the column.</returns>
		public object GetValue(int nColumnIndex)
		{
			// Column indexes outside 0 to 3 return an empty string rather than null.
			object wrapper = string.Empty;
			switch(nColumnIndex)
			{
				case 0:
					{
						// Lefthand side
						wrapper = _structureComponentAssignment.LValue;
					}
					break;
				case 1:
					{
						// Type
						wrapper = _structureComponentAssignment.Type;
					}
					break;
				case 2:
					{
						// Is mandatory
						wrapper = _structureComponentAssignment.Mandatory;
					}
					break;
				case 3:
					{
						// Righthand side
						wrapper = _structureComponentAssignment.RValue;
					}
					break;
			}
			return wrapper;
		}

		/// <summary>
		/// Gets value indicating whether the specified column is editable.
		/// </summary>
		/// <param name="nColumnIndex">Index of the column.</param>
		/// <returns><c>true</c> if the specified column is editable; otherwise, <c>false</c>.</returns>
		public bool IsEditable(int nColumnIndex)
		{
			// Only the right-hand side column can be edited, and only when its type is supported;
			// left-hand side, type and mandatory flag are read-only.
			if(3 != nColumnIndex)
				return false;
			return StructureComponentTypeTreeTableViewRenderer.IsSupportedType(_structureComponentAssignment.Type);
		}

		/// <summary>
		/// Sets the value of the specified column.
		/// </summary>
		/// <param name="nColumnIndex">Index of the column to set.</param>
		/// <param name="value">The value to set.</param>
		public void SetValue(int nColumnIndex, object value)
		{
			// The node does not write the value itself; it passes its row and column to the model,
			// whose listeners apply the change.
			int iIndex = GetIndex(this);
			_owningModel.RaiseAdditionalParameterStructureChanged(this, iIndex, nColumnIndex, value);
		}
		#endregion
	}
}
