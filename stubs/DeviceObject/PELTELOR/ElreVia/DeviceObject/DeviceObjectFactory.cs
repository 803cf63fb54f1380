// Stand-in half of the host's device object plug-in (type DeviceObjectFactory): compiled into part 028 beside its
// DeviceObject.cs, a plain replacement so the part compiles and runs; not the real host.
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// The factory of the device objects: creates a device from its description's type, id and
    /// version. The stand-in reads no device descriptions, so it has no page of its own in the "add
    /// object" dialog and a device created without arguments has no identification.
    /// </summary>
    [TypeGuid("{A7C3E1F4-2B6D-4E89-9F05-3D8B1C6E4A72}")]
    public class DeviceObjectFactory : IObjectFactory
    {
        class Identification : IDeviceIdentification
        {
            public int Type { get; set; }

            public string Id { get; set; }

            public string Version { get; set; }
        }

        /// <summary>The device of the description: arguments type (a number), id and version.</summary>
        /// <summary>The identification of a module of a device (the fourth argument of Create: its module id).</summary>
        class ModuleIdentification : Identification, IModuleIdentification
        {
            public string ModuleId { get; set; }
        }

        public IObject Create(string[] arguments)
        {
            if (arguments == null || arguments.Length < 3)
                throw new ArgumentException("A device is created from its type, id and version.", "arguments");
            if (arguments.Length > 3 && !string.IsNullOrEmpty(arguments[3]))
                return new DeviceObject(new ModuleIdentification
                {
                    Type = int.Parse(arguments[0], NumberStyles.Integer, CultureInfo.InvariantCulture),
                    Id = arguments[1],
                    Version = arguments[2],
                    ModuleId = arguments[3]
                });
            return new DeviceObject(new Identification
            {
                Type = int.Parse(arguments[0], NumberStyles.Integer, CultureInfo.InvariantCulture),
                Id = arguments[1],
                Version = arguments[2]
            });
        }

        public IObject Create()
        {
            return new DeviceObject();
        }

        /// <summary>Nothing follows the adding of a device in the stand-in.</summary>
        public void ObjectCreated(int nProjectHandle, Guid objectGuid)
        {
        }

        public Type ObjectType
        {
            get { return typeof(DeviceObject); }
        }

        public string Name
        {
            get { return "Device"; }
        }

        public string Description
        {
            get { return "Adds a device."; }
        }

        public Icon LargeIcon
        {
            get { return SystemIcons.Application; }
        }

        public string ObjectBaseName
        {
            get { return "Device"; }
        }

        /// <summary>The name space of the devices' names.</summary>
        public Guid Namespace
        {
            get { return new Guid("{1ee21fdd-5562-44a0-a3ce-665d74916d50}"); }
        }

        public Control WizardPage
        {
            get { return null; }
        }

        public Control ObjectNameControl
        {
            get { return null; }
        }
    }
}
