// Written for this build: the EtherCAT plug-in's model of a slave while its description is converted (the converter reads
// the ESI device into it, then builds the repository's description from it): FMMUs, sync managers, PDOs and their entries.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Ethercat
{
    public class ETCDevice
    {
        public int nNumberofFMMUs;
        public List<ETCFMMU> fmmu = new List<ETCFMMU>();
        public List<ETCSM> sm = new List<ETCSM>();
        public List<RXTXPDO> rxpdo = new List<RXTXPDO>();
        public List<RXTXPDO> txpdo = new List<RXTXPDO>();
        /// <summary>The device has an FMMU for the mailbox state.</summary>
        public bool bhasMailboxState;
        /// <summary>The bits of the outputs (inputs) of the PDOs that are assigned to a sync manager.</summary>
        public uint uidefaultOutputBitsize;
        public uint uidefaultInputBitsize;
        /// <summary>The device's sync units are separate.</summary>
        public bool xSeparateSu;
    }

    /// <summary>An FMMU of the description: its direction and the sync manager (sync unit) it refers to (empty: none).</summary>
    public class ETCFMMU
    {
        public string sType = string.Empty;
        public string sSm = string.Empty;
        public string sSu = string.Empty;
        public bool bOpOnly;
    }

    /// <summary>A sync manager of the description (numbers as written: hexadecimal without prefix for addresses and control byte).</summary>
    public class ETCSM
    {
        public string sType = string.Empty;
        public string sStartAddress;
        public string sControlByte;
        /// <summary>The default size in bytes (null: the description gives none).</summary>
        public string sDefaultSize;
        public string sEnable;
        public bool bOpOnly;
    }

    /// <summary>A PDO of the description and its entries.</summary>
    public class RXTXPDO
    {
        public string sIndex = string.Empty;
        public string sName = string.Empty;
        /// <summary>The sync manager the PDO is assigned to (-1: none).</summary>
        public int iSm = -1;
        public bool bFixed;
        public bool bMandatory;
        public List<XMLPDOENTRY> Entry = new List<XMLPDOENTRY>();
    }

    /// <summary>
    /// An entry of a PDO: index, sub-index, size in bits, name, type; <see cref="sDefault"/> is the sync manager of its PDO (empty when
    /// the PDO is assigned to none), <see cref="sSU"/> the sync unit.
    /// </summary>
    public class XMLPDOENTRY
    {
        public string sIndex = string.Empty;
        public string sSubIndex = string.Empty;
        public string sSize = string.Empty;
        public string sName = string.Empty;
        public string sDataType = string.Empty;
        public string sDefault = string.Empty;
        public string sSU = string.Empty;
    }
}
