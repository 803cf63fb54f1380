/*
 * Decides per device whether particular communication services can be used. It sends a probe read
 * through a private sequential communicator and caches the answer. GetCommServiceSupportStatus is
 * the entry point: it looks up the DeviceCommServiceStatusInfo for the device reference, and only
 * when that holds no entry for the service and mode does it call detectOnlineServiceSupport, which
 * builds the probe with getServiceDetectionRequest. The cache is shared, under a lock on the
 * manager, with the online status monitor's change handler, which drops a device's entry so the
 * next query probes again. GetScopeCommServiceStatusInfos bundles three such queries and skips the
 * probe where the device info rules a service out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using ALDARIO.Combivis.Base.Communication;
using ALDARIO.Combivis.Base.Communication.Sequential;
using ALDARIO.Combivis.Base.OnlineStatus;
using ALDARIO.Combivis.ParameterModel.Utilities;
using static ALDARIO.Combivis.Utilities.ALDARIOUtilities;

namespace ALDARIO.Combivis.Base.CommServiceStatus
{
    [TypeGuidAttribute("{901DA29E-EF39-455F-9E77-3A3344F6CFE9}")]
    public class CommServiceStatusManager : ICommServiceStatusManager
    {

        /// <summary>
        /// Private to this manager, so its probes run under retry settings of their own; created
        /// and configured in the constructor.
        /// </summary>
        private ISequentialCommunicator _sequentialCommunicator;
        /// <summary>
        /// Detection results per device reference; read and changed only while holding the lock on
        /// this instance.
        /// </summary>
        private Dictionary<ushort, DeviceCommServiceStatusInfo> _cache = new Dictionary<ushort, DeviceCommServiceStatusInfo>();

        public CommServiceStatusManager()
        {
            // create the sequential Communicator
            _sequentialCommunicator = SequentialCommHelper.CreateSequentialCommunicator();
            // Result codes 7, -105, -104 and -10 each get a retry count of 0 on the probe
            // communicator; -10 is also the code SendRequest puts into the substitute response it
            // builds when no response was stored.
            _sequentialCommunicator.AutoRetrySettings.SetRetryCount(7, 0);
            _sequentialCommunicator.AutoRetrySettings.SetRetryCount(-105, 0);
            _sequentialCommunicator.AutoRetrySettings.SetRetryCount(-104, 0);
            _sequentialCommunicator.AutoRetrySettings.SetRetryCount(-10, 0);

            // Ties cached results to the current connection: any online status change for a device
            // discards what was learned about it.
            OnlineStatus.OnlineStatusMonitor.SINGLETON.DeviceOnlineStatusChanged += OnlineStatusMonitor_DeviceOnlineStatusChanged;
        }


        private void OnlineStatusMonitor_DeviceOnlineStatusChanged(object sender, OnlineStatus.DeviceOnlineStatusChangedEventArgs e)
        {
            // Same lock as GetCommServiceSupportStatus, so an entry is never removed while a query
            // reads or fills it; because that method holds the lock during the probe, this handler
            // waits for a running probe to finish.
            lock (this)
            {
                // Removing a reference that is not cached does nothing; the next query recreates
                // the entry and probes again.
                _cache.Remove(e.DeviceReference);
            }
        }

        /// <summary>
        /// sends a request to the device, to check whether the service is supported or not.
        /// </summary>
        private CommServiceSupportStatus detectOnlineServiceSupport(ushort deviceReference, int service, byte mode = 0xFF)
        {
            try
            {
                // A device whose combined status is not ONLINE is not probed; the caller caches
                // the Undetected returned here.
                if (DeviceOnlineStatus.ONLINE != OnlineStatusMonitor.SINGLETON.GetDeviceStatusInfo(deviceReference).CombinedStatus)
                {
                    return CommServiceSupportStatus.Undetected;
                }

                // Throws NotImplementedException for service and mode pairs that have no probe,
                // which the catch below turns into Undetected.
                IKEBCommRequest detectionRequest = getServiceDetectionRequest(deviceReference, service, mode);
                // Any nonzero result code, whatever its cause, counts as not supported.
                if (_sequentialCommunicator.SendRequest(detectionRequest).ResultCode == 0)
                {
                    return CommServiceSupportStatus.SupportedByDevice;
                }
                else
                {
                    return CommServiceSupportStatus.NotSupportedByDevice;
                }
            }
            catch (NotImplementedException)
            {
                // Example: service 1 queried with the default mode 0xFF matches neither mode case
                // in getServiceDetectionRequest, so it ends up here.
                return CommServiceSupportStatus.Undetected;
            }
        }

        /// <summary>
        /// Maps a service number and mode to the read request used as a probe; services 0 and 18
        /// ignore mode, services 1 and 21 accept only mode 0 or 1.
        /// </summary>
        private IKEBCommRequest getServiceDetectionRequest(ushort deviceReference, int service, byte mode = 0xFF)
        {
            switch (service)
            {
                case 0:
                    {
                        // check whether the device (status parameter) supports the CIF-service.
                        return new ALDARIOCommRequest()
                        {
                            DeviceReference = deviceReference,
                            Service = 0,
                            SetCodeOrSubIndex = 1,
                            ParameterAddress = 0x160f,
                            Type = TransactionType.Read
                        };
                    }
                // Service 1 reads the same parameter address as service 0, through an indirect set
                // for mode 0 and without one for mode 1.
                case 1:
                    {
                        switch (mode)
                        {
                            case 0x00: return new ALDARIOCommRequest()
                                   {
                                       DeviceReference = deviceReference,
                                       Service = 1,
                                       IndirectSet = true,
                                       ParameterAddress = 0x160f,
                                       Type = TransactionType.Read
                                   };
                            case 0x01: return new ALDARIOCommRequest()
                                   {
                                       DeviceReference = deviceReference,
                                       Service = 1,
                                       IndirectSet = false,
                                       ParameterAddress = 0x160f,
                                       Type = TransactionType.Read
                                   };
                        }
                    }
                    // Reached for service 1 with any mode other than 0 or 1, falling through to
                    // the exception after the switch.
                    break;

                case 18:
                    {
                        // check whether the device (status parameter) supports the SACB-service
                        return new ALDARIOCommRequest()
                        {
                            DeviceReference = deviceReference,
                            Service = 18,
                            Type = TransactionType.Read
                        };
                    }
                // Neither mode sets a parameter address; mode 1 additionally sets Index 0.
                case 21:
                    {
                        switch (mode)
                        {
                            case 0x00: return new ALDARIOCommRequest()
                                {
                                    DeviceReference = deviceReference,
                                    Service = 21,
                                    Mode = 0x00,
                                    Type = TransactionType.Read
                                };
                            case 0x01: return new ALDARIOCommRequest()
                                {
                                    DeviceReference = deviceReference,
                                    Service = 21,
                                    Mode = 0x01,
                                    Index = 0,
                                    Type = TransactionType.Read
                                };
                        }
                    }
                    break;
            }

            // Every unmatched service, and services 1 and 21 with an unmatched mode, end here.
            throw new NotImplementedException(string.Format("Service detection not implemented for service {0} (Mode = {1})", service, mode));
        }


        /// <summary>
        /// Liefert, ob der Service auf dem Gerät ausgeführt werden kann.
        /// </summary>
        /// <param name="service">ClientId</param>
        /// <param name="mode">Mode</param>
        public CommServiceSupportStatus GetCommServiceSupportStatus(ushort deviceReference, int service, byte mode = 0xFF)
        {
            // The lock covers lookup, probe and store, so two concurrent queries on this manager
            // never probe the same service of a device twice.
            lock (this)
            {
                // Prüfen, ob für deviceReference cached ist
                if (!_cache.ContainsKey(deviceReference))
                {
                    // A new info object answers NotRequired for every service, which triggers the
                    // probe below.
                    _cache.Add(deviceReference, new DeviceCommServiceStatusInfo(deviceReference));
                }

                CommServiceSupportStatus status = _cache[deviceReference].GetCommServiceSupportStatus(service, mode);
                // NotRequired serves here as the marker for a service not looked up yet, not as an
                // answer from the device.
                if (CommServiceSupportStatus.NotRequired == status)
                {
                    status = detectOnlineServiceSupport(deviceReference, service, mode);

                    // The result is stored whatever it is, including Undetected, so a device that
                    // was offline at probe time keeps reporting Undetected for that service until
                    // its online status changes and the entry is dropped.
                    _cache[deviceReference].SetServiceSupportStatus(status, service, mode);
                }

                return status;
            }
        }

        /// <summary>
        /// Fills the three statuses in one call; a non-positive definition value in the device info
        /// yields NotSupportedByDevice without touching the cache or the device.
        /// </summary>
        public void GetScopeCommServiceStatusInfos(
            ushort deviceReference,
            out CommServiceSupportStatus service18,
            out CommServiceSupportStatus service21_Mode0,
            out CommServiceSupportStatus service21_Mode1)
        {
            // The device info comes from the configuration id mapped to the device reference, not
            // from the device itself.
            var deviceInfo = ParameterModelUtilities.GetDeviceInfo(ObjectAndDeviceTreeHelper.GetCfgIdForDeviceReference(deviceReference));
            int onlineDefinition = deviceInfo.OfflineDefinition;
            int offlineDefinition = deviceInfo.OnlineDefinition;

            // Checks the local offlineDefinition, which holds deviceInfo.OnlineDefinition;
            // services 18 and 21 mode 0 share this check.
            if (offlineDefinition <= 0)
            {
                // dann gibt es defintiv kein Serviceinfo-Parameter -> CANopen wird auch nicht unterstützt
                service18 = CommServiceSupportStatus.NotSupportedByDevice;
                service21_Mode0 = CommServiceSupportStatus.NotSupportedByDevice;
            }
            else
            {
                service18 = GetCommServiceSupportStatus(deviceReference, 18);
                service21_Mode0 = GetCommServiceSupportStatus(deviceReference, 21, 0);
            }

            // The local onlineDefinition holds deviceInfo.OfflineDefinition; only service 21 mode
            // 1 depends on it.
            if (onlineDefinition <= 0)
            {
                // dann gibt es definitiv kein CANopenMode-Parameter -> CANopen fast-. Zugriff  wird auch nicht unterstützt
                service21_Mode1 = CommServiceSupportStatus.NotSupportedByDevice;
            }
            else
            {
                service21_Mode1 = GetCommServiceSupportStatus(deviceReference, 21, 1);
            }
        }
    }

    /// <summary>
    /// Stores the detection results for one device as service, mode and status entries; it neither
    /// communicates nor locks and relies on the manager's lock.
    /// </summary>
    public class DeviceCommServiceStatusInfo
    {
        class ServiceDetectionResult
        {
            public ServiceDetectionResult(CommServiceSupportStatus status, int service, byte mode = 0)
            {
                Status = status;
                Service = service;
                Mode = mode;
            }

            public int Service { get; set; }
            public byte Mode { get; set; }
            public CommServiceSupportStatus Status { get; set; }

        }

        /// <summary>
        /// ushort.MaxValue until the constructor assigns the real reference.
        /// </summary>
        private ushort _deviceReference = ushort.MaxValue;
        /// <summary>
        /// Searched linearly; SetServiceSupportStatus keeps at most one entry per service and mode
        /// pair.
        /// </summary>
        private List<ServiceDetectionResult> _detectionResults = new List<ServiceDetectionResult>();

        public DeviceCommServiceStatusInfo(ushort deviceReference)
        {
            DeviceReference = deviceReference;
        }

        public ushort DeviceReference { get { return _deviceReference; } set { _deviceReference = value; } }

        /// <summary>
        /// Mode is part of the key, so a value stored for (21, 0) does not answer a query for (21,
        /// 1) or for the default 0xFF.
        /// </summary>
        public CommServiceSupportStatus GetCommServiceSupportStatus(int service, byte mode = 0xFF)
        {
            ServiceDetectionResult res = _detectionResults.FirstOrDefault(r => r.Service == service && r.Mode == mode);

            if (res == null)
            {
                // NotRequired tells the caller that no entry exists, rather than being a stored
                // result.
                return CommServiceSupportStatus.NotRequired;
            }
            else
            {
                return res.Status;
            }
        }

        /// <summary>
        /// Replaces rather than duplicates: an existing entry for the same service and mode is
        /// removed before the new one is added.
        /// </summary>
        public void SetServiceSupportStatus(CommServiceSupportStatus status, int service, byte mode = 0xFF)
        {
            ServiceDetectionResult res = _detectionResults.FirstOrDefault(r => r.Service == service && r.Mode == mode);

            if (res != null)
            {
                _detectionResults.Remove(res);
            }

            _detectionResults.Add(new ServiceDetectionResult(status, service, mode));
        }

    }


}
