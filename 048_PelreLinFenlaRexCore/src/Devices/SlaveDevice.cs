/*
 * Generic slave device whose UpdateDevice keeps its previous port list when the base update leaves
 * none.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PelreLin.FenlaRex.Devices.Interface;

namespace PelreLin.FenlaRex.Core.Devices
{

    [TypeGuid("{F5B71A33-3A38-4D7E-9516-DAA8AACFA758}")]
    [StorageVersion("1.0.0.3")]
    public class SlaveDevice : DeviceBase
    {
        public SlaveDevice()
        {

        }

        public SlaveDevice(IDiaDeviceIdentification id) : base(id)
        {
        }

        public override void UpdateDevice(IDiaDeviceIdentification id)
        {
            // The reference is taken before the base update so it can be put back if the update
            // leaves _ports empty.
            var ports = _ports;

            base.UpdateDevice(id);
            
            if (_ports.Count == 0)
            {
                _ports = ports;
            }
        }
    }
}
