// Written for this build: part of the CANopen device editor's object dictionary (family code not shipped with 113).
namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary
{
    /// <summary>Who made an object of the dictionary, and so who may rebuild or remove it.</summary>
    public enum ObjectOwner
    {
        /// <summary>From the device description.</summary>
        Device,
        /// <summary>Made by the user's I/O range configuration.</summary>
        IORange,
        /// <summary>Made by the user's SDO parameter range configuration.</summary>
        SDORange
    }
}
