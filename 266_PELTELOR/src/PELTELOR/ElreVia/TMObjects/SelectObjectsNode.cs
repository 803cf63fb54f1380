using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.TMObjects
{
	/// <summary>
	/// One editable row of the select-objects list, holding an object path and showing its project
	/// icon.
	/// </summary>
	internal class SelectObjectsNode : FlatTreeTableNodeBase
	{
		#region fields

		private string _stObjectPath;
		private readonly SelectObjectsModel _model;
		#endregion fields

		/// <summary>
		/// initializes an instance of SelectObjectsNode
		/// </summary>
		/// <param name="model">Model containing this node</param>
		/// <param name="stObjectPath">Object path for the node</param>
		public SelectObjectsNode(SelectObjectsModel model, string stObjectPath)
		{
			if( model == null )
			{
				throw new ArgumentNullException("model");
			}
			if( stObjectPath == null )
			{
				throw new ArgumentNullException("stObjectPath");
			}
			_model = model;
			_stObjectPath = stObjectPath;
		}

		/// <summary>
		/// Gets the object path of this node.
		/// </summary>
		public string ObjectPath
		{
			get
			{
				return _stObjectPath;
			}
		}

		/// <summary>
		/// Gets the value of the specified column of this node
		/// See <see cref="ITreeTableNode"/> for details.
		/// </summary>
		public override object GetValue(int nColumnIndex)
		{
			if( nColumnIndex == 0 )
			{
				// The icon is looked up again on each read, so it follows the open project and any
				// path edit.
				return new IconLabelTreeTableViewCellData(DetermineIcon(), _stObjectPath);
			}
			// Only column 0 exists, matching the single column the model adds.
			throw new IndexOutOfRangeException("An invalid column index is accessed");
		}

		/// <summary>
		/// Sets the value of the specified column of this node
		/// See <see cref="ITreeTableNode"/> for details.
		/// </summary>
		public override void SetValue(int nColumnIndex, object value)
		{
			if( nColumnIndex != 0 )
			{
				throw new ArgumentOutOfRangeException("nColumnIndex");
			}
			if( value == null )
			{
				throw new ArgumentNullException("value");
			}

			if (value is IconLabelTreeTableViewCellData) 
			{
				// A null label is stored as an empty path rather than rejected.
				string stNodeObjectPath = ((value as IconLabelTreeTableViewCellData).Label ?? "").ToString();
				// The change event is raised only when the path really differs, so an unchanged
				// edit causes no refresh.
				if (stNodeObjectPath != _stObjectPath)
				{
					_stObjectPath = stNodeObjectPath;
					// Column -1 marks the whole row as changed under the root sentinel.
					_model.RaiseChanged(new TreeTableModelEventArgs(_model.Sentinel, -1, this));
				}
			} 
			else 
			{
				throw new InvalidOperationException("Cannot assing type " + value.GetType().FullName);
			}
		}

		/// <summary>
		/// Determines if the modification of values via the GUI is allowed for the specified column.
		/// </summary>
		/// <param name="nColumnIndex">Column number to check</param>
		/// <returns><code>true</code> if it is allowed to modify the values in this column,
		/// <code>false</code> otherwise.</returns>
		public override bool IsEditable(int nColumnIndex)
		{
			return nColumnIndex == 0;
		}

		/// <summary>
		/// determines the icon to use for the object
		/// </summary>
		/// <returns>Image (bitmap) or null if no valid icon can be determined</returns>
		private Image DetermineIcon()
		{
			// Returns null without a frame, project, matching node or stub, so the row shows no
			// icon instead of failing.
			if( APEnvironment.Engine.Frame == null ) return null;
			Core.IProject myPrimaryProject = APEnvironment.Engine.Projects.PrimaryProject;
			if( myPrimaryProject == null ) return null;
			// The no-throw lookup keeps an edited path that names no object from raising an
			// exception during painting.
			ISVNode mySVNode = Utilities.FindSVNodeByPathNoThrow(myPrimaryProject.Handle, _stObjectPath);
			if( mySVNode == null ) return null;
			IMetaObjectStub myStub = mySVNode.GetMetaObjectStub();
			if( myStub == null ) return null;
			// get icon
			Icon myIcon = APEnvironment.Engine.Frame.GetIconForObject(myStub, false);
			return myIcon != null ? myIcon.ToBitmap() : null;
		}
	}
}
