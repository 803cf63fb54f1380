// Written for this build: an entry of a slave's object dictionary (CoE object or servo drive parameter), as the EtherCAT
// plug-in's pages, dialogs and XMLFileHelper fill and read it (start-up parameters are lists of these).
using System.Collections;

namespace PELTELOR.ElreVia.Ethercat
{
    public class SDOITEM
    {
        public uint uiIndex;
        public ushort usSubIndex;
        /// <summary>The size in bits.</summary>
        public uint uiSize;
        /// <summary>The bit offset of a member inside its object.</summary>
        public uint uiBitOffs;
        public string sName = string.Empty;
        public string sComment = string.Empty;
        /// <summary>The IEC data type ("UINT", "ARRAY [0..3] OF BYTE", ...).</summary>
        public string sDataType = string.Empty;
        /// <summary>The access flags as the description writes them ("RO", "RW", ...), empty for a row that only groups.</summary>
        public string sFlags = string.Empty;
        /// <summary>The default value (IEC literal).</summary>
        public string sDefault = string.Empty;
        /// <summary>The value the user configured (IEC literal, or a comma list of bytes).</summary>
        public string sValue = string.Empty;
        /// <summary>The default value of a start-up parameter as stored.</summary>
        public string sDefaultValue = string.Empty;
        public string stMinValue = string.Empty;
        public string stMaxValue = string.Empty;
        /// <summary>The state transition the start-up parameter is written in.</summary>
        public string sTransition = string.Empty;
        /// <summary>The texts of the values of an enumeration (value -> text).</summary>
        public SortedList htEnumTexts = new SortedList();
        /// <summary>The data type index of an object read online (0x800..0xFFF: an enumeration of the device).</summary>
        public ushort wDataType;
        public bool bIsReadable;
        public bool bIsWritable;
        public bool bIsMappable;
        public bool bIsReceivePDO;
        public bool bIsTransmitPDO;
        public bool bReadOnly;
        public bool bCompleteAccess;
        public bool bCompleteAccessPossible;
        public bool bAbortWhenError;
        public bool bJumpLineWhenError;
        public uint uiJumpLine;
        /// <summary>The line of the start-up parameter in its list (from 1).</summary>
        public uint uiLine;
        public bool bDependsOnSlot;
        public bool bDependsOnSlotGroup;
        /// <summary>A servo drive parameter (an IDN) rather than a CoE object.</summary>
        public bool bIsSercos3;
        public int iSercosChannel;
        /// <summary>A parameter of a safety module's parameter mapping and its bits there.</summary>
        public bool bIsSafetyMapping;
        public uint uiStartBit;
        public uint uiEndBit;
    }
}
