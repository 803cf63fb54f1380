// Written for this build: part of the CANopen device editor's object dictionary (family code not shipped with 113).
namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary
{
    /// <summary>CANopen access types of an entry.</summary>
    public enum AccessTypes
    {
        ACCESS_RO,
        ACCESS_WO,
        ACCESS_RW,
        /// <summary>Read/write, written on process input (mapped into a TX-PDO).</summary>
        ACCESS_RWR,
        /// <summary>Read/write, written on process output (mapped into an RX-PDO).</summary>
        ACCESS_RWW,
        ACCESS_CONST
    }
}
