// Written for this build: part of the CANopen device editor's object dictionary (family code not shipped with 113).
namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary
{
    /// <summary>A group of I/O channels as shown in the device's I/O mapping.</summary>
    public class IoChannelSection
    {
        public string Name;
        public string Description;
    }
}
