// Written for this build: part of the CANopen device editor's object dictionary (family code not shipped with 113).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary
{
    /// <summary>The PDOs of an object dictionary: RX at 16#1400..16#15FF, TX at 16#1800..16#19FF.</summary>
    public class PDOInfo
    {
        private const uint RX_FIRST = 0x1400;
        private const uint TX_FIRST = 0x1800;
        private const uint COUNT = 0x200;

        public SortedList<uint, PDOObject> lRxPDOList = new SortedList<uint, PDOObject>();
        public SortedList<uint, PDOObject> lTxPDOList = new SortedList<uint, PDOObject>();

        public PDOInfo(CANObjectDictionary OD)
        {
            Read(OD, RX_FIRST, lRxPDOList);
            Read(OD, TX_FIRST, lTxPDOList);
        }

        private static void Read(CANObjectDictionary OD, uint uiFirst, SortedList<uint, PDOObject> list)
        {
            for (uint i = uiFirst; i < uiFirst + COUNT; i++)
            {
                if (OD.GetObject(i) == null)
                    continue;
                PDOObject pdo = new PDOObject();
                if (pdo.ReadFromOD(OD, i))
                    list.Add(i, pdo);
            }
        }

        /// <summary>The lowest RX-PDO index that the list does not hold.</summary>
        public uint GetNextFreeRxPDOIdx()
        {
            return GetNextFree(RX_FIRST, lRxPDOList);
        }

        /// <summary>The lowest TX-PDO index that the list does not hold.</summary>
        public uint GetNextFreeTxPDOIdx()
        {
            return GetNextFree(TX_FIRST, lTxPDOList);
        }

        private static uint GetNextFree(uint uiFirst, SortedList<uint, PDOObject> list)
        {
            for (uint i = uiFirst; i < uiFirst + COUNT; i++)
            {
                if (!list.ContainsKey(i))
                    return i;
            }
            throw new InvalidOperationException("All 512 PDOs of this direction are in use.");
        }
    }
}
