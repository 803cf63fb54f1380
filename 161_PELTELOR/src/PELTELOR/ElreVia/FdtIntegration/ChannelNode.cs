/*
 * Represents one communication channel as a leaf row in a tree table: column 0 yields the channel
 * ID, column 1 the protocol text, and any other column an empty string. A DtmTreeNode creates
 * these nodes and sets itself as their Parent. When a channel row is picked, the selection dialog
 * reads column 0 and the parent's object Guid.
 */
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.FdtIntegration
{
    public class ChannelNode : ITreeTableNode
    {
        public ChannelNode(string stChannelID, string stProtocol) 
        {
            _stChannelID = stChannelID;
            _stProtocol  = stProtocol;
        }

        #region ITreeTableNode implementation

        public int ChildCount
        {
            get
            {
                return 0;
            }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return null;
        }

        public int GetIndex(ITreeTableNode node)
        {
            return 0;
        }

        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0:
                    return _stChannelID;
                case 1:
                    return _stProtocol;
                default:
                    return string.Empty;
            }
        }

        public bool HasChildren
        {
            get
            {
                return false;
            }
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        /// <summary>
        /// The setter casts to DtmTreeNode, so assigning any other node type throws
        /// InvalidCastException; in this code only DtmTreeNode.AddChild assigns it.
        /// </summary>
        public ITreeTableNode Parent
        {
            get
            {
                return _parent;
            }
            set
            {
                _parent = (DtmTreeNode)value;
            }
        }

        /// <summary>
        /// Values are cast to string, so a non-string value for column 0 or 1 throws
        /// InvalidCastException; other columns are ignored.
        /// </summary>
        public void SetValue(int nColumnIndex, object value)
        {
            switch (nColumnIndex)
            {
                case 0:
                    _stChannelID = (string)value;
                    break;
                case 1:
                    _stProtocol = (string)value;
                    break;
                default:
                    break;
            }
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }

        #endregion

        private DtmTreeNode _parent   = null;
        private string _stChannelID = string.Empty;
        private string _stProtocol  = string.Empty;

	}
}
