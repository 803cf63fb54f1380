/*
 * Reads CANopen safety-related data objects (SRDOs) from an object dictionary. SRDOInfo scans
 * communication indices 0x1301 to 0x1340 and builds an SRDOObject for each one found and readable.
 * It indexes every mapping under both its plain and its inverse mapped object, so GetMapping can
 * find it from either. SRDOObject reads its communication parameters and the paired mapping object
 * 0x80 above, and can delete both. SRDOMapping holds one plain/inverse entry pair and works out
 * its bit offset from the mappings before it.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary.CODB;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary
{
    public enum InformationDirection
    {
        NONE = 0,
        TX = 1,
        RX = 2
    }

    public class SRDOInfo
    {
        /// <summary>
        /// Number of SRDOs read successfully.
        /// </summary>
        public uint uiNrOfSRDOS;
        /// <summary>
        /// Counts every index scanned, so it ends at 64 when at least one SRDO was read and is
        /// reset to 0 when none was.
        /// </summary>
        public uint uiNrOfSRDOSWithGaps;
        public SortedList<uint, SRDOObject> lSRDOList;
        /// <summary>
        /// Keyed by the mapped index shifted left 8 bits plus the subindex, so index 0x6000
        /// subindex 2 gives 0x600002.
        /// </summary>
        private Dictionary<uint, SRDOMapping> _dtSRDOMappingLookup = new Dictionary<uint, SRDOMapping>();

        public SRDOInfo(CANObjectDictionary OD)
        {
            uiNrOfSRDOS = 0;
            uiNrOfSRDOSWithGaps = 0;
            lSRDOList = new SortedList<uint, SRDOObject>();
            SRDOObject SDO;
            for (uint i = 0x1301; i <= 0x1340; i++)
            {
                if (OD.GetObject(i) != null)
                {
                    SDO = new SRDOObject();
                    // Objects that fail to read are skipped, and they are neither counted nor
                    // listed.
                    if (SDO.ReadFromOD(OD, i))
                    {
                        // add mappings to cache
                        foreach (SRDOMapping mapping in SDO.lMappings)
                        {
                            uint key = (((uint)mapping.MappingPlainObject.uiMappedIndex) << 8) + mapping.MappingPlainObject.byMappedSubIdx;
                            // Dictionary.Add throws on a repeated key, so two mapping entries
                            // naming the same object and subindex make the constructor throw.
                            _dtSRDOMappingLookup.Add(key, mapping);
                            key = (((uint)mapping.MappingInverseObject.uiMappedIndex) << 8) + mapping.MappingInverseObject.byMappedSubIdx;
                            _dtSRDOMappingLookup.Add(key, mapping);
                        }

                        lSRDOList.Add(i, SDO);
                        uiNrOfSRDOS++;
                    }
                }
                uiNrOfSRDOSWithGaps++;
            }

            if (uiNrOfSRDOS == 0)
                uiNrOfSRDOSWithGaps = 0;
        }

        /// <summary>
        /// Returns null when no SRDO maps this object and subindex; the key is built the same way
        /// as in the constructor.
        /// </summary>
        public SRDOMapping GetMapping(uint uiMappedIndex, byte byMappedSubIndex)
        {
            uint key = (uiMappedIndex << 8) + byMappedSubIndex;
            SRDOMapping result;
            _dtSRDOMappingLookup.TryGetValue(key, out result);
            return result;
        }

    }

    public class SRDOObject
    {
        #region Members

        public uint uiIndex;
        public ObjectOwner eOwner;
        public IStructuredObject ComObj;
        /// <summary>
        /// Taken from the dictionary's SRDO direction for this index; ReadFromOD sets it before
        /// checking whether the object exists.
        /// </summary>
        private InformationDirection _eAllowedSRDODirection;
        private InformationDirection _eInformationDirection;
        private PDOCOBID _COBID1 = new PDOCOBID();
        private PDOCOBID _COBID2 = new PDOCOBID();
        /// <summary>
        /// Defaults used until ReadFromOD overwrites them.
        /// </summary>
        private byte _byTransmissionType = 0xFE;
        private ushort _uiSCT;
        private bool _bSRVTSupported = true;
        private byte _bySRVT = 20;
        public IStructuredObject MappingObject;
        public List<SRDOMapping> lMappings;

        #endregion

        #region Methods

        /// <summary>
        /// Returns false when the index holds no structured object, or when any step throws, for
        /// instance on a missing communication subindex. Fields set before the failure keep their
        /// new values.
        /// </summary>
        public bool ReadFromOD(CANObjectDictionary OD, uint uiIndex)
        {
            try
            {
                _eAllowedSRDODirection = OD.GetSRDODirection(uiIndex);
                this.uiIndex = uiIndex;
                ComObj = OD.GetObject(uiIndex) as IStructuredObject;
                if (ComObj == null)
                    return false;
                eOwner = ComObj.Owner;

                // Mapping parameters sit 0x80 above the communication object, so 0x1301 pairs with
                // 0x1381. A missing mapping object leaves lMappings empty.
                MappingObject = OD.GetObject(uiIndex + 0x80) as IStructuredObject;

                lMappings = new List<SRDOMapping>();
                if (MappingObject != null)
                {
                    // Subindices come in pairs, with the plain entry at odd i and the inverse at i
                    // + 1 (1/2, 3/4, and so on). The loop stops at the first incomplete pair, and
                    // pairs that fail to read are skipped.
                    for (int i = 1; i < MappingObject.SubObjectList.Count; i += 2)
                    {
                        ISimpleObject MappingPlainObject = MappingObject.SubObjectList.GetSubObject((uint)i);
                        ISimpleObject MappingInverseObject = MappingObject.SubObjectList.GetSubObject((uint)(i + 1));
                        if (MappingPlainObject == null || MappingInverseObject == null)
                            break;
                        SRDOMapping Mapping = new SRDOMapping(this);
                        if (Mapping.ReadFromOD(OD, MappingPlainObject, MappingInverseObject))
                            lMappings.Add(Mapping);
                    }
                }

                // Communication subindices are 1 for direction, 2 for SCT, 3 for SRVT, 4 for
                // transmission type, and 5 and 6 for the two COB-IDs. Each COB-ID also records
                // whether it is a formula.
                _eInformationDirection = (InformationDirection) ODValueConverter.GetUIntValue(ComObj.SubObjectList[1], 0);
                _COBID1.uiCOBID = ODValueConverter.GetUIntValue(ComObj.SubObjectList[5], 0, out _COBID1.bIsFormula);
                _COBID2.uiCOBID = ODValueConverter.GetUIntValue(ComObj.SubObjectList[6], 0, out _COBID2.bIsFormula);
                _byTransmissionType = (byte)ODValueConverter.GetUIntValue(ComObj.SubObjectList[4], 0);
                _uiSCT = (ushort)ODValueConverter.GetUIntValue(ComObj.SubObjectList[2], 0);
                // Subindex 3 is optional; when it is absent, SRVT is stored as 0.
                SRVTSupported = ComObj.SubObjectList.Contains(3);
                if (SRVTSupported)
                    _bySRVT = (byte)ODValueConverter.GetUIntValue(ComObj.SubObjectList[3], 0);
                else
                    _bySRVT = 0;
                return true;
            }
            catch
            {
                return false;
            }
        }

        public PDOCOBID COBID1
        {
            get
            {
                return _COBID1;
            }
            set
            {
                _COBID1 = value;
            }
        }

        public PDOCOBID COBID2
        {
            get
            {
                return _COBID2;
            }
            set
            {
                _COBID2 = value;
            }
        }

        public InformationDirection AllowedInformationDirection
        {
            get
            {
                return _eAllowedSRDODirection;
            }
            set
            {
                _eAllowedSRDODirection = value;
            }
        }

        public InformationDirection InformationDirection
        {
            get
            {
                return _eInformationDirection;
            }
            set
            {
                _eInformationDirection = value;
            }
        }

        public ushort SCT
        {
            get
            {
                return _uiSCT;
            }
            set
            {
                _uiSCT = value;
            }
        }

        public bool SRVTSupported
        {
            get
            {
                return _bSRVTSupported;
            }
            set
            {
                _bSRVTSupported = value;
            }
        }

        public byte SRVT
        {
            get
            {
                return _bySRVT;
            }
            set
            {
                _bySRVT = value;
            }
        }

        public byte TransmissionType
        {
            get
            {
                return _byTransmissionType;
            }
            set
            {
                _byTransmissionType = value;
            }
        }

        public void DeleteCOMObject(CANObjectDictionary OD)
        {
            try
            {
                // Failures while removing are ignored, and the reference is cleared either way.
                OD.RemoveObject(uiIndex);
            }
            catch
            {
            }
            this.ComObj = null;
        }

        public void DeleteMappingObjects(CANObjectDictionary OD)
        {
            try
            {
                OD.RemoveObject(uiIndex + 0x80);
            }
            catch
            {
            }
            this.MappingObject = null;
        }
        #endregion
    }
    /// <summary>
    /// Klasse zur Spezifikation eines SRDO-Mappings
    /// </summary>
    public class SRDOMapping
    {
        #region Members

        public PDOMappingEntry MappingPlainObject;
        public PDOMappingEntry MappingInverseObject;
        public SRDOObject SRDO;

        #endregion

        #region Methods
        public SRDOMapping(SRDOObject SRDO)
        {
            this.SRDO = SRDO;
        }

        public bool ReadFromOD(CANObjectDictionary OD, ISimpleObject MappingPlainObject, ISimpleObject MappingInverseObject)
        {
            // Both entries are replaced before reading, so a failed read leaves partly filled
            // entries behind and returns false.
            this.MappingPlainObject = new PDOMappingEntry();
            this.MappingInverseObject = new PDOMappingEntry();

            if(!this.MappingPlainObject.ReadFromOD(OD, MappingPlainObject))
            {
                return false;
            }
            if (!this.MappingInverseObject.ReadFromOD(OD, MappingInverseObject))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sums the plain-entry bit sizes of the mappings before this one in the owning SRDO, so
        /// preceding sizes 8 and 16 give 24. If this mapping is not in the list, all sizes are
        /// summed.
        /// </summary>
        public uint uiStartBit
        {
            get
            {
                uint ui = 0;
                foreach (SRDOMapping m in SRDO.lMappings)
                {
                    if (m == this) break;
                    ui += m.MappingPlainObject.byBitSize;
                }
                return ui;
            }
        }

        #endregion
    }
}
