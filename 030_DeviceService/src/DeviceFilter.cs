/*
 * Holds the device includes of a relationship and finds the first one that accepts a device
 * identification. A null include list falls back to the factory's single include that accepts any
 * device; a non-null list is copied into an array, so later changes to the source do not show.
 */
using System.Linq;
using System.Collections.Generic;

namespace DeviceService
{
    public class DeviceFilter : IDeviceFilter
    {
        private readonly IEnumerable<IDeviceInclude> _includes;
        private readonly int? _maxChildrenCount;

        public DeviceFilter(IEnumerable<IDeviceInclude> includes, int? maxChildrenCount = null)
        {
            _maxChildrenCount = maxChildrenCount;
            _includes = includes != null ? includes.ToArray() : new IDeviceInclude[] { AP.DeviceConstraintsFactory.DefaultIncludeAnyDevice };
        }

        public int? MaxChildrenCount { get { return _maxChildrenCount; } }
        public IEnumerable<IDeviceInclude> Includes { get { return _includes; } }

        /// <summary>
        /// Order matters: the first matching include wins, so its MaxCount is the one that applies.
        /// Includes without a device criterion are skipped, and null means no include accepts the
        /// device.
        /// </summary>
        public IDeviceInclude GetInclude(PELTELOR.ElreVia.Core.Device.IDeviceIdentification deviceIdentification)
        {
            foreach (var includeFilter in this.Includes)
            {
                if (includeFilter.MatchDevice != null && includeFilter.MatchDevice(deviceIdentification))
                {
                    return includeFilter;
                }
            }

            return null;
        }
    }
}
