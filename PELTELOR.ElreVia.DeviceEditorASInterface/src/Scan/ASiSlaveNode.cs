// Written for this build: the AS-Interface plug-in's own row of a slave found by a scan (not shipped).
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorASInterface.Scan
{
    /// <summary>A slave found on the bus: its configuration as scanned and the address it is to get (its own until changed).</summary>
    internal class ASiSlaveNode : AbstractTreeNode
    {
        public ASiSlaveNode(SlaveConfig config, ITreeTableModel treeTableModel, ITreeTableNode parent)
            : base(treeTableModel, parent)
        {
            Config = config;
            NewAddress = config.Address;
        }

        public SlaveConfig Config { get; }

        /// <summary>The address the slave is to get on re-addressing.</summary>
        public byte NewAddress { get; set; }

        /// <summary>Columns: address, IO code, ID code, ID1 code, ID2 code, new address.</summary>
        public override object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0: return ASiAddressParser.Format(Config.Address);
                case 1: return Config.IoCode.ToString("X");
                case 2: return Config.IdCode0.ToString("X");
                case 3: return Config.IdCode1.ToString("X");
                case 4: return Config.IdCode2.ToString("X");
                case 5: return ASiAddressParser.Format(NewAddress);
                default: return string.Empty;
            }
        }

        /// <summary>The new address is edited as text ("5", "5A", "5B"); a text that is no address leaves it.</summary>
        public override void SetValue(int nColumnIndex, object value)
        {
            byte address;
            if (nColumnIndex == 5 && value != null && ASiAddressParser.TryParseAddress(value.ToString(), out address))
                NewAddress = address;
        }

        public override bool IsEditable(int nColumnIndex)
        {
            return nColumnIndex == 5;
        }
    }
}
