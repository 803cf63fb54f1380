// Missing vendor code (CodeObject), written for this build with only the members that parts 166, 200 and 201 use; not the
// vendor's own library.
using System;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;

namespace CodeObject
{
    /// <summary>Tells by a device's identification whether an object is a device of one kind.</summary>
    public class DeviceLook
    {
        readonly Func<IDeviceIdentification, bool> _isDevice;

        public DeviceLook(Func<IDeviceIdentification, bool> isDevice)
        {
            if (isDevice == null)
                throw new ArgumentNullException("isDevice");
            _isDevice = isDevice;
        }

        /// <summary>True when the stub is a device of this kind; false for null and for objects that are no devices.</summary>
        /// <summary>True when the identification is one of the look's devices (false for null).</summary>
        public bool IsDevice(IDeviceIdentification identification)
        {
            return identification != null && _isDevice(identification);
        }

        public bool IsDevice(IMetaObjectStub stub)
        {
            IDeviceIdentification identification = stub.GetDeviceIdentification();
            return identification != null && _isDevice(identification);
        }
    }
}
