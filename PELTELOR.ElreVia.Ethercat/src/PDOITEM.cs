// Written for this build: a process data object of a slave (PDO) and its entries, as the EtherCAT plug-in reads them from
// the description (XMLFileHelper) and keeps them in the slave connector's parameters (LoadSavePDOData).
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Ethercat
{
    /// <summary>The direction of a PDO: outputs of the master (RX) or inputs (TX).</summary>
    public enum PDOTYPE
    {
        RX,
        TX
    }

    public class PDOITEM
    {
        public uint uiIndex;
        public string sName = string.Empty;
        public PDOTYPE Type;
        /// <summary>The sync manager the PDO is assigned to (-1: none, the PDO is not in the process image).</summary>
        public int iSm = -1;
        /// <summary>The sync manager the description expects the PDO in.</summary>
        public int iExpectedSm = -1;
        public int iSyncUnit;
        public bool bFixed;
        public bool bMandatory;
        public bool bVirtual;
        public bool bDependOnSlot;
        public bool bDependOnSlotGroup;
        public bool bOverwrittenByModule;
        public bool bOverwrittenByModuleDefined;
        public int iPdoEntryCount;
        /// <summary>The id of the parameter the PDO is kept in (-1: none).</summary>
        public long lParameterId = -1;
        public LList<PDOITEMENTRY> Entry = new LList<PDOITEMENTRY>();
        /// <summary>The PDOs that cannot be assigned together with this one.</summary>
        public LList<uint> Exclude = new LList<uint>();

        public string Name
        {
            get { return sName; }
        }

        /// <summary>A copy with copies of the entries.</summary>
        public PDOITEM Clone()
        {
            var copy = new PDOITEM();
            copy.Clone(this);
            return copy;
        }

        /// <summary>Takes the values and copies of the entries of the other PDO.</summary>
        public void Clone(PDOITEM other)
        {
            uiIndex = other.uiIndex;
            sName = other.sName;
            Type = other.Type;
            iSm = other.iSm;
            iExpectedSm = other.iExpectedSm;
            iSyncUnit = other.iSyncUnit;
            bFixed = other.bFixed;
            bMandatory = other.bMandatory;
            bVirtual = other.bVirtual;
            bDependOnSlot = other.bDependOnSlot;
            bDependOnSlotGroup = other.bDependOnSlotGroup;
            bOverwrittenByModule = other.bOverwrittenByModule;
            bOverwrittenByModuleDefined = other.bOverwrittenByModuleDefined;
            iPdoEntryCount = other.iPdoEntryCount;
            lParameterId = other.lParameterId;
            Entry = new LList<PDOITEMENTRY>();
            foreach (PDOITEMENTRY entry in other.Entry)
                Entry.Add(entry.Clone());
            Exclude = new LList<uint>(other.Exclude);
        }
    }

    public class PDOITEMENTRY
    {
        public uint uiIndex;
        public ushort usSubIndex;
        /// <summary>The size in bits.</summary>
        public uint uiSize;
        public string sName = string.Empty;
        public string sDataType = string.Empty;
        public bool bDependOnSlot;
        public bool bDependOnSlotGroup;
        /// <summary>Whether the bytes of the entry are swapped in the process image.</summary>
        public bool SwapData;
        /// <summary>The id of the channel parameter of the entry (-1: none).</summary>
        public long lParameterId = -1;

        public PDOITEMENTRY Clone()
        {
            return (PDOITEMENTRY)MemberwiseClone();
        }
    }
}
