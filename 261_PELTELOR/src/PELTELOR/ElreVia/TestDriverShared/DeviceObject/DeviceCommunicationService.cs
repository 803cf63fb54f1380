/*
 * Points a project device's communication settings at a target found through a named gateway. The
 * target is chosen by static address, by runtime name (with an optional local-PLC instance
 * number), or by an IP or DNS name. UpdateCommRequest gathers the caller's parameters and derives
 * the tracking mode from whichever target kind was set last. UpdateDeviceCommunication usually
 * first scans the gateway for targets that pass the hex id/type filters and the mode's own test.
 * It then hands off to one of three update routines, each of which edits the device through a
 * Modifyable and commits. Lookup failures surface as TestFailedException, and a malformed id or
 * type as TestPreconditionsException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TestDriverShared.DeviceObject
{
    /// <summary>
    /// Keeps no state of its own; everything a call needs, including the cached gateway, travels in
    /// the UpdateCommRequest.
    /// </summary>
    internal static class DeviceCommunicationService
    {
        /// <summary>
        /// Updates the communication channel of a device, based on the request.
        /// </summary>
        /// <returns>
        /// returns a string containing the address of the protocol <see cref="IDeviceAddress"/> or the name of the target if the name is a valid device communciation address
        /// </returns>
        internal static string UpdateDeviceCommunication(UpdateCommRequest request)
        {
            // request.DeviceObject resolves the device by path on each access and throws if it is
            // missing, so an unknown device name fails here, before the permission check.
            if(!request.DeviceObject.AllowsDirectCommunication)
            {
                throw new TestFailedException(SharedStrings.Error_Device0DoesNotAllowDirectCommunication, request.DeviceName);
            }
            string stRetVal = string.Empty;

            // In IP or DNS mode the list is never used afterwards, so the scan runs there only to
            // check a given device id or type.
            bool isIpOrDnsMode = request.RequestedTrackingMode == DeviceTrackingMode.IPAdressTCP ||
                request.RequestedTrackingMode == DeviceTrackingMode.DNSNameTCP;
            bool skipScan = isIpOrDnsMode && string.IsNullOrEmpty(request.TargetID) && string.IsNullOrEmpty(request.TargetType);
            // FindMatchingTargets throws when nothing matches, so in every other case a non-empty
            // list exists before the switch. In StaticAddress mode this means the address must
            // answer a gateway scan, even though that branch ignores the list.
            List<ITargetDescription> matchingTargetsToRequestedTarget = skipScan ? null : FindMatchingTargets(request);

            // RequestedTrackingMode reflects the last non-empty target kind assigned to the
            // request; see its constructor for the order.
            switch (request.RequestedTrackingMode)
            {
                case DeviceTrackingMode.RuntimeIdentification:
                    stRetVal = UpdateCommunicationByTargetName(request, matchingTargetsToRequestedTarget);
                    break;
                  
                case DeviceTrackingMode.IPAdressTCP:
                case DeviceTrackingMode.DNSNameTCP:
                    stRetVal = UpdateCommunicationByIPAddressOrDNS(request);
                    break;

                case DeviceTrackingMode.StaticAddress:
                    // If the driver rejects TargetAddress, the address passed on is null; the
                    // value returned is request.TargetName, not the address.
                    stRetVal = UpdateCommunicationByAddress(request.DeviceObject, request.Gateway, request.TryCreateTargetAddress(), request.TargetName);
                    break;

                default:
                    throw new TestFailedException(string.Format(SharedStrings.Error_UnsupportedDeviceTrackingMode, request.RequestedTrackingMode.ToString()));
            }
            return stRetVal;
        }


        /// <param name="request">Description how to find a suitable target for communication</param>
        /// <returns>a target list with targets that fit the request</returns>
        /// <exception cref="TestFailedException">Raised if no suitable target was found.</exception>
        private static List<ITargetDescription> FindMatchingTargets(UpdateCommRequest request)
        {
            var matchingTargets = new List<ITargetDescription>();
            // The scan goes through the request's gateway, which is looked up by name on first
            // use.
            var foundTargets = Util.ScanForTargets(request.Gateway);
            foreach (var target in foundTargets)
            {
                // A target is kept only if all three tests pass; empty id or type filters accept
                // every target, and the third test depends on the requested mode.
                if (IsDeviceIdMatch(target, request.TargetID) && IsDeviceTypeMatch(target, request.TargetType) &&
                    IsDeviceTrackingModeMatch(target, request))
                {
                    matchingTargets.Add(target);
                }
            }

            if (matchingTargets.Count <= 0) // no matching target found
            {
                throw new TestFailedException(string.Format(SharedStrings.Error_NoMatchingTargetFoundByIdOrTypeOrName,
                    request.TargetID, request.TargetType, request.TargetName));
            }

            return matchingTargets;
        }


        /// <returns>the target address used for communication.</returns>
        /// <exception cref="TestFailedException">E.g. device doesn't support it, IP address is invalid</exception>
        private static string UpdateCommunicationByIPAddressOrDNS(UpdateCommRequest request)
        {
            string stRetVal = string.Empty;

            // The address must implement IDeviceAddress2 because its VolatileNodeName becomes both
            // the return value and the stored name; any other address type is treated like a
            // failed resolution.
            IDeviceAddress2 updatedAddr = Util.TryResolveIpOrDnsAddress(request.IPAddressAndPort, request.Gateway) as IDeviceAddress2;
            if (updatedAddr != null)
            {
                stRetVal = updatedAddr.VolatileNodeName;
            }
            else
            {
                throw new TestFailedException(string.Format(SharedStrings.Error_FailedToRetrieveIpOrDnsSpecfifiedBy, request.IPAddressAndPort));
            }

            // Every setting below is changed on this one wrapped object and committed together
            // before the wrapper is disposed.
            using (var devicesECM = new Modifyable<IDeviceObject12>(request.DeviceObject.MetaObject))
            {
                var oICommSettings = devicesECM.Object.CommunicationSettings as ICommunicationSettings5;
                // The settings must implement ICommunicationSettings5, because only that interface
                // carries TrackingMode and the writable Name used below.
                if(devicesECM.Object == null || oICommSettings == null)
                {
                    throw new TestFailedException(string.Format(SharedStrings.Error_DeviceDoesntSupportIpOrDns, request.DeviceName));
                }

                devicesECM.Object.CommunicationSettings.Gateway = request.Gateway.GatewayGuid;

                // The request itself implements IScanInformation, so its TargetID, TargetType,
                // TargetVendor and TargetVersion values are what the device receives.
                devicesECM.Object.UpdateScanInformation(request); // settings scan information for Dns lookup
                
                // The mode is stored together with the resolved address, so the device keeps IP or
                // DNS tracking rather than the default mode.
                oICommSettings.TrackingMode = request.RequestedTrackingMode;
                oICommSettings.Address = updatedAddr;

                // name is only used if the port is dynamic address, otherwise it is invalid and leads to a connection error
                oICommSettings.Name = stRetVal;

                devicesECM.Commit();
            }

            return stRetVal;
        }


        private static string UpdateCommunicationByTargetName(UpdateCommRequest request, List<ITargetDescription> matchingTargets)
        {
            // FindMatchingTargets already throws on an empty result, so this only matters for a
            // list built some other way; a null list would fail here with a
            // NullReferenceException.
            if (matchingTargets.Count == 0)
            {
                throw new TestFailedException(string.Format(SharedStrings.Error_NoMatchingTargetFoundByIdOrTypeOrName,
                    request.TargetID, request.TargetType, request.TargetName));
            }

            // select the target name from matching targets
            if(!request.UseLocalPlc)
            {
                // When several targets share the name, the order returned by the scan decides
                // which one is used.
                var target = matchingTargets.First();
                UpdateCommunicationByAddress(request.DeviceObject, request.Gateway, target.Address, target.Name);
                return target.Name;
            }

            // Instance numbers are 1-based: with two matching targets, instance 2 is accepted and
            // instance 3 throws.
            if(matchingTargets.Count < request.LocalPlcInstanceNo)
            {
                throw new TestFailedException(SharedStrings.Error_NotEnoughInstancesFoundWithTheTargetname0Only1Instances, request.TargetName, matchingTargets.Count.ToString());
            }

            // Sorting a copy leaves the caller's list in scan order.
            List<ITargetDescription> sortedTargets = new List<ITargetDescription>(matchingTargets);

            // sort ITargetDescription by label of IPAddress StaticAddressTCP.
            sortedTargets.Sort((x, y) => string.Compare(x.Address.ToString(), y.Address.ToString(), true, System.Globalization.CultureInfo.InvariantCulture));

            // Example: addresses printing as "B", "a" and "C" sort case-insensitively to a, B, C,
            // so instance 2 selects the target at "B"; the order depends only on the address text,
            // not on the scan.
            var target2 = sortedTargets[request.LocalPlcInstanceNo - 1];
            UpdateCommunicationByAddress(request.DeviceObject, request.Gateway, target2.Address, target2.Name);
            return target2.Name;
        }

        /// <returns>the target name.</returns>
        private static string UpdateCommunicationByAddress(IDeviceObject2 device, IGateway gateway, IDeviceAddress targetAddress, string targetName)
        {
            // The base IDeviceObject interface is used so that any device can be updated; extended
            // settings and device interfaces are reached through the type tests below.
            using (var devicesECM = new Modifyable<IDeviceObject>(device.MetaObject))
            {
                PELTELOR.ElreVia.DeviceObject.ICommunicationSettings commSettings = devicesECM.Object.CommunicationSettings;
                commSettings.Gateway = gateway.GatewayGuid;

                // In StaticAddress mode this can be null when TryCreateTargetAddress failed.
                commSettings.Address = targetAddress;

                if (commSettings is ICommunicationSettings2)
                {
                    ICommunicationSettings2 commSettings2 = commSettings as ICommunicationSettings2;
                    // An empty name clears any stored name. A non-empty name is stored and also
                    // resets the tracking mode to default_value on settings that support it,
                    // undoing an earlier IP/DNS choice.
                    if (string.IsNullOrEmpty(targetName))
                    {
                        commSettings2.Name = string.Empty;
                    }
                    else
                    {
                        commSettings2.Name = targetName;
                        if (commSettings is ICommunicationSettings5)
                        {
                            ((ICommunicationSettings5)commSettings).TrackingMode = DeviceTrackingMode.default_value;
                        }
                    }
                }
                // Passes null, where the IP/DNS path passes the request, so no scan filters from
                // this request are handed to the device.
                if (devicesECM.Object is IDeviceObject12)
                {
                    (devicesECM.Object as IDeviceObject12).UpdateScanInformation(null);
                }

                devicesECM.Commit();
            }

            // Returns the name as given, even when the settings could not store it.
            return targetName;
        }

        private static bool IsDeviceTrackingModeMatch(ITargetDescription target, UpdateCommRequest request)
        {
            switch (request.RequestedTrackingMode)
            {
                case DeviceTrackingMode.StaticAddress:
                    // Unlike TryCreateTargetAddress, this call is not wrapped in a try, so an
                    // address the driver rejects throws out of the scan.
                    return target.Address.Equals(request.Gateway.Driver.CreateDeviceAddress(request.TargetAddress));

                case DeviceTrackingMode.RuntimeIdentification:
                    // The comparison is case-insensitive through ToUpper. In local-PLC mode
                    // without a name, TargetName is the machine name, so targets named like this
                    // computer match.
                    return target.Name.ToUpper() == request.TargetName.ToUpper();

                case DeviceTrackingMode.IPAdressTCP:
                case DeviceTrackingMode.DNSNameTCP:
                    // device id and device type are checked in IsDeviceIdMatch and IsDeviceTypeMatch
                    return true;

                default:
                    // Any other mode, including default_value, rejects every target, so
                    // FindMatchingTargets then throws its no-match error.
                    return false;
            }
        }

        private static bool IsDeviceIdMatch(ITargetDescription target, string stExpectedDeviceId)
        {
            return DeviceTargetIdentAspectMatches(target.Ident.Id, stExpectedDeviceId);
        }

        private static bool IsDeviceTypeMatch(ITargetDescription target, string stExpectedDeviceType)
        {
            return DeviceTargetIdentAspectMatches(target.Ident.Type, stExpectedDeviceType);
        }

        /// <summary>
        /// Shared by the id and type filters: the expected value is hexadecimal text, and the
        /// target's value is a number.
        /// </summary>
        private static bool DeviceTargetIdentAspectMatches(long lTargetIdentAspect, string stExpectedDeviceAspect)
        {
            if (string.IsNullOrEmpty(stExpectedDeviceAspect))
            {
                return true; // optional parameter, not speciefied, so it always matches
            }

            long lActualDeviceAspectNumber = lTargetIdentAspect;
            long lExpectedDeviceAspectNumber = 0;
            // Example: "00 1A" becomes "001A" and parses as 26, matching a target whose id is 26;
            // "0x1A" fails, because the HexNumber style accepts no prefix.
            stExpectedDeviceAspect = stExpectedDeviceAspect.Replace(" ", "");
            if (!long.TryParse(stExpectedDeviceAspect, NumberStyles.HexNumber, null, out lExpectedDeviceAspectNumber))
            {
                // A separate exception type marks bad test input, as opposed to a device that was
                // not found.
                throw new TestPreconditionsException(string.Format(SharedStrings.Error_ValueIsNotAValidDeviceIdOrDeviceType, stExpectedDeviceAspect));
            }

            return (lActualDeviceAspectNumber == lExpectedDeviceAspectNumber);
        }

        /// <summary>
        /// Holds one request's parameters and is also passed to the device as its scan information.
        /// The TargetName, TargetAddress, IPAddressAndPort and LocalPlcInstanceNo setters each
        /// switch the tracking mode when given a non-empty or positive value.
        /// </summary>
        internal class UpdateCommRequest :  IScanInformation
        {
            string _ipOrDnsWithPort = string.Empty;
            string _targetName = string.Empty;
            string _gatewayName = string.Empty;
            /// <summary>
            /// Zero means no local-PLC search; positive values are 1-based instance numbers.
            /// </summary>
            int _localPlcInstaceNo = 0;
            string _targetAdress = string.Empty;
            /// <summary>
            /// default_value here means no mode was set explicitly; the RequestedTrackingMode
            /// getter then derives one.
            /// </summary>
            DeviceTrackingMode _requestedTrackingMode = DeviceTrackingMode.default_value;
            /// <summary>
            /// Filled on first access to Gateway.
            /// </summary>
            IGateway _gateway;

            /// <summary>
            /// Private, so code outside this class must go through the parameterised constructor.
            /// </summary>
            UpdateCommRequest()
            {

            }

            internal UpdateCommRequest(string deviceName, string gatewayName, string targetByName, string targetByAddress, string targetByIpOrDns, string filterTargetId, string filterTargetType,int targetByLocalInstanceNo, bool searchTargetAsLocalPLC )
            {
                DeviceName = deviceName;
                _gatewayName = gatewayName;
                if (searchTargetAsLocalPLC)
                {
                    // A local-PLC search with no positive instance number uses instance 1.
                    LocalPlcInstanceNo = targetByLocalInstanceNo > 0 ? targetByLocalInstanceNo : 1;
                }
                else
                {
                    // A positive number still turns on UseLocalPlc, even when the flag is false.
                    LocalPlcInstanceNo = targetByLocalInstanceNo;
                }
                TargetName = targetByName;
                TargetAddress = targetByAddress;
                IPAddressAndPort = targetByIpOrDns;
                TargetID = filterTargetId;
                TargetType = filterTargetType;
            }

            public string DeviceName { get; set; }

            public string IPAddressAndPort
            {
                get { return _ipOrDnsWithPort; }
                set
                {
                    // The full text, port included, is stored and later resolved; only the mode
                    // decision looks at the host part.
                    _ipOrDnsWithPort = value;
                    string host = string.Empty;
                    if (!string.IsNullOrEmpty(value))
                    {
                        int portSeparatorIndex = _ipOrDnsWithPort.IndexOf(':');
                        if (portSeparatorIndex > 0)
                        {
                            host = _ipOrDnsWithPort.Substring(0, portSeparatorIndex);
                        }
                        else
                        {
                            host = _ipOrDnsWithPort;
                        }

                        IPAddress ipAddress;
                        if (IPAddress.TryParse(host, out ipAddress))
                        {
                            RequestedTrackingMode = DeviceTrackingMode.IPAdressTCP;
                            return;
                        }
                        // A non-empty host that does not parse as an IP address is taken as a DNS
                        // name; an empty value leaves the mode unchanged.
                        if (!string.IsNullOrEmpty(host))
                        {
                            RequestedTrackingMode = DeviceTrackingMode.DNSNameTCP;
                        }
                    }
                }
            }

            public string TargetID { get; set; }

            public string TargetName
            {
                get
                {
                    // In a local-PLC search without a name, the computer's own name is used and
                    // then matched against the names of scanned targets.
                    if(UseLocalPlc && string.IsNullOrEmpty(_targetName))
                    {
                        return System.Environment.MachineName;
                    }
                    return _targetName;
                }

                set
                {
                    _targetName = value;
                    // Clearing the name does not reset the mode.
                    if (!string.IsNullOrEmpty(value))
                    {
                        RequestedTrackingMode = DeviceTrackingMode.RuntimeIdentification;
                    }
                }
            }
            public string TargetType { get; set; }

            public string TargetVendor { get; set; }

            public string TargetVersion { get; set; }

            /// <summary>
            /// Gateway belonging to the gateway name of the request
            /// </summary>
            internal IGateway Gateway
            {
                get
                {
                    // A non-null gateway is cached for the rest of the request; a null result is
                    // looked up again on the next access.
                    if (_gateway == null)
                    {
                        _gateway = Util.FindGatewayByName(_gatewayName);
                    }
                    return _gateway;
                }
            }

            /// <summary>
            /// StaticAddress to use for device communication
            /// </summary>
            internal string TargetAddress
            {
                get
                {
                    return _targetAdress;
                }
                set
                {
                    _targetAdress = value;
                    if (!string.IsNullOrEmpty(value))
                    {
                        RequestedTrackingMode = DeviceTrackingMode.StaticAddress;
                    }
                }
            }


            /// <summary>
            /// Used by the StaticAddress branch; any exception from the driver is swallowed and
            /// null is returned.
            /// </summary>
            internal IDeviceAddress TryCreateTargetAddress()
            {
                IDeviceAddress targetAddress = null;
                try
                {
                    targetAddress = Gateway.Driver.CreateDeviceAddress(TargetAddress);
                }
                catch
                {
                    // do nothing, if the target address is invalid the returned address is null
                }
                return targetAddress;
            }

            internal bool UseLocalPlc
            {
                get
                {
                    // There is no separate flag; local-PLC mode means exactly that the instance
                    // number is positive.
                    return LocalPlcInstanceNo > 0;
                }

                set
                {
                    // Example: setting true keeps instance 3 as 3 but raises 0 to 1, which also
                    // sets RuntimeIdentification; setting false stores 0 and leaves the mode as it
                    // was.
                    LocalPlcInstanceNo = value ? Math.Max(LocalPlcInstanceNo, 1) : 0;
                }
            }

            internal int LocalPlcInstanceNo
            {
                get { return _localPlcInstaceNo; }
                set
                {
                    _localPlcInstaceNo = value;
                    // artificial usecase special workaround for missing TestApi
                    if (value > 0)
                    {
                        this.RequestedTrackingMode = DeviceTrackingMode.RuntimeIdentification;
                    }
                }
            }
            internal IDeviceObject2 DeviceObject
            {
                get
                {
                    // Looked up on every access and not cached, so each use in
                    // UpdateDeviceCommunication repeats the path lookup.
                    IDeviceObject2 device = Util.GetDeviceFromPath(DeviceName);
                    if (device == null)
                    {
                        throw new TestFailedException(string.Format(SharedStrings.Error_DeviceNotExists, DeviceName));
                    }

                    return device;
                }
            }

            /// <summary>
            /// Throws like DeviceObject when the device is missing; it is null only when the device
            /// lacks IDeviceObject12.
            /// </summary>
            internal IDeviceObject12 DeviceObject12OrNull => DeviceObject as IDeviceObject12;

            internal DeviceTrackingMode RequestedTrackingMode
            {
                get
                {
                    // With no explicit mode, a non-empty DeviceName already selects
                    // RuntimeIdentification, so the TargetAddress fallback is reached only when
                    // DeviceName is empty.
                    if ( _requestedTrackingMode == DeviceTrackingMode.default_value)
                    {
                        if (!string.IsNullOrEmpty(DeviceName))
                        {
                            return DeviceTrackingMode.RuntimeIdentification;
                        }
                        if (!string.IsNullOrEmpty(TargetAddress))
                        {
                            return DeviceTrackingMode.StaticAddress;
                        }
                        return DeviceTrackingMode.default_value;
                    }
                    return _requestedTrackingMode;
                }
                // Private setter: the mode changes only through the target setters of this class.
                private set { _requestedTrackingMode = value; }
            }
        }
    }
}
