/*
 * Replaces the SDO-range objects in an object dictionary with the given list of SDO parameters.
 * SaveToOD removes every SDORange-owned object at index 0x2000 or above. It then creates one ARRAY
 * object per parameter, with a constant entry count at subindex 0 and nCount variable entries,
 * none of them PDO-mappable. Read-only parameters yield read-only entries marked as input
 * channels; any other access type yields read/write entries marked as outputs.
 */
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice
{
    public class SdoRangeHelper
    {
        #region --- Fields ---
        private ObjectDictionary.CANObjectDictionary _OD;
        /// <summary>
        /// Target configuration; it fully replaces the existing SDO ranges on each save.
        /// </summary>
        private List<SDOParameter> _lNewSdoRange;
        #endregion

        #region --- Constructor ---
        public SdoRangeHelper(ObjectDictionary.CANObjectDictionary OD, List<SDOParameter> lNewSdoRange)
        {
            _OD = OD;
            _lNewSdoRange = lNewSdoRange;
        }
        #endregion

        #region --- Methods ---
        /// <summary>
        /// Saves all changes to the given object dictionary.
        /// </summary>
        public void SaveToOD()
        {
            SaveObjects();
        }

        /// <summary>
        /// Tragen's in den OD ein
        /// </summary>
        private void SaveObjects()
        {
            // Collected first and removed in a second loop so the dictionary is not modified while
            // it is enumerated.
            List<ObjectDictionary.IODObject> lobjects = new List<ObjectDictionary.IODObject>();

            foreach (ObjectDictionary.IODObject obj in _OD)
            {
                if (obj.Owner != ObjectDictionary.ObjectOwner.SDORange)
                    continue;
                // Indices below 0x2000 are left in place even when owned by an SDO range.
                if (obj.Index < 0x2000)
                    continue;
                lobjects.Add(obj);
            }

            foreach (ObjectDictionary.IODObject obj in lobjects)
            {
                _OD.RemoveObject(obj.Index);
            }

            // neue objekte anlegen
            foreach (SDOParameter sdoparameter in _lNewSdoRange)
            {
                ObjectDictionary.DataTypes eType;
                ObjectDictionary.AccessTypes eAccess;
                ulong ulMin;
                ulong ulMax;

                ObjectDictionary.IStructuredObject StructObj;
                ObjectDictionary.ISimpleObject DummyObj;
                StructObj = _OD.AddStructuredObject(sdoparameter.stRangeName, sdoparameter.uiIndex, ObjectDictionary.ObjectTypes.ARRAY, ObjectDictionary.ObjectOwner.SDORange);
                DummyObj = StructObj.SubObjectList.AddSubObject(0,
                    "Number of Entries",
                    ObjectDictionary.ObjectTypes.VAR,
                    ObjectDictionary.DataTypes.UNSIGNED8,
                    ObjectDictionary.AccessTypes.ACCESS_CONST
                );
                DummyObj.DefaultValue = ObjectDictionary.EDSHelper.ConvertStringAsHex((uint)sdoparameter.nCount, 2);


                ConfigHelper.GetDataType(sdoparameter.stDatatype, out eType, out ulMin, out ulMax);

                ObjectDictionary.IoChannelSection Section = new ObjectDictionary.IoChannelSection();

                // Builds the section label; for example, a read/write parameter named Params at
                // 0x2100 gives "R/W SDORange 16#2100: Params".
                if (sdoparameter.accessType == ObjectDictionary.AccessTypes.ACCESS_RO)
                    Section.Name = "RO ";
                else
                    Section.Name = "R/W ";
                Section.Name = Section.Name + "SDORange 16#";
                Section.Name = Section.Name + sdoparameter.uiIndex.ToString("X");
                Section.Name = Section.Name + ": ";
                Section.Name = Section.Name + sdoparameter.stRangeName;
                Section.Description = "16#" + sdoparameter.uiIndex.ToString("X");
                // Every access type other than ACCESS_RO, including write-only or const, becomes
                // ACCESS_RW.
                if (sdoparameter.accessType == ObjectDictionary.AccessTypes.ACCESS_RO)
                    eAccess = ObjectDictionary.AccessTypes.ACCESS_RO;
                else
                    eAccess = ObjectDictionary.AccessTypes.ACCESS_RW;


                ObjectDictionary.ISimpleObject obj;
                for (int i = 0; i < sdoparameter.nCount; i++)
                {
                    // Entries get subindices 1 to nCount and names with a 1-based suffix, such as
                    // Params_1. A count of zero or less creates only subindex 0.
                    obj = StructObj.SubObjectList.AddSubObject((uint)(i + 1), sdoparameter.stRangeName + "_" + (i + 1).ToString(), ObjectDictionary.ObjectTypes.VAR, eType, eAccess);
                    // Unlike I/O range entries, these are never marked PDO-mappable.
                    obj.PDOMapping = false;
                    if (sdoparameter.accessType == ObjectDictionary.AccessTypes.ACCESS_RO)
                        obj.IoChannelDescription.IOChannelType = PELTELOR.ElreVia.DeviceObject.ChannelType.INPUT;
                    else
                        obj.IoChannelDescription.IOChannelType = PELTELOR.ElreVia.DeviceObject.ChannelType.OUTPUT;

                    obj.IoChannelDescription.stDataType = "std:" + sdoparameter.stDatatype;
                    obj.IoChannelDescription.Section = Section;
                    // The description is the index plus the hex subindex, so entry 12 of 0x2100
                    // gives "16#2100:16#C".
                    obj.IoChannelDescription.stDescription = "16#" + sdoparameter.uiIndex.ToString("X") + ":16#" + (i + 1).ToString("X");
                    obj.IoChannelDescription.stName = obj.ParameterName;
                }
            }
        }
        #endregion

    }
}
