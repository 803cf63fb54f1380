// Missing vendor code (ALDARIO.Combivis.Base.OnlineStatus), written for part 086: a configuration id of a device changed.
using System;

namespace ALDARIO.Combivis.Base.OnlineStatus
{
    /// <summary>A configuration id of the device (of its base device or operator) changed to the new value.</summary>
    public class ConfigIDChangedEventArgs : EventArgs
    {
        public ConfigIDChangedEventArgs(ushort deviceReference, DeviceComponent component, int newValue)
        {
            DeviceReference = deviceReference;
            Component = component;
            NewValue = newValue;
        }

        public ushort DeviceReference { get; }

        public DeviceComponent Component { get; }

        public int NewValue { get; }
    }
}
