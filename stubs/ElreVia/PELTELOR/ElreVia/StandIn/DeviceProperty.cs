// Stand-in of the host (IDE core) type DeviceProperty: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The device property of a device's stub (under the host's type guid of the device property, which the parts
    /// ask a stub for: 044 finds a device's children and siblings by it). A stored value (in an exported object's meta data,
    /// compared by 185): its identification's type, id, version and, of a module, module id.</summary>
    [Core.Components.TypeGuid("{cdadfc2b-8598-4621-ad56-5b1df7db910f}")]
    internal class DeviceProperty : IDeviceProperty, IArchivable
    {
        public DeviceProperty(IDeviceIdentification identification)
        {
            DeviceIdentification = identification;
        }

        /// <summary>Made by the archive reader, which then sets the stored values.</summary>
        DeviceProperty() : this(new Identification())
        {
        }

        public IDeviceIdentification DeviceIdentification { get; private set; }

        [DefaultSerialization("Type")]
        int Type
        {
            get { return DeviceIdentification == null ? 0 : DeviceIdentification.Type; }
            set { ((Identification)DeviceIdentification).Type = value; }
        }

        [DefaultSerialization("Id")]
        string Id
        {
            get { return DeviceIdentification?.Id; }
            set { ((Identification)DeviceIdentification).Id = value; }
        }

        [DefaultSerialization("Version")]
        string Version
        {
            get { return DeviceIdentification?.Version; }
            set { ((Identification)DeviceIdentification).Version = value; }
        }

        /// <summary>The module id of a module (null for a device); read after the others, it makes the identification a module's.</summary>
        [DefaultSerialization("ModuleId")]
        string ModuleId
        {
            get { return (DeviceIdentification as IModuleIdentification)?.ModuleId; }
            set
            {
                if (value != null)
                    DeviceIdentification = new ModuleIdentification { Type = Type, Id = Id, Version = Version, ModuleId = value };
            }
        }

        /// <summary>An identification read from the archive.</summary>
        class Identification : IDeviceIdentification
        {
            public int Type { get; set; }

            public string Id { get; set; }

            public string Version { get; set; }
        }

        class ModuleIdentification : Identification, IModuleIdentification
        {
            public string ModuleId { get; set; }
        }
    }
}
