/*
 * Pairs a parent-device criterion with a device filter. A child is acceptable when the filter has
 * an include for it, and a null filter falls back to the factory's filter that accepts any device.
 */
using System;

namespace DeviceService
{
    internal class DeviceRelationship : IDeviceRelationship
    {
        private readonly MatchDeviceCriteria _matchDevice;
        private readonly IDeviceFilter _filter;

        public DeviceRelationship(MatchDeviceCriteria matchDevice, IDeviceFilter filter)
        {
            if (matchDevice == null)
            {
                throw new ArgumentNullException("matchDevice");
            }
            
            this._matchDevice = matchDevice;
            this._filter = filter ?? AP.DeviceConstraintsFactory.DefaultFilterAnyDevice;
        }

        public IDeviceFilter Filter
        {
            get
            {
                return this._filter;
            }
        }

        public bool MatchDevice(PELTELOR.ElreVia.Core.Device.IDeviceIdentification deviceIdentification)
        {
            return this._matchDevice(deviceIdentification);
        }

        /// <summary>
        /// Does not check the parent; only the filter decides.
        /// </summary>
        public bool MatchChild(PELTELOR.ElreVia.Core.Device.IDeviceIdentification childIdentification)
        {
            return this.Filter.GetInclude(childIdentification) != null;
        }

        /// <summary>
        /// The return value says whether this relationship applies to the parent. The out value
        /// says whether the child is included. A null parent or child makes both false.
        /// </summary>
        public bool VerifyParentChildRelationship(PELTELOR.ElreVia.Core.Device.IDeviceIdentification parentIdentification, PELTELOR.ElreVia.Core.Device.IDeviceIdentification childIdentification, out bool parentChildAcceptable)
        {
            if (parentIdentification == null || childIdentification == null)
            {
                parentChildAcceptable = false;
                return false;
            }

            if (this._matchDevice(parentIdentification))
            {
                var include = this.Filter.GetInclude(childIdentification);
                parentChildAcceptable = include != null;
                return true;
            }

            parentChildAcceptable = false;
            return false;
        }
    }
}
