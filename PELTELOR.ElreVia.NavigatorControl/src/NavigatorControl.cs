// Written for this build: the navigator control of 181 (its class was not shipped in the part's folder): a view of the
// main window that shows a structured view of the primary project with 181's tree table model, and the members that
// 181's renderer and the navigator's callers use.
using System;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.NavigatorControl
{
	/// <summary>
	/// The control that holds a navigator's tree: a tree table view of the model (<see cref="TreeTableModel"/>) of a
	/// structured view of the primary project, which it follows when another project becomes the primary one. The model
	/// leaves out what the loaded navigator extensions filter; the changes it queues are shown when the program is idle.
	/// </summary>
	public class NavigatorControl : UserControl, IView, INavigatorControl2
	{
		readonly TreeTableView _treeTableView = new TreeTableView { Dock = DockStyle.Fill, MultiSelect = true, AutoRestoreSelection = true };
		readonly TreeTableModel _model;

		/// <summary>A navigator of that structured view (e.g. the devices view) of the primary project.</summary>
		public NavigatorControl(Guid structuredViewGuid)
		{
			_model = new TreeTableModel(this);
			_model.SetContent(-1, structuredViewGuid, null, null);
			_model.AttachToEvents();
			_model.Refill();
			_treeTableView.Model = _model;
			_treeTableView.SizeChanged += (sender, e) => _model.GetColumn(0).Width = Math.Max(_treeTableView.ClientSize.Width - 4, 60);
			Controls.Add(_treeTableView);
			Application.Idle += OnIdle;
		}

		void OnIdle(object sender, EventArgs e)
		{
			_model.ProcessQueuedNodesToUpdate();
		}

		/// <summary>Whether the navigator shows its vertical scroll bar (the renderer then keeps the action buttons clear of it).</summary>
		internal bool IsVerticalScrollBarVisible()
		{
			return VerticalScroll.Visible;
		}

		public Guid StructuredViewGuid
		{
			get { return _model.StructuredViewGuid; }
		}

		/// <summary>The project the navigator shows: the primary project (-1: none is open).</summary>
		public int ProjectHandle
		{
			get { return _model.GetEffectiveProjectHandle(); }
		}

		/// <summary>The nodes of the selected object rows (the project's row is no node).</summary>
		public ISVNode[] SelectedSVNodes
		{
			get
			{
				return _treeTableView.SelectedNodes.Cast<TreeTableViewNode>()
					.Select(row => _treeTableView.GetModelNode(row) as ObjectNode)
					.Select(node => node == null ? null : _model.GetPMNode(node.ObjectGuid)?.SVNode)
					.Where(node => node != null).ToArray();
			}
			set
			{
				_treeTableView.DeselectAll();
				foreach (ISVNode node in value ?? new ISVNode[0])
				{
					ObjectNode objectNode = node == null ? null : _model.GetObjectNode(node.ObjectGuid);
					TreeTableViewNode row = objectNode == null ? null : _treeTableView.GetViewNode(objectNode);
					if (row != null)
						row.Selected = true;
				}
			}
		}

		public void Refill()
		{
			_model.Refill();
		}

		public void UpdateNodes(Guid[] objectGuids)
		{
			_model.UpdateNodes(objectGuids);
			_model.ProcessQueuedNodesToUpdate();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				Application.Idle -= OnIdle;
				_model.DetachFromEvents();
				_model.Clear();
			}
			base.Dispose(disposing);
		}
	}
}
