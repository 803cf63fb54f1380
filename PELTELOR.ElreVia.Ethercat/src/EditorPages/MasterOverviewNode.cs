// Written for this build: a row of the EtherCAT master's overview page (a slave below the master: name, addresses, and
// online its state and CRC counters), and the ports it needs (0 for the incoming one, more for the slaves behind it).
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Ethercat.EditorPages
{
    public class MasterOverviewNode : ITreeTableNode
    {
        internal const int COLUMN_NAME = 0;
        internal const int COLUMN_ADDRESS = 1;
        internal const int COLUMN_INCREMENT_ADDRESS = 2;
        internal const int COLUMN_STATE = 3;
        internal const int COLUMN_CRC = 4;

        readonly MasterOverviewNode _parent;
        readonly LList<MasterOverviewNode> _children = new LList<MasterOverviewNode>();
        readonly Image _image;

        public MasterOverviewNode(MasterOverviewNode parent, IIoProvider ioProvider, Image image, string stName, string stAddress, string stIncrementAddress)
        {
            _parent = parent;
            IoProvider = ioProvider;
            _image = image;
            Name = stName ?? string.Empty;
            Address = stAddress ?? string.Empty;
            IncrementAddress = stIncrementAddress ?? string.Empty;
            State = string.Empty;
            Crc = string.Empty;
            if (parent != null)
                parent._children.Add(this);
        }

        public IIoProvider IoProvider { get; }

        public string Name { get; }

        /// <summary>The slave's (physical) address.</summary>
        public string Address { get; }

        /// <summary>The slave's auto-increment address (its position in the bus, 0, -1, -2, ...).</summary>
        public string IncrementAddress { get; }

        /// <summary>The state the master reads online (INIT, PREOP, ..., with link errors).</summary>
        public string State { get; set; }

        /// <summary>The CRC error counters of the slave's ports read online.</summary>
        public string Crc { get; set; }

        /// <summary>The ports of the slave that must have a link (0 for the incoming one).</summary>
        public LList<byte> RequiredPorts { get; } = new LList<byte>();

        public ITreeTableNode Parent
        {
            get { return _parent; }
        }

        public bool HasChildren
        {
            get { return _children.Count > 0; }
        }

        public int ChildCount
        {
            get { return _children.Count; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return _children[nIndex];
        }

        public int GetIndex(ITreeTableNode node)
        {
            return _children.IndexOf(node as MasterOverviewNode);
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            MasterOverviewNode node = _children[nIndex1];
            _children[nIndex1] = _children[nIndex2];
            _children[nIndex2] = node;
        }

        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case COLUMN_NAME:
                    return new IconLabelTreeTableViewCellData(_image, Name);
                case COLUMN_ADDRESS:
                    return Address;
                case COLUMN_INCREMENT_ADDRESS:
                    return IncrementAddress;
                case COLUMN_STATE:
                    return State;
                case COLUMN_CRC:
                    return Crc;
                default:
                    return null;
            }
        }

        /// <summary>The overview is read-only.</summary>
        public void SetValue(int nColumnIndex, object value)
        {
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }
    }
}
