// Written for this build: the PROFINET IO plug-in's check of the port links of a configuration without IRT.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.ProfinetIO.Data;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    /// <summary>
    /// Each configured peer of a port of the controller or of a device that is not excluded must exist (a station of the
    /// configuration with that port), and must name the port back; findings are warnings on the port's peer station field.
    /// </summary>
    internal class TopologyValidator : TopologyValidatorBase
    {
        internal override void Validate(PNIOConfig pnConfig, List<ValidationResult> validationResults)
        {
            PNDevices = Stations(pnConfig, true);
            foreach (PNDevice station in PNDevices)
            {
                foreach (PDevConfig pdev in station.pdevs)
                {
                    foreach (PortData port in pdev.ports)
                    {
                        if (string.IsNullOrEmpty(port.PeerStationName))
                            continue;
                        PNDevice peerStation = PNDevices.Find(d => string.Equals(d.StationName, port.PeerStationName, StringComparison.InvariantCultureIgnoreCase));
                        PortData peerPort = peerStation == null ? null : FindPort(peerStation, -1, port.PeerPortNr);
                        string message = null;
                        if (peerPort == null)
                            message = ValidationRes.ErrorPeerPortMissing;
                        else if (peerPort.PeerPortNr != port.PortNr || !string.Equals(peerPort.PeerStationName, station.StationName, StringComparison.InvariantCultureIgnoreCase))
                            message = ValidationRes.ErrorPeerPortInconsistent;
                        if (message == null)
                            continue;
                        long position = (long)ValidationPos.PeerStation | ((long)(port.portSubmoduleNr & 0xFF) << 12);
                        validationResults.Add(new ValidationResult(station.guid, string.Format(message, port.PortNr, port.PeerStationName, port.PeerPortNr),
                            (ValidationPos)position, Severity.Warning));
                    }
                }
            }
        }
    }
}
