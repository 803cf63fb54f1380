/*
 * Holds the list of device updates for one request and fills it by running a
 * DeviceUpdateRequestProcess with the converter given at construction.
 */
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.DeviceConverter.Process;

using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Device;

namespace PelreLin.FenlaRex.Core.DeviceConverter
{
    public class DeviceUpdateRequest : IDeviceUpdateRequest
    {
        private IDeviceConverter _deviceConverter = null;
        private List<IDeviceUpdate> _deviceUpdateList = new List<IDeviceUpdate>();

        public DeviceUpdateRequest(IDeviceConverter converter)
        {
            _deviceConverter = converter;
        }

        public List<IDeviceUpdate> DeviceUpdateList
        {
            get { return _deviceUpdateList; }
        }

        public void BuildDeviceUpdateList(IPSNode currentNode,
            IDeviceIdentification newDeviceId)
        {
            DeviceUpdateRequestProcess process =
                new DeviceUpdateRequestProcess(_deviceConverter, currentNode, newDeviceId);
            // The list is passed by ref, so the process may replace it; DeviceUpdateList returns
            // whichever list is current, and each call starts a new process.
            process.Execute(ref _deviceUpdateList);
        }
    }
}
