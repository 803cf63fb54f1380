/*
 * Wraps device parameters and connectors so that a control displaying objects through ToString
 * shows their visible names, and builds two flat tree-table models. TreeModel defines three
 * read-only columns and adds one ConnectorNode per connector as a root node. GetNode later finds a
 * node again by its connector ID as text. GatewayListModel lists the gateways reported by the
 * online manager in a single column and leaves out virtual ones.
 */
namespace PELTELOR.ElreVia.TestDriverDevices.ConfigPages
{
	using System;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.Controls.Controls;
	using PELTELOR.ElreVia.DeviceObject;

	public class ParameterAdapter
	{
        readonly IParameter param;
        public ParameterAdapter(IParameter param)
        {
            this.param = param;
        }

        public String VisibleName
        {
            // The cast requires the parameter to also implement IDataElement; otherwise it throws
            // InvalidCastException.
            get { return ((IDataElement)param).VisibleName; }
        }

        public override string ToString()
        {
            return VisibleName;
        }

        public long ParamID
        {
            get { return param.Id; }
        }

    }
    
    public class ConnectorAdapter
    {
        readonly IConnector con;
        public IConnector Connector
        {
            get { return con; }
        }

        public ConnectorAdapter(IConnector con)
        {
            this.con = con;
        }

        public override string ToString()
        {
            return con.VisibleInterfaceName;
        }

        public string VisibleName
        {
            get { return con.VisibleInterfaceName; }
        }

        public int ConnectorID
        {
            get { return con.ConnectorId; }
        }
    }

	internal class TreeModel : AbstractTreeTableModel
	{
        public TreeModel(IConnectorCollection connectors)
        {
            UnderlyingModel.AddColumn(Strings.Column_ConnectorId, HorizontalAlignment.Right, 
                LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.Column_ConnectorRole, HorizontalAlignment.Left,
                LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.Column_ConnectorName, HorizontalAlignment.Left,
                LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);

            // The collection is enumerated non-generically, so foreach casts each element to
            // IConnector and throws if one is not a connector.
            foreach (IConnector con in (System.Collections.IEnumerable)connectors)
            {
                UnderlyingModel.AddRootNode(new ConnectorNode(con));
            }
        }

        /// <summary>
        /// Scans the root nodes linearly and compares each connector ID's decimal text with the
        /// argument, so ID 5 matches "5" but not "05" or " 5". It returns null when nothing matches
        /// or the argument is null. The cast assumes every root is a ConnectorNode, which holds for
        /// the nodes added by the constructor.
        /// </summary>
        public ConnectorNode GetNode(string stConnectorId)
        {
            for (int i = 0; i < Sentinel.ChildCount; ++i)
            {
                ConnectorNode curNode = (ConnectorNode)Sentinel.GetChild(i);
                if(curNode.Connector.ConnectorId.ToString() == stConnectorId)
                {
                    return curNode;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// A leaf row with no parent and no children, and every column is read-only.
    /// </summary>
    public class ConnectorNode : ITreeTableNode
    {
        private IConnector _connector;
        public ConnectorNode(IConnector connector)
        { 
            _connector = connector;
        }

        public IConnector Connector
        {
            get { return _connector; }
        }

        public int ChildCount
        {
            get { return 0; }
        }

        /// <summary>
        /// ChildCount is always 0, so no valid index exists and any call throws.
        /// </summary>
        public ITreeTableNode GetChild(int nIndex)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public int GetIndex(ITreeTableNode node) 
        {
            return -1;
        }

        /// <summary>
        /// The column indexes follow the order of the columns added in TreeModel: 0 ID, 1 role, 2
        /// interface name. Any other index yields null.
        /// </summary>
        public object GetValue(int nColumnIndex) 
        {
            switch(nColumnIndex)
            {
                case 0:
                    return _connector.ConnectorId.ToString();
                case 1:
                    return _connector.ConnectorRole.ToString();
                case 2:
                    return _connector.VisibleInterfaceName;
                default:
                    return null;
            }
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
        
        /// <summary>
        /// IsEditable returns false for every column, so there is no path by which the view is
        /// meant to reach this.
        /// </summary>
        public void SetValue(int nColumnIndex, object value) 
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        public void SwapChildren(int nIndex1, int nIndex2) 
        {
        }
    }

    internal class GatewayListModel : AbstractTreeTableModel
    {
        public GatewayListModel()
        {
            // One column with an empty header, which holds the gateway node's text.
            UnderlyingModel.AddColumn("", HorizontalAlignment.Left,
                LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);

            foreach (Core.Online.IGateway gw in ((Core.Online.IOnlineManager)APEnvironment.OnlineMgr).GetGateways())
            {
                // A gateway is listed only if its flags include neither all bits of VirtualRouter
                // nor all bits of VirtualServer; having either one set excludes it.
                if (((gw.Flags & PELTELOR.ElreVia.Core.Online.GatewayFlags.VirtualRouter) != PELTELOR.ElreVia.Core.Online.GatewayFlags.VirtualRouter)
                    && ((gw.Flags & PELTELOR.ElreVia.Core.Online.GatewayFlags.VirtualServer) != PELTELOR.ElreVia.Core.Online.GatewayFlags.VirtualServer))
                {
                    UnderlyingModel.AddRootNode(new GatewayNode(gw));
                }
            }
        }
    } 
}
