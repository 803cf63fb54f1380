// Written for this build: the EtherCAT plug-in's data of a slave while its process data variables are exported
// (EtherCATExportXML) and its IO-Link channels are laid out (IoLinkInJalralor).
using System;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Ethercat
{
    public class EthercatSlaveData
    {
        /// <summary>The name of the slave (the first part of its variables' names).</summary>
        public string stName = string.Empty;
        public Guid objectGuid;
        /// <summary>A slave with modules in slots (its modules' names go into the variables' names).</summary>
        public bool bIsModularSlave;
        /// <summary>The IO-Link channels are made one byte array per direction.</summary>
        public bool bCeateIoLinkAsArray;
        /// <summary>The PDOs of the slave.</summary>
        public LList<PDOITEM> liPdoItems = new LList<PDOITEM>();
        /// <summary>The IO-Link channels of the slave: IO-Link device -> (channel -> its parameter).</summary>
        public LDictionary<Guid, LDictionary<IoLinkProcessData, IParameter>> dictIoLinkChannels = new LDictionary<Guid, LDictionary<IoLinkProcessData, IParameter>>();
    }

    /// <summary>A process data variable of an export.</summary>
    public class EthercatInOutput
    {
        public string stName = string.Empty;
        public string stDataType = string.Empty;
        public string stComment = string.Empty;
        public int iBitSize;
        /// <summary>The bit offset in the slave's process image.</summary>
        public int iBitOffset;
        /// <summary>Input (true) or output.</summary>
        public bool bInput;
    }

    /// <summary>A channel of an IO-Link device inside the process data of its master port.</summary>
    public class IoLinkProcessData
    {
        public string Name;
        public string DataType;
        public ushort BitOffset;
        public ushort BitLength;
        public ushort TotalLength;
        /// <summary>1: input, 2: output.</summary>
        public byte ChannelType;
        /// <summary>The bit the channel starts at in the EtherCAT process data.</summary>
        public ushort BitOffsetEtherCAT;
        /// <summary>Unused bits between channels.</summary>
        public bool FillData;
    }
}
