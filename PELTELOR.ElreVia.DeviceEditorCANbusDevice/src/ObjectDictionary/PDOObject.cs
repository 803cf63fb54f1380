// Written for this build: part of the CANopen device editor's object dictionary (family code not shipped with 113).
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary.CODB;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary
{
    /// <summary>
    /// A PDO: its communication object (RX 16#1400.., TX 16#1800..; sub-index 1 COB-ID, 2
    /// transmission type) and its mapping object 16#200 above it.
    /// </summary>
    public class PDOObject
    {
        private const uint MAPPING_OFFSET = 0x200;
        private const uint TX_COMMUNICATION = 0x1800;

        public uint uiIndex;
        public ObjectOwner eOwner;
        public PDOCOBID COBID = new PDOCOBID();
        public byte byTransmissionType = 0xFF;
        public List<PDOMappingEntry> lMappings = new List<PDOMappingEntry>();

        /// <summary>The bytes the mapped entries take (a PDO carries 8).</summary>
        public uint uiByteSize
        {
            get
            {
                uint uiBits = 0;
                foreach (PDOMappingEntry mapping in lMappings)
                    uiBits += mapping.byBitSize;
                return (uiBits + 7) / 8;
            }
        }

        /// <summary>Reads the PDO at the index; false when its communication object is missing or not structured.</summary>
        public bool ReadFromOD(CANObjectDictionary OD, uint uiIndex)
        {
            IStructuredObject comObj = OD.GetObject(uiIndex) as IStructuredObject;
            if (comObj == null)
                return false;
            this.uiIndex = uiIndex;
            eOwner = comObj.Owner;
            COBID.uiCOBID = ODValueConverter.GetUIntValue(comObj.SubObjectList.GetSubObject(1), 0, out COBID.bIsFormula);
            byTransmissionType = (byte)ODValueConverter.GetUIntValue(comObj.SubObjectList.GetSubObject(2), 0xFF);
            lMappings = new List<PDOMappingEntry>();
            IStructuredObject mappingObj = OD.GetObject(uiIndex + MAPPING_OFFSET) as IStructuredObject;
            if (mappingObj != null)
            {
                uint uiCount = ODValueConverter.GetUIntValue(mappingObj.SubObjectList.GetSubObject(0), 0);
                for (uint i = 1; i <= uiCount; i++)
                {
                    PDOMappingEntry mapping = new PDOMappingEntry();
                    if (mapping.ReadFromOD(OD, mappingObj.SubObjectList.GetSubObject(i)))
                        lMappings.Add(mapping);
                }
            }
            return true;
        }

        /// <summary>
        /// The defaults of a new PDO: the first four of each direction take the COB-IDs of the
        /// predefined connection set ($NODEID+16#180/16#200 onwards), the others are not valid
        /// (bit 31) until configured; transmission type 255 (event driven).
        /// </summary>
        public void SetDefaultSettings(CODB_Database database)
        {
            bool bTx = uiIndex >= TX_COMMUNICATION;
            uint uiNumber = uiIndex - (bTx ? TX_COMMUNICATION : 0x1400);
            if (uiNumber < 4)
            {
                COBID.uiCOBID = (bTx ? 0x180u : 0x200u) + uiNumber * 0x100;
                COBID.bIsFormula = true;
            }
            else
            {
                COBID.uiCOBID = 0x80000000;
                COBID.bIsFormula = false;
            }
            byTransmissionType = 0xFF;
        }

        /// <summary>Writes the communication and mapping objects (replacing those at the indexes), named as in the object database.</summary>
        public void SaveToOD(CANObjectDictionary OD, CODB_Database database)
        {
            DeleteCOMObject(OD);
            DeleteMappingObjects(OD);

            IStructuredObject comObj = OD.AddStructuredObject(database.GetObjectName(uiIndex), uiIndex, ObjectTypes.RECORD, eOwner);
            comObj.SubObjectList.AddSubObject(0, "Highest sub-index supported", ObjectTypes.VAR, DataTypes.UNSIGNED8, AccessTypes.ACCESS_CONST).DefaultValue = EDSHelper.ConvertStringAsHex(2, 2);
            string stCOBID = EDSHelper.ConvertStringAsHex(COBID.uiCOBID, 0);
            comObj.SubObjectList.AddSubObject(1, "COB-ID", ObjectTypes.VAR, DataTypes.UNSIGNED32, AccessTypes.ACCESS_RW).DefaultValue = COBID.bIsFormula ? "$NODEID+" + stCOBID : stCOBID;
            comObj.SubObjectList.AddSubObject(2, "Transmission type", ObjectTypes.VAR, DataTypes.UNSIGNED8, AccessTypes.ACCESS_RW).DefaultValue = EDSHelper.ConvertStringAsHex(byTransmissionType, 2);

            IStructuredObject mappingObj = OD.AddStructuredObject(database.GetObjectName(uiIndex + MAPPING_OFFSET), uiIndex + MAPPING_OFFSET, ObjectTypes.RECORD, eOwner);
            mappingObj.SubObjectList.AddSubObject(0, "Number of mapped objects", ObjectTypes.VAR, DataTypes.UNSIGNED8, AccessTypes.ACCESS_RW).DefaultValue = EDSHelper.ConvertStringAsHex((uint)lMappings.Count, 2);
            for (int i = 0; i < lMappings.Count; i++)
            {
                mappingObj.SubObjectList.AddSubObject((uint)(i + 1), "Mapping entry " + (i + 1), ObjectTypes.VAR, DataTypes.UNSIGNED32, AccessTypes.ACCESS_RW).DefaultValue = EDSHelper.ConvertStringAsHex(lMappings[i].Value, 8);
            }
        }

        /// <summary>Removes the communication object, if there is one.</summary>
        public void DeleteCOMObject(CANObjectDictionary OD)
        {
            if (OD.GetObject(uiIndex) != null)
                OD.RemoveObject(uiIndex);
        }

        /// <summary>Removes the mapping object, if there is one.</summary>
        public void DeleteMappingObjects(CANObjectDictionary OD)
        {
            if (OD.GetObject(uiIndex + MAPPING_OFFSET) != null)
                OD.RemoveObject(uiIndex + MAPPING_OFFSET);
        }
    }
}
