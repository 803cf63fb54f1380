/*
 * Handles the "SetDeltaModbusTCPMasterMaxVar" operation by reusing SetMaxDeviceHandler's
 * processing unchanged. Only the operation type string differs, and that string is the name this
 * handler is matched by.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.AXDeviceConfig.ConfigData;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.ConfigHandlers;
using PelreLin.FenlaRex.Core.Interface.DDFWrapper;
using PelreLin.FenlaRex.Device.Interface;
using PELTELOR.ElreVia.Core.Objects;

namespace PelreLin.FenlaRex.AXDeviceConfig.ConfigHandlers
{
    [TypeGuid("{037AE427-92B0-4658-876F-75CC4C70E54E}")]
    class SetDeltaModbusTCPMasteMaxVarHandler : SetMaxDeviceHandler
    {
        public override string OperationType => "SetDeltaModbusTCPMasterMaxVar";
  
    }
}
