// Written for this build: part of the CANopen device editor's object dictionary (family code not shipped with 113).
namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary
{
    /// <summary>How an entry shows as an I/O channel: direction, IEC type, section, description and name.</summary>
    public class IoChannelDescription
    {
        public PELTELOR.ElreVia.DeviceObject.ChannelType IOChannelType = PELTELOR.ElreVia.DeviceObject.ChannelType.NoChannel;
        public string stDataType;
        public IoChannelSection Section;
        public string stDescription;
        public string stName;
    }
}
