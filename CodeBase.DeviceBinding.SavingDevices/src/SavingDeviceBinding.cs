// Missing vendor code (CodeBase.DeviceBinding.SavingDevices), written for this build from its callers; not the vendor's own file.
using System;

namespace CodeBase.DeviceBinding.SavingDevices
{
    /// <summary>The bindings of one type saved on one device: how many, and the highest list index written.</summary>
    public class SavingDeviceBinding
    {
        public SavingDeviceBinding(Type deviceBindType)
        {
            DeviceBindType = deviceBindType;
            MaxIndex = -1;
        }

        public Type DeviceBindType { get; }

        public int Count { get; set; }

        public int MaxIndex { get; set; }
    }
}
