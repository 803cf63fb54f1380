/*
 * Keeps a flat list of object paths as root nodes of a one-column tree table, with one
 * SelectObjectsNode for each path. The constructor creates the column and then adds each given
 * path in order. Removal matches paths case-insensitively, and ObjectPaths reads them back in row
 * order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.TMObjects
{
	/// <summary>
	/// SelectObjectsModel is the TreeTableModel for the list of selected objects.
	/// See <see cref="TreeTableModel"/> for more details.
	/// </summary>
	internal class SelectObjectsModel : AbstractTreeTableModel
	{
		public SelectObjectsModel(string[] stsObjects)
		{
			Debug.Assert(stsObjects != null);
			// The column is created before any node is added, because nodes only answer column 0.
			UnderlyingModel.AddColumn("", System.Windows.Forms.HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, IconTextBoxTreeTableViewEditor.TextBox, true);
			for( int i = 0 ; i < stsObjects.Length ; ++i )
			{
				AddObjectPathNode(stsObjects[i]);
			}
		}
		
		#region public methods
		
		public void RemoveObjectPathNode(string stObjectNode)
		{
			for( int i = 0 ; i < UnderlyingModel.Sentinel.ChildCount ; ++i )
			{
				SelectObjectsNode myNode = UnderlyingModel.Sentinel.GetChild(i) as SelectObjectsNode;
				// The match ignores case, so removing "A/b" also removes "a/B". The loop stops at
				// the first match, so any duplicates stay.
				if( myNode != null && myNode.ObjectPath.Equals(stObjectNode, StringComparison.OrdinalIgnoreCase) )
				{
					UnderlyingModel.RemoveRootNode(i);
					break;
				}
			}
		}
		
		/// <summary>
		/// Removes the specified node.
		/// </summary>
		/// <param name="node">Tree table Node to remove.</param>
		public void Remove(ITreeTableNode node)
		{
			UnderlyingModel.RemoveRootNode(node);
		}
		
		/// <summary>
		/// Clears all root nodes.
		/// </summary>
		public void Clear()
		{
			UnderlyingModel.ClearRootNodes();
		}
		
		public void AddObjectPathNode(string stObjectNode)
		{
			// Paths are not checked for duplicates, so the same path can appear twice.
			UnderlyingModel.AddRootNode(new SelectObjectsNode(this, stObjectNode));
		}
		
		#endregion public methods
		
		#region properties

		/// <summary>
		/// Children that are not SelectObjectsNode are skipped. An empty model returns an empty
		/// array.
		/// </summary>
		public string[] ObjectPaths
		{
			get
			{
				List<string> myList = new List<string>();
				for( int i = 0 ; i < Sentinel.ChildCount ; ++i )
				{
					SelectObjectsNode myNode = Sentinel.GetChild(i) as SelectObjectsNode;
					if( myNode != null )
					{
						myList.Add(myNode.ObjectPath);
					}
				}
				return myList.ToArray();
			}
		}

		#endregion Properties
	}
}
