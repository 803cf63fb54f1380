/*
 * Rebuilds the PDO mappings and object dictionary entries for the I/O ranges of a CANopen device.
 * CreatePDOMappings must run first. It loads PDO info from the dictionary and pulls every
 * range-owned PDO out of the TX and RX lists into removal lists. It then packs the new ranges into
 * PDOs, reusing those removed PDOs before allocating fresh indices. SaveToOD deletes whatever
 * removed PDOs were not reused, writes the new PDOs and recreates the range array objects,
 * emptying the shared private lists as it goes.
 */
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice
{
    public class IoRangeHelper
    {
        #region --- Fields ---
        /// <summary>
        /// Database handed to new PDOs for their default settings and to PDOObject.SaveToOD.
        /// </summary>
        private ObjectDictionary.CODB.CODB_Database _database;
        private ObjectDictionary.CANObjectDictionary _OD;
        /// <summary>
        /// Target configuration; each entry becomes an array object and, through AutoMapRanges,
        /// mapping entries in TX or RX PDOs.
        /// </summary>
        private List<IORange> _lNewIoRange;

        private ObjectDictionary.PDOInfo _pdoinfo;
        /// <summary>
        /// Filled by CreatePDOMappings with the range-owned RX PDOs. AutoMapRanges takes reusable
        /// PDOs from the front of this list, and SaveToOD deletes whatever remains.
        /// </summary>
        private List<ObjectDictionary.PDOObject> _lRxPDOsToRemove;
        private List<ObjectDictionary.PDOObject> _lTxPDOsToRemove;
        /// <summary>
        /// Every PDO that received range mappings, reused or new, in the order first used; SaveToOD
        /// writes each one.
        /// </summary>
        private List<ObjectDictionary.PDOObject> _lNewIoRangePDOs;
        #endregion

        #region --- Constructor ---
        public IoRangeHelper(ObjectDictionary.CANObjectDictionary OD, ObjectDictionary.CODB.CODB_Database database, List<IORange> lNewIoRange)
        {
            _OD = OD;
            _database = database;
            _lNewIoRange = lNewIoRange;
        }
        #endregion


        #region --- Methods ---
        /// <summary>
        /// Initializes mappings.
        /// Call this before calling SaveToOD.
        /// </summary>
        public void CreatePDOMappings()
        {
            // Fresh snapshot on each call, so running this again starts over from the dictionary's
            // current PDO objects.
            _pdoinfo = new ObjectDictionary.PDOInfo(_OD);

            // add all IORange-PDOs to a temp list and remove them afterwards...
            _lTxPDOsToRemove = new List<ObjectDictionary.PDOObject>();
            _lRxPDOsToRemove = new List<ObjectDictionary.PDOObject>();
            _lNewIoRangePDOs = new List<ObjectDictionary.PDOObject>();

            // TX-PDO, IN bzw. Input
            foreach (KeyValuePair<uint, ObjectDictionary.PDOObject> de in _pdoinfo.lTxPDOList)
            {
                ObjectDictionary.PDOObject TxPdo = de.Value;
                if (TxPdo.eOwner == ObjectDictionary.ObjectOwner.IORange)
                {
                    // Collected first and removed in a second loop, because removing entries while
                    // enumerating the sorted list would invalidate its enumerator.
                    _lTxPDOsToRemove.Add(TxPdo);
                }
            }
            foreach(ObjectDictionary.PDOObject pdo in _lTxPDOsToRemove)
            {
                _pdoinfo.lTxPDOList.Remove(pdo.uiIndex);
            }

            // RX-PDO, OUT bzw. Output
            foreach (KeyValuePair<uint, ObjectDictionary.PDOObject> de in _pdoinfo.lRxPDOList)
            {
                ObjectDictionary.PDOObject RxPdo = de.Value;
                if (RxPdo.eOwner == ObjectDictionary.ObjectOwner.IORange)
                {
                    _lRxPDOsToRemove.Add(RxPdo);
                }
            }
            foreach (ObjectDictionary.PDOObject pdo in _lRxPDOsToRemove)
            {
                _pdoinfo.lRxPDOList.Remove(pdo.uiIndex);
            }

            // Input ranges are mapped first, then output ranges. Each pass only touches its own
            // removal list and PDO list.
            AutoMapRanges(IORangeEnum.Input, _lNewIoRange);
            AutoMapRanges(IORangeEnum.Output, _lNewIoRange);
        }

        /// <summary>
        /// Saves all changes to the given object dictionary.
        /// </summary>
        public void SaveToOD()
        {
            // delete all marked RX-PDO
            foreach (ObjectDictionary.PDOObject pdo in _lRxPDOsToRemove)
            {
                // Only PDOs that AutoMapRanges did not reuse remain in this list, since it removes
                // each one it takes. Reused PDOs are therefore not deleted here.
                pdo.DeleteCOMObject(_OD);
                pdo.DeleteMappingObjects(_OD);
            }
            _lRxPDOsToRemove.Clear();
            // delete all marked TX-PDO
            foreach (ObjectDictionary.PDOObject pdo in _lTxPDOsToRemove)
            {
                pdo.DeleteCOMObject(_OD);
                pdo.DeleteMappingObjects(_OD);
            }
            _lTxPDOsToRemove.Clear();

            // save all category IORanges to the PDO objects...
            foreach(ObjectDictionary.PDOObject pdo in _lNewIoRangePDOs)
            {
                // Deletion runs before this. Within one direction a fresh PDO is only created once
                // every removed PDO has been reused, so none of that direction's deleted PDOs are
                // still pending when these are written.
                pdo.SaveToOD(_OD, _database);
            }

            _lNewIoRangePDOs.Clear();
            SaveObjects();
        }
        /// <summary>
        /// Auto-maps the IORanages for the given IoType (input or output) into the picture.
        /// Register all new PDOs into the given lists.
        /// </summary>
        /// <param name="IoType">IORangeEnum.Input to map input ranges, IORangeEnum.Output to map output ranges</param>
        /// <param name="lNewIoRange">list with the current io range configuration</param>
        private void AutoMapRanges(IORangeEnum IoType, List<IORange> lNewIoRange)
        {
            // Picks the removal list and live PDO list for this direction. Both are the shared
            // fields, so changes made here carry over into SaveToOD.
            List<ObjectDictionary.PDOObject> lPDOsToRemove;
            SortedList<uint, ObjectDictionary.PDOObject> lPDOList;
            if (IoType == IORangeEnum.Output)
            {
                lPDOsToRemove = _lRxPDOsToRemove;
                lPDOList = _pdoinfo.lRxPDOList;
            }
            else
            {
                lPDOsToRemove = _lTxPDOsToRemove;
                lPDOList = _pdoinfo.lTxPDOList;
            }

            // remove all PDO mappings
            foreach (ObjectDictionary.PDOObject pdo in lPDOsToRemove)
            {
                // Old mappings are dropped so that a reused PDO only carries the entries added
                // below.
                pdo.lMappings.Clear();
            }

            // Kept across ranges of the same direction, so consecutive ranges are packed into one
            // PDO unless a range forces a new one or space runs out.
            ObjectDictionary.PDOObject currentPdo = null;
            foreach (IORange range in lNewIoRange)
            {
                if (range.IOType != IoType)
                {
                    continue;
                }
                // A forced range always begins a new PDO. The first matching range does too,
                // because currentPdo starts out null.
                if(range.bForceNewPdo)
                {
                    currentPdo = null;
                }

                // get byte size of datatype
                uint uiDatatypeSize = ConfigHelper.GetSizeOfDataType(range.stDatatype);
                // A range with nCount of zero or below adds no mappings and, unless forced, leaves
                // the current PDO open for the next range.
                for (int i = 0; i < range.nCount; i++)
                {
                    // PDO with less space
                    if (currentPdo != null &&
                        8u - currentPdo.uiByteSize < uiDatatypeSize)
                    {
                        // Eight bytes is the PDO payload limit used here. For example, with
                        // uiByteSize 7 and a 2-byte type only 1 byte remains, so this entry goes
                        // into another PDO.
                        currentPdo = null;
                    }

                    if (currentPdo == null)
                    {
                        // try to reuse old PDO 
                        if (lPDOsToRemove.Count > 0)
                        {
                            // Reuse takes the first entry of the removal list, puts it back in the
                            // live PDO list under its old index and records it for saving.
                            currentPdo = lPDOsToRemove[0];
                            _lNewIoRangePDOs.Add(currentPdo);
                            lPDOsToRemove.Remove(currentPdo);
                            lPDOList.Add(currentPdo.uiIndex, currentPdo);
                        }
                        else
                        {
                            // create a new PDO
                            uint uiNewIdx;

                            if(IoType == IORangeEnum.Output)
                            {
                                uiNewIdx = _pdoinfo.GetNextFreeRxPDOIdx();
                            }
                            else
                            {
                                uiNewIdx = _pdoinfo.GetNextFreeTxPDOIdx();
                            }

                            currentPdo = new ObjectDictionary.PDOObject();
                            currentPdo.uiIndex = uiNewIdx;
                            currentPdo.SetDefaultSettings(_database);
                            // Marking the owner as IORange lets the next CreatePDOMappings run
                            // find and reclaim this PDO.
                            currentPdo.eOwner = ObjectDictionary.ObjectOwner.IORange;
                            _lNewIoRangePDOs.Add(currentPdo);
                            lPDOList.Add(currentPdo.uiIndex, currentPdo);
                        }
                    }
                    ObjectDictionary.PDOMappingEntry mappingEntry = new ObjectDictionary.PDOMappingEntry();
                    mappingEntry.eOwner = ObjectDictionary.ObjectOwner.IORange;
                    mappingEntry.uiMappedIndex = range.uiIndex;
                    // Subindex follows the entry position within the range, starting at 1,
                    // matching the sub-objects SaveObjects creates. Bit size is the byte size
                    // times 8, so a 4-byte type gives 32.
                    mappingEntry.byMappedSubIdx = (byte)(i + 1);
                    mappingEntry.byBitSize = (byte)(uiDatatypeSize * 8);
                    // Add mapping to current PDO
                    currentPdo.lMappings.Add(mappingEntry);
                }
            }
        }
        /// <summary>
        /// Tragen's in den OD ein
        /// </summary>
        private void SaveObjects()
        {
            // Range objects are gathered first and removed afterwards so the dictionary is not
            // changed while it is being enumerated.
            List<ObjectDictionary.IODObject> lobjects = new List<ObjectDictionary.IODObject>();

            foreach (ObjectDictionary.IODObject obj in _OD)
            {
                if (obj.Owner != ObjectDictionary.ObjectOwner.IORange)
                    continue;
                // Only indices from 0x2000 upward are cleared; range-owned objects below that are
                // kept.
                if (obj.Index < 0x2000)
                    continue;
                lobjects.Add(obj);
            }

            foreach (ObjectDictionary.IODObject obj in lobjects)
            {
                _OD.RemoveObject(obj.Index);
            }

            // neue objekte anlegen
            foreach (IORange ior in _lNewIoRange)
            {
                ObjectDictionary.DataTypes eType;
                ObjectDictionary.AccessTypes eAccess;
                ulong ulMin;
                ulong ulMax;

                ObjectDictionary.IStructuredObject StructObj;
                ObjectDictionary.ISimpleObject DummyObj;
                // Each range becomes an ARRAY object at its own index, with subindex 0 holding the
                // entry count as a constant UNSIGNED8.
                StructObj = _OD.AddStructuredObject(ior.stRangeName, ior.uiIndex, ObjectDictionary.ObjectTypes.ARRAY, ObjectDictionary.ObjectOwner.IORange);
                DummyObj = StructObj.SubObjectList.AddSubObject(0,
                    "Number of Entries",
                    ObjectDictionary.ObjectTypes.VAR,
                    ObjectDictionary.DataTypes.UNSIGNED8,
                    ObjectDictionary.AccessTypes.ACCESS_CONST
                );
                DummyObj.DefaultValue = ObjectDictionary.EDSHelper.ConvertStringAsHex((uint)ior.nCount, 2);


                ConfigHelper.GetDataType(ior.stDatatype, out eType, out ulMin, out ulMax);

                ObjectDictionary.IoChannelSection Section = new ObjectDictionary.IoChannelSection();

                // The section name combines direction, index and range name. For example, an input
                // range named Temps at 0x2000 gives "Tx IoRange 16#2000: Temps".
                if (ior.IOType == IORangeEnum.Input)
                    Section.Name = "Tx ";
                else
                    Section.Name = "Rx ";
                Section.Name = Section.Name + "IoRange 16#";
                Section.Name = Section.Name + ior.uiIndex.ToString("X");
                Section.Name = Section.Name + ": ";
                Section.Name = Section.Name + ior.stRangeName;
                Section.Description = "16#" + ior.uiIndex.ToString("X");
                // Input entries are read-only, while output entries get ACCESS_RWW.
                if (ior.IOType == IORangeEnum.Input)
                    eAccess = ObjectDictionary.AccessTypes.ACCESS_RO;
                else
                    eAccess = ObjectDictionary.AccessTypes.ACCESS_RWW;


                ObjectDictionary.ISimpleObject obj;
                for (int i = 0; i < ior.nCount; i++)
                {
                    // Entries are named after the range with a 1-based suffix, such as Temps_1.
                    // Each is described by index and hex subindex, so entry 10 of 0x2000 gets
                    // "16#2000:16#A".
                    obj = StructObj.SubObjectList.AddSubObject((uint)(i + 1), ior.stRangeName + "_" + (i + 1).ToString(), ObjectDictionary.ObjectTypes.VAR, eType, eAccess);
                    obj.PDOMapping = true;
                    if (ior.IOType == IORangeEnum.Input)
                        obj.IoChannelDescription.IOChannelType = PELTELOR.ElreVia.DeviceObject.ChannelType.INPUT;
                    else
                        obj.IoChannelDescription.IOChannelType = PELTELOR.ElreVia.DeviceObject.ChannelType.OUTPUT;

                    obj.IoChannelDescription.stDataType = "std:" + ior.stDatatype;
                    obj.IoChannelDescription.Section = Section;
                    obj.IoChannelDescription.stDescription = "16#" + ior.uiIndex.ToString("X") + ":16#" + (i + 1).ToString("X");
                    obj.IoChannelDescription.stName = obj.ParameterName;
                }
            }
        }
        #endregion

    }
}
