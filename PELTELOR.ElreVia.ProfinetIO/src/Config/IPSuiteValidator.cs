// Written for this build: the PROFINET IO plug-in's check of a controller's or device's identification (station name, IP address, gateway).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.ProfinetIO.ConfigControls;
using PELTELOR.ElreVia.ProfinetIO.Util;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    /// <summary>
    /// The station name as <see cref="StationNameValidator"/> checks it; the IP address must be set and must not be the
    /// address of the controller or of another device (excluded devices aside); a gateway that is set must be in the subnet
    /// of the address.
    /// </summary>
    internal class IPSuiteValidator
    {
        readonly Guid _objectGuid;
        readonly PNIOConfig _config;

        internal IPSuiteValidator(Guid objectGuid, PNIOConfig config)
        {
            _objectGuid = objectGuid;
            _config = config;
        }

        internal List<ValidationResult> Validate(IPNIODeviceIdentificationBase ident)
        {
            var results = new List<ValidationResult>();
            new StationNameValidator(_objectGuid, _config).Validate(ident.StationName, results);

            uint address = IPTool.ConvertIPBytes(ident.IPAddress);
            if (address == 0)
                results.Add(new ValidationResult(_objectGuid, ValidationRes.ErrorNoIPAddress, ValidationPos.Address));
            else
            {
                string owner = null;
                if (_objectGuid != _config.guid && IPTool.ConvertIPBytes(_config.masterConfig.IPAddress) == address)
                    owner = _config.deviceName;
                foreach (SlaveConfig slave in _config.slaveDevices)
                {
                    if (owner == null && slave.guid != _objectGuid && !slave.exclude && IPTool.ConvertIPBytes(slave.slaveCom.IPAddress) == address)
                        owner = slave.deviceName;
                }
                if (owner != null)
                    results.Add(new ValidationResult(_objectGuid, string.Format(ValidationRes.ErrorDuplicateIPAddress, owner), ValidationPos.Address));
            }

            uint gateway = IPTool.ConvertIPBytes(ident.DefaultGateway);
            uint mask = IPTool.ConvertIPBytes(ident.SubnetMask);
            if (gateway != 0 && address != 0 && (gateway & mask) != (address & mask))
                results.Add(new ValidationResult(_objectGuid, ValidationRes.ErrorGatewayOutsideSubnet, ValidationPos.DefaultGateway));
            return results;
        }
    }
}
