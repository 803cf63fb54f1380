// Written for this build: part of the CAN bus device editor's code that was not shipped with 021 (its PDO helper).
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    /// <summary>The receive or transmit PDOs that the device description of a device supports.</summary>
    internal class PDOHelper
    {
        const uint RPDO_COMMUNICATION_FIRST = 0x1400;
        const uint RPDO_COMMUNICATION_LAST = 0x15FF;
        const uint TPDO_COMMUNICATION_FIRST = 0x1800;
        const uint TPDO_COMMUNICATION_LAST = 0x19FF;

        readonly bool _bTransmit;
        readonly IDeviceObject _device;
        readonly EDSFileHelper _eds;

        /// <param name="bTransmit">true: the transmit PDOs (0x1800...), false: the receive PDOs (0x1400...).</param>
        public PDOHelper(bool bTransmit, IDeviceObject device, EDSFileHelper eds)
        {
            _bTransmit = bTransmit;
            _device = device;
            _eds = eds;
        }

        /// <summary>The communication indices of the supported PDOs; null until they are loaded or when the device has no description.</summary>
        public List<uint> SupportedPDOs { get; private set; }

        public void LoadSupportedPDOs()
        {
            SupportedPDOs = null;
            if (_device == null || _eds == null)
                return;
            uint uiFirst = _bTransmit ? TPDO_COMMUNICATION_FIRST : RPDO_COMMUNICATION_FIRST;
            uint uiLast = _bTransmit ? TPDO_COMMUNICATION_LAST : RPDO_COMMUNICATION_LAST;
            SupportedPDOs = _eds.GetObjectIndices().FindAll(index => index >= uiFirst && index <= uiLast);
        }
    }
}
