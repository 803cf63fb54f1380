// Written for this build: the PROFINET IO plug-in's check of the name of a controller's redundant station.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    /// <summary>
    /// An empty name (no system redundancy) passes; another must be a valid station name and must differ (case-insensitive)
    /// from the controller's own name and from the names of its devices that are not excluded.
    /// </summary>
    internal class ControllerSRValidator : Validator<string>
    {
        readonly Guid _objectGuid;
        readonly PNIOConfig _config;

        internal ControllerSRValidator(Guid objectGuid, PNIOConfig config)
        {
            _objectGuid = objectGuid;
            _config = config;
        }

        internal override void Validate(string stationNameR, List<ValidationResult> validationResults)
        {
            if (string.IsNullOrEmpty(stationNameR))
                return;
            string message = null;
            if (!StationNameValidator.CheckStationName(stationNameR))
                message = Strings.ErrorStationName;
            else if (string.Equals(_config.masterConfig.StationName, stationNameR, StringComparison.InvariantCultureIgnoreCase))
                message = string.Format(ValidationRes.ErrorDuplicateStationName, _config.deviceName);
            else
            {
                SlaveConfig slave = _config.slaveDevices.Find(s => !s.exclude && string.Equals(s.StationName, stationNameR, StringComparison.InvariantCultureIgnoreCase));
                if (slave != null)
                    message = string.Format(ValidationRes.ErrorDuplicateStationName, slave.deviceName);
            }
            if (message != null)
                validationResults.Add(new ValidationResult(_objectGuid, message, ValidationPos.StationNameR));
        }
    }
}
