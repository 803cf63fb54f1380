// Written for this build: part of the CANopen device editor's object dictionary (family code not shipped with 113).
namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary
{
    /// <summary>An entry with a value: a sub-object of a structured object.</summary>
    public interface ISimpleObject : IODObject
    {
        uint SubIndex { get; }

        string ParameterName { get; }

        DataTypes DataType { get; }

        AccessTypes AccessType { get; }

        /// <summary>The value as written in a device description: decimal, 0x hexadecimal, or a formula with $NODEID.</summary>
        string DefaultValue { get; set; }

        /// <summary>Whether the entry may be mapped into a PDO.</summary>
        bool PDOMapping { get; set; }

        /// <summary>How the entry shows as an I/O channel of the device.</summary>
        IoChannelDescription IoChannelDescription { get; }
    }
}
