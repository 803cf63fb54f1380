// Written for this build: part of the CANopen device editor's object dictionary (family code not shipped with 113).
namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary
{
    /// <summary>One entry of a PDO mapping: the mapped object, sub-index and bit length.</summary>
    public class PDOMappingEntry
    {
        public ObjectOwner eOwner;
        public uint uiMappedIndex;
        public byte byMappedSubIdx;
        public byte byBitSize;

        /// <summary>The entry's value in the mapping object: index (16 bits), sub-index (8), bit length (8).</summary>
        public uint Value
        {
            get { return (uiMappedIndex << 16) | ((uint)byMappedSubIdx << 8) | byBitSize; }
        }

        /// <summary>Reads the entry from a mapping sub-object; false for an empty (zero) entry.</summary>
        public bool ReadFromOD(CANObjectDictionary OD, ISimpleObject mappingObject)
        {
            uint uiValue = ODValueConverter.GetUIntValue(mappingObject, 0);
            if (uiValue == 0)
                return false;
            eOwner = mappingObject.Owner;
            uiMappedIndex = uiValue >> 16;
            byMappedSubIdx = (byte)(uiValue >> 8);
            byBitSize = (byte)uiValue;
            return true;
        }
    }
}
