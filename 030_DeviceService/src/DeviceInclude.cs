/*
 * Describes one include entry, either matching a connector or matching a device with an optional
 * count limit and a set of interface names. The connector constructor leaves the device criterion,
 * the count and the interfaces unset.
 */
using System;
using System.Collections.Generic;

namespace DeviceService
{
    public class DeviceInclude : IDeviceInclude
    {
        private readonly MatchDeviceCriteria _matchDevice;
        private readonly MatchConnectorCriteria _matchConnector;
        private readonly int? _maxCount;
        private readonly IEnumerable<string> _interfaces;

        public DeviceInclude(MatchConnectorCriteria matchConnector)
        {
            _matchConnector = matchConnector ?? throw new ArgumentNullException("matchConnector");
        }

        public DeviceInclude(IEnumerable<string> interfaces, MatchDeviceCriteria matchDevice, int? maxCount)
        {
            if (matchDevice == null)
            {
                throw new ArgumentNullException("matchDevice");
            }
            // A null maxCount compares false here, so it is accepted and means no limit, while any
            // negative value throws. The interfaces are stored as given and may be null.
            if (maxCount < 0)
            {
                throw new ArgumentOutOfRangeException("maxCount", "Argument must be greater than or equals to zero.");
            }

            _matchDevice = matchDevice;
            _maxCount = maxCount;
            _interfaces = interfaces;
        }

        public MatchDeviceCriteria MatchDevice { get { return _matchDevice; } }
        public MatchConnectorCriteria MatchConnector { get { return _matchConnector; } }
        public int? MaxCount { get { return _maxCount; } }
        public IEnumerable<string> Interfaces { get { return _interfaces; } }
    }
}
