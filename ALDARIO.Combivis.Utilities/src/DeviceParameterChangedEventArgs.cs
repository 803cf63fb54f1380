// Missing vendor code (ALDARIO.Combivis.Utilities), written for part 086: a saved device parameter.
using System;

namespace ALDARIO.Combivis.Utilities
{
    /// <summary>A device parameter was saved: the device object, the parameter id and the new value.</summary>
    public class DeviceParameterChangedEventArgs : EventArgs
    {
        public DeviceParameterChangedEventArgs(Guid deviceObjectGuid, long parameterId, object value)
        {
            DeviceObjectGuid = deviceObjectGuid;
            ParameterId = parameterId;
            Value = value;
        }

        public Guid DeviceObjectGuid { get; }

        public long ParameterId { get; }

        public object Value { get; }
    }
}
