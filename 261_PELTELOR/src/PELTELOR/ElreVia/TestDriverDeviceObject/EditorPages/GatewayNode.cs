/*
 * Presents one gateway as a read-only leaf row in a tree table, showing the gateway's name
 * whatever column is asked for. The node reports no parent and no children, and calls that would
 * read a child, set a value or reorder children throw InvalidOperationException.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.TestDriverDeviceObject.EditorPages
{
	internal class GatewayNode : ITreeTableNode
	{
		public GatewayNode(IGateway gateway)
		{
			_gateway = gateway;
		}

		#region ITreeTableNode Members

		public IGateway Gateway
		{
			get { return _gateway; }
		}

		public int ChildCount
		{
			get { return 0; }
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			throw new System.InvalidOperationException();
		}

		/// <summary>
		/// Returns -1 for any node, because no node can be a child of this one.
		/// </summary>
		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		public object GetValue(int nColumnIndex)
		{
			return _gateway.Name;
		}

		public bool HasChildren
		{
			get { return false; }
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public ITreeTableNode Parent
		{
			get { return null; }
		}

		public void SetValue(int nColumnIndex, object value)
		{
			throw new System.InvalidOperationException();
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			throw new System.InvalidOperationException();
		}

		#endregion

		#region Member Variables
		private IGateway _gateway;
		#endregion
	}
}
