// Written for this build: part of the CANopen device editor's code that was not shipped with 113 (a user-defined SDO parameter range).
namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice
{
    /// <summary>A user-defined block of service-data parameters of one datatype, stored as an ARRAY object at uiIndex.</summary>
    public class SDOParameter
    {
        public string stRangeName = string.Empty;
        public uint uiIndex;
        public int nCount;
        public string stDatatype = string.Empty;
        public ObjectDictionary.AccessTypes accessType = ObjectDictionary.AccessTypes.ACCESS_RW;
    }
}
