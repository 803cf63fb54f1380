// Written for this build: part of the CANopen device editor's object dictionary (family code not shipped with 113).
namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary
{
    /// <summary>CANopen object codes.</summary>
    public enum ObjectTypes
    {
        VAR = 7,
        ARRAY = 8,
        RECORD = 9
    }
}
