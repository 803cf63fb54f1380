/*
 * Represents the single project row at the top of the navigator tree. The row is read-only, and
 * its text is the project file name. Like ObjectNode, it keeps its children as a lazily created
 * list of GUIDs that the shared model resolves to ObjectNode instances. It passes a plain icon
 * rather than an image, so ObjectNodeData converts that icon to a bitmap.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using System.IO;

namespace PELTELOR.ElreVia.NavigatorControl
{
	public class TopLevelNode : ITreeTableNode
	{
		private TreeTableModel _model;
		/// <summary>
		/// Null while empty; AddChild creates the list, and RemoveChildAt discards it when the last
		/// child goes.
		/// </summary>
		private LList<Guid> _childObjectGuids;

		public TopLevelNode(TreeTableModel model)
		{
			if (model == null)
				throw new ArgumentNullException("model");

			_model = model;
		}

		#region ITreeTableNode Members

		public bool HasChildren
		{
			get
			{
				if (_childObjectGuids == null)
					return false;
				return _childObjectGuids.Count > 0;
			}
		}

		public int ChildCount
		{
			get
			{
				if (_childObjectGuids == null)
					return 0;
				return _childObjectGuids.Count;
			}
		}

		/// <summary>
		/// The text is the project path's file name without extension, e.g. "Plant.project" gives
		/// "Plant", or empty when no project has the handle. The row uses italic defaults, which
		/// the model's callbacks may change. The data carries an empty GUID, no checkbox and no
		/// messages.
		/// </summary>
		public object GetValue(int nColumnIndex)
		{
			if (nColumnIndex != 0)
				throw new ArgumentOutOfRangeException("nColumnIndex");

			int nEffectiveProjectHandle = _model.GetEffectiveProjectHandle();

			IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(nEffectiveProjectHandle);
			string projectName = (project != null) ? Path.GetFileNameWithoutExtension(project.Path) : String.Empty;

			string text = projectName;
			Color foreColor = Color.Black;
			Color backColor = Color.Transparent;
			FontStyle fontStyle = FontStyle.Italic;
			Icon[] aDecoratingIcons = null;

			_model.CallRenderingCallback(nEffectiveProjectHandle, ref text, ref foreColor, ref backColor, ref fontStyle, ref aDecoratingIcons);

			Icon[] aActionButtonIcons = null;
			NavigatorActionButtonExecuteCallback[] aActionButtonExecuteCallbacks = null;
			_model.CallActionButtonCallback(nEffectiveProjectHandle, ref aActionButtonIcons, ref aActionButtonExecuteCallbacks);

			return new ObjectNodeData(
				nEffectiveProjectHandle,
				Guid.Empty,
				null,
				APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.NavigatorControl.Resources.TopLevelSmall.ico"),
				aDecoratingIcons,
				projectName,
				text,
				foreColor,
				backColor,
				fontStyle,
				false,
				false,
				aActionButtonIcons,
				aActionButtonExecuteCallbacks,
				null,
				null);
		}

		public void SetValue(int nColumnIndex, object value)
		{
			throw new InvalidOperationException("This node is read-only.");
		}

		/// <summary>
		/// Matches children by object GUID and returns -1 when there are none or when the node is
		/// not an ObjectNode.
		/// </summary>
		public int GetIndex(ITreeTableNode node)
		{
			if (node == null)
				throw new ArgumentNullException("node");

			if (_childObjectGuids == null)
				return -1;

			ObjectNode objectNode = node as ObjectNode;
			if (objectNode == null)
				return -1;

			return _childObjectGuids.IndexOf(objectNode.ObjectGuid);
		}

		public int Index
		{
			get
			{
				// This node's position comes from the model's Sentinel.
				return _model.Sentinel.GetIndex(this);
			}
		}

		/// <summary>
		/// Reorders two children in place without affecting the nodes themselves.
		/// </summary>
		public void SwapChildren(int nIndex1, int nIndex2)
		{
			Guid a = _childObjectGuids[nIndex1];
			_childObjectGuids[nIndex1] = _childObjectGuids[nIndex2];
			_childObjectGuids[nIndex2] = a;
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			return _model.GetObjectNode(_childObjectGuids[nIndex]);
		}

		/// <summary>
		/// Paired with SetValue, which always throws, so this row can never be edited.
		/// </summary>
		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public ITreeTableNode Parent
		{
			get
			{
				return null;
			}
		}

		#endregion

		/// <summary>
		/// Duplicate GUIDs are accepted. The returned position equals the previous ChildCount.
		/// </summary>
		public int AddChild(Guid childObjectGuid)
		{
			if (_childObjectGuids == null)
				_childObjectGuids = new LList<Guid>();

			_childObjectGuids.Add(childObjectGuid);

			return _childObjectGuids.Count - 1;
		}

		/// <summary>
		/// Throws when no child list exists, and releases the list once it empties.
		/// </summary>
		public void RemoveChildAt(int nIndex)
		{
			if (_childObjectGuids == null)
				throw new ArgumentOutOfRangeException("nIndex");

			_childObjectGuids.RemoveAt(nIndex);

			if (_childObjectGuids.Count == 0)
				_childObjectGuids = null;
		}
	}
}
