// Stand-in half of the host's device object plug-in (type DeviceController): compiled into part 028 beside its
// DeviceObject.cs, a plain replacement so the part compiles and runs; not the real host.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>Raises the events of the devices to the handlers that want to add to them.</summary>
    internal class DeviceController
    {
        /// <summary>Raised while a device builds its language model; handlers may add contributions and messages.</summary>
        public event EventHandler<DeviceLanguageModelEventArgsImpl> DeviceProvidingLanguageModel;

        public void RaiseDeviceProvidingLanguageModel(DeviceLanguageModelEventArgsImpl args)
        {
            DeviceProvidingLanguageModel?.Invoke(this, args);
        }
    }
}
