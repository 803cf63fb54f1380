/*
 * Builds the top-level row for one communication DTM in a tree table from a CommDtmInfo. Columns 0
 * to 3 show the device name, DTM name, vendor and version, and each channel becomes a ChannelNode
 * child. The node has no parent and keeps its children in insertion order, so GetChild indexes
 * follow the order in which the channel keys were enumerated. Its ObjectGuid is what the selection
 * dialog returns when the user picks one of its channels.
 */
using PELTELOR.ElreVia.Controls.Controls;
using Fdt;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.FdtIntegration
{
    public class DtmTreeNode : ITreeTableNode
    {
		public DtmTreeNode(CommDtmInfo info) 
        {
            _stDeviceName = info.DeviceName;
            _objectGuid   = info.ObjectGuid;
            _stDtmName    = info.DtmName;
            _stVendor     = info.Vendor;
            _stVersion    = info.Version;

            // Each channel key yields exactly one child, and the protocol names of its bus
            // categories are each appended with a trailing space, e.g. categories named A and B
            // give "A B ".
            foreach (string stChannelID in info.Channels.Keys)
            {
                string stProtocols = string.Empty;
                BusCategory[] categories = null;
                if (info.Channels.TryGetValue(stChannelID, out categories))
                {
                    foreach (BusCategory category in categories)
                    {
                        stProtocols += category.ProtocolName + " ";
                    }
                }
                ChannelNode channel = new ChannelNode(stChannelID, stProtocols);
                AddChild(channel);

            }
		}

        #region Methods

        /// <summary>
        /// Sets the channel's Parent before storing it so the child can reach this node's
        /// ObjectGuid, then returns the child count after adding, e.g. 3 for the third channel.
        /// </summary>
        public int AddChild(ChannelNode channel)
        {
            channel.Parent = this;
            _channels.Add(channel);
            return ChildCount;
        }

        #endregion
        #region Properties

        public Guid ObjectGuid
        {
            get
            {
                return _objectGuid;
            }
        }

        #endregion

        #region ITreeTableNode implementation

        public int ChildCount
        {
            get
            {
                return _channels.Count;
            }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            // An index outside 0 to ChildCount-1 throws ArgumentOutOfRangeException from the list.
            return _channels[nIndex];
        }

        public int GetIndex(ITreeTableNode node)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0:
                    return _stDeviceName;
                case 1:
                    return _stDtmName;
                case 2:
                    return _stVendor;
                case 3:
                    return _stVersion;
                default:
                    return string.Empty;
            }
        }

        public bool HasChildren
        {
            get
            {
                return _channels.Count > 0;
            }
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        /// <summary>
        /// Always null, which makes this node a root; there is no setter.
        /// </summary>
        public ITreeTableNode Parent
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Values are cast to string, so a non-string value for columns 0 to 3 throws
        /// InvalidCastException; other columns are ignored.
        /// </summary>
        public void SetValue(int nColumnIndex, object value)
        {
            switch (nColumnIndex)
            {
                case 0:
                    _stDeviceName = (string)value;
                    break;
                case 1:
                    _stDtmName = (string)value;
                    break;
                case 2:
                    _stVendor = (string)value;
                    break;
                case 3:
                    _stVersion = (string)value;
                    break;
                default:
                    break;
            }
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        #endregion

        #region Fields

        private string _stDeviceName = string.Empty;
        private string _stDtmName    = string.Empty;
        private string _stVendor  = string.Empty;
        private string _stVersion    = string.Empty;
        private Guid _objectGuid     = Guid.Empty;
        /// <summary>
        /// Holds the child channel nodes in the order they were added; HasChildren and ChildCount
        /// both read from this list.
        /// </summary>
        private List<ChannelNode> _channels = new List<ChannelNode>();
        #endregion

       
    }
}
