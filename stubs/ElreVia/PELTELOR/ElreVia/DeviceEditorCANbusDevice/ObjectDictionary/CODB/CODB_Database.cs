// Stand-in of the host (IDE core) type CODB_Database: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary.CODB
{
    /// <summary>The CANopen object database: the standard names of the objects of the communication area.</summary>
    public class CODB_Database
    {
        /// <summary>The standard name of the object at the index, or null when the database has none.</summary>
        public string GetObjectName(uint uiIndex)
        {
            if (uiIndex >= 0x1400 && uiIndex <= 0x15FF)
                return "RPDO communication parameter";
            if (uiIndex >= 0x1600 && uiIndex <= 0x17FF)
                return "RPDO mapping parameter";
            if (uiIndex >= 0x1800 && uiIndex <= 0x19FF)
                return "TPDO communication parameter";
            if (uiIndex >= 0x1A00 && uiIndex <= 0x1BFF)
                return "TPDO mapping parameter";
            return null;
        }
    }
}
