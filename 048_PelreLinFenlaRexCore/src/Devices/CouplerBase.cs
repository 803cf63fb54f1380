using PelreLin.FenlaRex.Devices.Interface;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using System;

namespace PelreLin.FenlaRex.Core.Devices
{
    /// <summary>
    /// This is the device object to represent the hardware or hardware configuration
    /// where devices can be shown in an hierarchical tree structure.
    /// It is used for rake based devices to accept the devices they are able to
    /// handle.
    /// </summary>
    [StorageVersion("1.0.0.1"), TypeGuidAttribute("{B47045FF-7F59-43D0-973C-65852CC4317A}")]
    class CouplerBase : DeviceBase, ICoupler
    {
        [StorageVersion("1.0.0.1")]
        [DefaultSerializationAttribute("BusType")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        public FBusType BusType
        {
            get;
            set;
        }

        [StorageVersion("1.0.0.1")]
        [DefaultSerializationAttribute("Devices")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        public List<IDevice> Devices
        {
            get;
            private set;
        }
        
        [StorageVersion("1.0.0.1")]
        [DefaultSerializationAttribute("RackIndex")]
        public int RackPosition
        {
            get;
            set;
        }

        public string RackLabel
        {
            get;
            set;
        }

        /// <summary>
		/// A constructor for old object which was serialized by session/xml file.
		/// Note: Each attribute when it declare as property must have a public or protected default serialization access level, 
        /// or DIAS object manager will not serialize it.
		/// </summary>
        public CouplerBase()
        {
            this.Devices = new List<IDevice>();
        }

        // Pass the DEVICE_IDENTIFICATION to the parent. As these are not
        // Reference this will end in a memberwise copy.
        public CouplerBase(IDiaDeviceIdentification id)
            : base(id)
        {
			// The bus type comes from the first original port; with no ports it falls back to the
			// default bus.
			BusType = OriginalPorts.Count > 0 ? OriginalPorts[0].Fieldbus : FBusType.UnKnown;
			this.Devices = new List<IDevice>();
			RackPosition = 0;
        }

        /// <summary>
        /// This abstract method has to be implemented by the real device
        /// to free its resources as setting unkown enum values, empty value strings
        /// and other stuff.
        /// It is invoked whenever _describe() is called in order to fill the
        /// device with unknown values before reading the new device description.
        /// </summary>
        public override void Cleanup()
        {
            this.BusType = FBusType.UnKnown;
            this.Devices.Clear();
            this.RackPosition = 0;
        }

        /// <summary>
        /// This method should be used to describe all devices installed at the
        /// same "level": i.e. all devices with the same plugged_to_id.
        /// </summary>
        public void AddDevice(int positionIndex, IDevice device)
        {
            // Slot numbers start at 1; slot Count+1 appends, anything outside 1..Count+1 is
            // ignored.
            int index = positionIndex - 1;
            if ((index >= 0) && (index <= this.Devices.Count))
            {
                this.Devices.Insert(index, device);
                // Only devices from the changed index onward are renumbered, since slots before it
                // keep their numbers.
                this.UpdateDevicePosition(index);
            }
        }

        /// <summary>
        /// Locates the device with the specified rack index.
        /// </summary>
        /// <param name="positionIndex">Index of the rack.</param>
        /// <returns></returns>
        public IDevice FindDevice(int positionIndex)
        {
            IDevice d = null;
            int index = positionIndex - 1;
            if ((index >= 0) && (index < this.Devices.Count))
            {
                d = this.Devices[index];
            }

            return d;
        }

        public override IDevice FindDevice(Guid objectGuid)
        {
            IDevice d = base.FindDevice(objectGuid);

            if (d != null)
            {
                return d;
            }

            foreach (IDevice device in this.Devices)
            {
                if (device.InstanceId == objectGuid)
                {
                    return device;
                }
            }

            return null;
        }

        public void RemoveDevice(Guid instanceId)
        {
            IDevice device = FindDevice(instanceId);
            if (device == null) // Unexpected
            {
                return;
            }

            // Removal goes by the device's stored Position, so it relies on positions matching
            // list order.
            this.RemoveDevice(device.Position);
        }

        public void RemoveDevice(int positionIndex)
        {
            int index = positionIndex - 1;
            if ((index >= 0) && (index < this.Devices.Count))
            {
                this.Devices.RemoveAt(index);
                this.UpdateDevicePosition(index);
            }
        }

        /// <summary>
        /// Updates the device position after removing or inserting a new device.
        /// </summary>
        /// <param name="index">Index of the device.</param>
        private void UpdateDevicePosition(int index)
        {
            // Sets each slot to index+1, closing the gap after a removal or shifting right after
            // an insert.
            for (int i = index; i < this.Devices.Count; i++)
            {
                this.Devices[i].Position = i + 1;
            }
        }
    }
}
