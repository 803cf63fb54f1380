/*
 * Gives a Common match only to devices whose adapter property reports the BuiltInIO fieldbus type.
 * Every other device, and any device with no adapter property in the repository, gets Unknown. The
 * checks themselves are inherited from FieldbusValidator.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Resources;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.Devices.Interface;

namespace PelreLin.FenlaRex.Core.Validator
{
    [TypeGuid("{65274EFD-1D25-4351-88B8-F3177489B3DE}")]
    internal class BuiltInIOValidator : FieldbusValidator
    {
        public override MatchCode GetMatch(IDeviceIdentification id)
        {
            IDiaFieldbusAdapterProperty property;
            if (APEnvironment.DiaDeviceRepo.GetAdapterProperty(id, false, out property))
            {
                if (property.FieldbusType != FBusType.BuiltInIO)
                {
                    return MatchCode.Unknown;
                }
                return MatchCode.Common;
            }
            return MatchCode.Unknown;
        }
    }
}
