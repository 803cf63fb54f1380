/*
 * Keeps, per object Guid, a checkbox flag and a snapshot of expanded tree node paths in static
 * dictionaries, so a TreeTableView's view state outlives the control. StoreExpandedNodes records
 * expanded nodes by model path and RestoreExpandedNodes reapplies them; the shared restore flag
 * makes store calls made during a restore do nothing, so the snapshot is not overwritten by the
 * restore's own expanding and collapsing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.ProfinetIO.ConfigControls
{
	internal class TopologyPersistance
	{
		private static LDictionary<Guid, bool> _dictTreeViewCheckbox = new LDictionary<Guid, bool>();
		private static LDictionary<Guid, LDictionary<string, bool>> _dictExpandedNodes = new LDictionary<Guid, LDictionary<string, bool>>();
		/// <summary>
		/// Set only inside RestoreExpandedNodes; while true, StoreExpandedNodes returns without
		/// touching the snapshot.
		/// </summary>
		private static bool _bIsInRestore = false;

		internal static bool TreeViewCheckbox(Guid objectGuid)
		{
			bool bShow;
			if (!_dictTreeViewCheckbox.TryGetValue(objectGuid, out bShow))
			{
				bShow = true;
			}
			return bShow;
		}

		internal static void SaveTreeViewCheckbox(Guid objectGuid, bool bChecked)
		{
			_dictTreeViewCheckbox[objectGuid] = bChecked;
		}

		internal static void RestoreExpandedNodes(Guid objectGuid, TreeTableView control)
		{
			try
			{
				_bIsInRestore = true;
				// With no snapshot for the Guid the tree stays fully expanded; with one, it is
				// collapsed and only stored paths reopen, so an empty snapshot leaves everything
				// collapsed.
				control.ExpandAll();
				LDictionary<string, bool> storedExpandedNodes;
				if (_dictExpandedNodes.TryGetValue(objectGuid, out storedExpandedNodes))
				{
					control.CollapseAll();
					if (storedExpandedNodes.Count > 0)
					{
						foreach (string key in storedExpandedNodes.Keys)
						{
							foreach (TreeTableViewNode viewNode in control.Nodes)
							{
								// Each stored path expands at most one node, the first match in
								// depth-first order.
								if (ExpandNodes(key, viewNode))
								{
									break;
								}
							}
						}
					}
				}
			}
			finally
			{
				_bIsInRestore = false;
			}
		}

		private static bool ExpandNodes(string nodeToExpand, TreeTableViewNode viewNode)
		{
			ITopologyNode modelNode = viewNode.View.GetModelNode(viewNode) as ITopologyNode;
			if ((modelNode != null) && (nodeToExpand == modelNode.Path))
			{
				viewNode.Expand();
				return true;
			}
			foreach (TreeTableViewNode node in viewNode.Nodes)
			{
				if (ExpandNodes(nodeToExpand, node))
				{
					return true;
				}
			}
			return false;
		}

		internal static void StoreExpandedNodes(Guid objectGuid, TreeTableView control)
		{
			if (!_bIsInRestore)
			{
				// A fresh dictionary replaces the earlier snapshot, so nodes collapsed since the
				// last store drop out.
				LDictionary<string, bool> storedModes = new LDictionary<string, bool>();
				_dictExpandedNodes[objectGuid] = storedModes;
				foreach (TreeTableViewNode viewNode in control.Nodes)
				{
					GetExpandedNodes(storedModes, viewNode);
				}
			}
		}

		private static void GetExpandedNodes(LDictionary<string,bool> storedExpandedNodes, TreeTableViewNode viewNode)
		{
			if (viewNode.Nodes != null)
			{
				ITopologyNode modelNode = viewNode.View.GetModelNode(viewNode) as ITopologyNode;
				// Only nodes with children and a topology model node are recorded; a collapsed
				// node removes its path, so for nodes sharing a path the last one visited decides.
				if ((modelNode != null) && (viewNode.Nodes.Count > 0))
				{
					if (viewNode.Expanded)
					{
						storedExpandedNodes[modelNode.Path] = true;
					}
					else
					{
						storedExpandedNodes.Remove(modelNode.Path);
					}
				}
				foreach (TreeTableViewNode node in viewNode.Nodes)
				{
					GetExpandedNodes(storedExpandedNodes, node);
				}
			}
		}
	}
}
