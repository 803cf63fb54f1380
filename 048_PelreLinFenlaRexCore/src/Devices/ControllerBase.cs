using PelreLin.FenlaRex.Devices.Interface;
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PelreLin.FenlaRex.Core.Devices
{
    /// <summary>
    /// Controller whose local expansion modules sit left (negative Position) and right (positive
    /// Position) of it, kept in LocalDevices ordered from leftmost to rightmost.
    /// </summary>
    [StorageVersion("1.0.0.1")]
    [TypeGuid("{FF190739-4C73-4A72-9C65-DA93D3D5BED6}")]
    public class ControllerBase : DeviceBase, IController
    {
        [StorageVersion("1.0.0.1")]
        [DefaultSerializationAttribute("LocalDevices")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        public List<IDevice> LocalDevices { get; private set; }

        public ControllerBase()
        {
            this.LocalDevices = new List<IDevice>();
        }

        public ControllerBase(IDiaDeviceIdentification id)
            : base(id)
        {
            this.LocalDevices = new List<IDevice>();
        }

        /// <summary>
        /// Cleanup() will be called before device is desccribed.
        /// Should restore all member variabls to the status of the newly created
        /// device withou any userchanges.
        /// </summary>
        public override void Cleanup()
        {
        }

        /// <summary>
        /// Adds a local device at the end of the list.
        /// </summary>
        /// <param name="device"></param>
        public void AddLocalDevice(IDevice device)
        {
            this.LocalDevices.Add(device);
        }

        /// <summary>
        /// Gets the list index for the given position.
        /// </summary>
        /// <param name="positionIndex">The position beside the controller.</param>
        private int GetIndex(int positionIndex)
        {
            int index;
            // Negative positions count back from the controller: with two left devices, -1 maps to
            // index 2 (append after both) and -2 to index 1.
            if (positionIndex < 0)
            {
                index = this.LocalDevices.FindAll(device => device.Position < 0).Count + 1 + positionIndex;
            }
            else
            {
                // Positive positions follow the left block: with two left devices,
                // lastNegativeIndex is 1, so position 1 maps to index 2; with none it is -1, so
                // position 1 maps to index 0.
                int lastNegativeIndex = this.LocalDevices.FindLastIndex(device => device.Position < 0);
                index = positionIndex + lastNegativeIndex;
            }

            return index;
        }

        /// <summary>
        /// Insert a local device at the given index.
        /// </summary>
        /// <param name="positionIndex"></param>
        /// <param name="device"></param>
        public void AddLocalDevice(int positionIndex, IDevice device)
        {
            int index = this.GetIndex(positionIndex);
            // An index outside 0..Count ignores the insert silently, and the parent id is then not
            // set.
            if ((index >= 0) && (index <= this.LocalDevices.Count))
            {
                this.LocalDevices.Insert(index, device);
                // Renumbering runs after the insert so every position matches the new order.
                this.UpdateDevicePosition();
				device.ParentId = InstanceId;
			}
        }

        /// <summary>
        /// Inserts at a raw list index with no renumbering and no parent id; positions stay as they
        /// were until a later update.
        /// </summary>
        public void InsertLocalDevice(int index, IDevice device)
        {
            this.LocalDevices.Insert(index, device);
        }

        /// <summary>
        /// Removes the specific device from the object collection.
        /// </summary>
        /// <param name="positionIndex">The position.</param>
        public void RemoveLocalDevice(int positionIndex)
        {
            // Looks up by stored Position, not list index; a missing position removes nothing.
            int deviceIndex = this.LocalDevices.FindIndex(item => item.Position == positionIndex);
            if ((deviceIndex >= 0) && (deviceIndex < this.LocalDevices.Count))
            {
                this.LocalDevices.RemoveAt(deviceIndex);
                this.UpdateDevicePosition();
            }
        }

        /// <summary>
        /// Gets the specific device equipped on rack.
        /// </summary>
        /// <param name="positionIndex">The position.</param>
        /// <returns></returns>
        public IDevice GetLocalDevice(int positionIndex)
        {
            IDevice device = null;
            int deviceIndex = this.LocalDevices.FindIndex(item => item.Position == positionIndex);
            if ((deviceIndex >= 0) && (deviceIndex < LocalDevices.Count))
            {
                device = LocalDevices[deviceIndex];
            }

            return device;
        }

        public IDevice GetLocalDevice(Guid instanceId)
        {
            foreach (IDevice device in this.LocalDevices)
            {
                if (device.InstanceId == instanceId)
                {
                    return device;
                }
            }
            return null;
        }

        protected IDevice GetFuncCard(Guid instanceId)
        {
            foreach (IDevice device in this.LocalDevices)
            {
                INIODevice nioDevice = device as INIODevice;
                if (nioDevice != null)
                {
                    IDevice funcCard = nioDevice.FindDevice(instanceId);
                    if (funcCard != null)
                    {
                        return funcCard;
                    }
                }
            }

            return null;
        }


        /// <summary>
        /// Finds the device with the given object Guid.
        /// </summary>
        /// <param name="objectGuid">The object GUID.</param>
        /// <returns></returns>
        public override IDevice FindDevice(Guid objectGuid)
        {
            // Search order is the device itself, then direct local devices, then cards nested
            // inside NIO local devices.
            IDevice device = base.FindDevice(objectGuid);
            if (device == null)
            {
                device = GetLocalDevice(objectGuid);
            }

            if (device == null)
            {
                device = GetFuncCard(objectGuid);
            }
            return device;
        }

        private void UpdateDevicePosition()
        {
            // Devices up to the last negative one become -n..-1 so the device next to the
            // controller is -1, e.g. three left devices get -3, -2, -1.
            int lastNegativeIndex = this.LocalDevices.FindLastIndex(device => device.Position < 0);
            // Devices after the left block are numbered from 1 relative to the first positive one;
            // a device with Position 0 there counts from that first positive device.
            int firstPositiveIndex = this.LocalDevices.FindIndex(device => device.Position > 0);
            for (int i = 0; i < LocalDevices.Count; i++)
            {
                if (i <= lastNegativeIndex)
                {
                    this.LocalDevices[i].Position = i - lastNegativeIndex - 1;
                }
                else
                {
                    this.LocalDevices[i].Position = i - firstPositiveIndex + 1;
                }
            }
        }
    }
}
