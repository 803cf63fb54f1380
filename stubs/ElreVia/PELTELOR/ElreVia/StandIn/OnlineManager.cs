// Stand-in of the host (IDE core) type OnlineManager: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Security;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The online layer of the stand-in host: one online device per device object; no controller is reachable.</summary>
    [TypeGuid("{8D2F4A61-5C3B-4E97-A1D0-7B6E9C2F3A85}")]
    [SystemInterface("PELTELOR.ElreVia.Core.Online.IOnlineManager")]
    public class OnlineManager : IOnlineManager15, IOnlineManager8, IOnlineManager2
    {
        readonly Dictionary<Guid, IOnlineDevice> _devices = new Dictionary<Guid, IOnlineDevice>();

        readonly Dictionary<Guid, IOnlineApplication> _applications = new Dictionary<Guid, IOnlineApplication>();

        /// <summary>No controller is reachable: only an application attached (<see cref="AttachApplication"/>) is logged in; else null.</summary>
        public IOnlineApplication GetApplication(Guid applicationGuid)
        {
            lock (_applications)
            {
                IOnlineApplication application;
                return _applications.TryGetValue(applicationGuid, out application) ? application : null;
            }
        }

        /// <summary>
        /// Makes the application of a controller (one a test sets up) logged in: from now on it is the
        /// online application of its guid.
        /// </summary>
        public void AttachApplication(IOnlineApplication application)
        {
            if (application == null)
                throw new ArgumentNullException("application");
            lock (_applications)
            {
                _applications[application.ApplicationGuid] = application;
            }
            // The login may be cancelled by a handler: then the application is not logged in and the reason is thrown.
            var beforeLogin = new OnlineCancelEventArgs(application.ApplicationGuid);
            try
            {
                BeforeApplicationLogin?.Invoke(this, beforeLogin);
                if (beforeLogin.CancelReason != null)
                    throw beforeLogin.CancelReason;
            }
            catch
            {
                lock (_applications)
                {
                    _applications.Remove(application.ApplicationGuid);
                }
                throw;
            }
            var standInApplication = application as PELTELOR.ElreVia.Core.Online.OnlineApplication;
            if (standInApplication != null)
                standInApplication.Owner = this;
            application.ApplicationStateChanged += OnApplicationStateChanged;
            AfterApplicationLogin?.Invoke(this, new OnlineEventArgs(application.ApplicationGuid));
            _afterApplicationLoginOlder?.Invoke(this, new OnlineEventArgs(application.ApplicationGuid));
        }

        /// <summary>Raised when an attached (logged-in) application changes its state.</summary>
        public event ApplicationStateChangedEventHandler ApplicationStateChanged;

        void OnApplicationStateChanged(object sender, OnlineEventArgs e)
        {
            ApplicationStateChanged?.Invoke(this, e);
        }

        /// <summary>Raised when an application is attached (logged in: <see cref="AttachApplication"/>).</summary>
        public event OnlineEventHandler AfterApplicationLogin;

        /// <summary>Raised when an attached application is detached (<see cref="DetachApplication"/>).</summary>
        public event OnlineEventHandler AfterApplicationLogout;

        AfterApplicationLogoutEventHandler _afterApplicationLogoutOlder;

        AfterApplicationLoginEventHandler _afterApplicationLoginOlder;

        event AfterApplicationLoginEventHandler IOnlineManager.AfterApplicationLogin
        {
            add { _afterApplicationLoginOlder += value; }
            remove { _afterApplicationLoginOlder -= value; }
        }

        event AfterApplicationLogoutEventHandler IOnlineManager.AfterApplicationLogout
        {
            add { _afterApplicationLogoutOlder += value; }
            remove { _afterApplicationLogoutOlder -= value; }
        }

        /// <summary>Ends the login of an attached application: it is no longer the online application of its guid.</summary>
        public void DetachApplication(Guid applicationGuid)
        {
            lock (_applications)
            {
                if (!_applications.ContainsKey(applicationGuid))
                    return;
            }
            BeforeApplicationLogout?.Invoke(this, new OnlineCancelEventArgs(applicationGuid));
            bool removed;
            IOnlineApplication application;
            lock (_applications)
            {
                _applications.TryGetValue(applicationGuid, out application);
                removed = _applications.Remove(applicationGuid);
            }
            if (application != null)
                application.ApplicationStateChanged -= OnApplicationStateChanged;
            var standInApplication = application as PELTELOR.ElreVia.Core.Online.OnlineApplication;
            if (standInApplication != null && standInApplication.Owner == this)
                standInApplication.Owner = null;
            if (removed)
            {
                AfterApplicationLogout?.Invoke(this, new OnlineEventArgs(applicationGuid));
                _afterApplicationLogoutOlder?.Invoke(this, new OnlineEventArgs(applicationGuid));
            }
        }

        /// <summary>The attached applications that are still logged in (the stand-in holds no device applications apart).</summary>
        public IOnlineApplication[] GetLoggedInApplications(bool bIncludeDeviceApplications)
        {
            lock (_applications)
            {
                return _applications.Values.Where(a => a.IsLoggedIn).ToArray();
            }
        }

        readonly List<IGatewayDriver> _gatewayDrivers = new List<IGatewayDriver> { new TcpIpGatewayDriver() };
        readonly List<IGateway> _gateways = new List<IGateway>();

        /// <summary>The stand-in offers one driver, TCP/IP (parameter 0 the address, 1 the port).</summary>
        public IGatewayDriver[] GetGatewayDrivers()
        {
            return _gatewayDrivers.ToArray();
        }

        public IGateway[] GetGateways()
        {
            lock (_gateways)
                return _gateways.ToArray();
        }

        /// <summary>The configured gateway of that name, or of that guid written as a string; null for none.</summary>
        public IGateway GetGateway(string stGateway)
        {
            Guid gatewayGuid;
            if (Guid.TryParse(stGateway, out gatewayGuid))
                return GetGateway(gatewayGuid);
            lock (_gateways)
                return _gateways.FirstOrDefault(g => string.Equals(g.Name, stGateway, StringComparison.OrdinalIgnoreCase));
        }

        public IGateway GetGateway(Guid gatewayGuid)
        {
            lock (_gateways)
                return _gateways.FirstOrDefault(g => g.GatewayGuid == gatewayGuid);
        }

        /// <summary>Adds the gateway to the configured ones (no connection is made); null when no driver has the guid.</summary>
        public IGateway AddGateway(string stName, Guid driverGuid, IGatewayParams gatewayParams)
        {
            if (GetGatewayDriver(driverGuid) == null)
                return null;
            var gateway = new Gateway(this, stName, Guid.NewGuid(), driverGuid, gatewayParams);
            lock (_gateways)
                _gateways.Add(gateway);
            return gateway;
        }

        public IGatewayDriver GetGatewayDriver(Guid driverGuid)
        {
            return _gatewayDrivers.FirstOrDefault(d => d.DriverGuid == driverGuid);
        }

        public void RemoveGateway(Guid gatewayGuid)
        {
            lock (_gateways)
            {
                if (_gateways.RemoveAll(g => g.GatewayGuid == gatewayGuid) == 0)
                    throw new ArgumentException("No gateway has the guid " + gatewayGuid.ToString("B") + ".", "gatewayGuid");
            }
        }

        public void RemoveGateway(string stGateway)
        {
            IGateway gateway = GetGateway(stGateway);
            if (gateway == null)
                throw new ArgumentException("No gateway is named '" + stGateway + "'.", "stGateway");
            RemoveGateway(gateway.GatewayGuid);
        }

        /// <summary>
        /// A configured gateway. The stand-in host runs no gateway service, so a gateway cannot be connected: Connect
        /// and a network scan throw.
        /// </summary>
        sealed class Gateway : IGateway3
        {
            readonly OnlineManager _owner;

            internal Gateway(OnlineManager owner, string name, Guid gatewayGuid, Guid driverGuid, IGatewayParams gatewayParams)
            {
                _owner = owner;
                Name = name;
                GatewayGuid = gatewayGuid;
                DriverGuid = driverGuid;
                DriverParameters = gatewayParams;
            }

            public IGatewayDriver Driver
            {
                get { return _owner.GetGatewayDriver(DriverGuid); }
            }

            public string Name { get; }

            public Guid GatewayGuid { get; }

            public Guid DriverGuid { get; set; }

            public IGatewayParams Params
            {
                get { return DriverParameters; }
            }

            public IGatewayParams DriverParameters { get; set; }

            /// <summary>A configured gateway runs neither in this program nor on this machine's gateway service.</summary>
            public GatewayFlags Flags
            {
                get { return GatewayFlags.None; }
            }

            public bool IsConnected
            {
                get { return false; }
            }

            public void Connect()
            {
                throw new InvalidOperationException(string.Format("Gateway '{0}' is not reachable: the host has no gateway service.", Name));
            }

            public void Disconnect()
            {
            }

            public IAsyncResult BeginEnumDevices(EnumDevicesCallback enumCallback, AsyncCallback finishedCallback, object asyncState)
            {
                throw new GWNotConnectedException();
            }

            public void EndEnumDevices(IAsyncResult asyncResult)
            {
                throw new GWNotConnectedException();
            }

            /// <summary>No resolve runs on a gateway that cannot be connected: nothing to finish.</summary>
            public void FinishResolveOperation(uint uiTimeout, GwClient.AdjustTimeoutUseCase useCase)
            {
            }
        }

        sealed class TcpIpGatewayDriver : IGatewayDriver
        {
            public string Name
            {
                get { return "TCP/IP"; }
            }

            public Guid DriverGuid { get; } = new Guid("{3D1B2B0E-6C4A-4F8E-9B57-2E1A8C0D4F61}");

            /// <summary>The address as written (node numbers separated by dots).</summary>
            public IDeviceAddress CreateDeviceAddress(string stAddress)
            {
                return new DeviceAddress(stAddress);
            }

            public IGatewayParams CreateParams()
            {
                var p = new GatewayParams();
                foreach (IGatewayParamDescription description in GetParameterDescriptions())
                    p[description.Id] = description.Default;
                return p;
            }

            /// <summary>Parameter 0 the address (a string), 1 the port (an unsigned 16-bit number).</summary>
            public IGatewayParamDescription[] GetParameterDescriptions()
            {
                return new IGatewayParamDescription[]
                {
                    new GatewayParamDescription(0L, "IP-Address", ParamType.PT_STRING, "localhost"),
                    new GatewayParamDescription(1L, "Port", ParamType.PT_UINT16, (ushort)1217),
                };
            }
        }

        sealed class GatewayParamDescription : IGatewayParamDescription
        {
            internal GatewayParamDescription(long lId, string stName, ParamType type, object defaultValue)
            {
                Id = lId;
                Name = stName;
                ParamType = type;
                Default = defaultValue;
            }

            public long Id { get; }

            public string Name { get; }

            public ParamType ParamType { get; }

            public object Default { get; }
        }

        sealed class GatewayParams : IGatewayParams
        {
            readonly SortedDictionary<long, object> _values = new SortedDictionary<long, object>();

            public object this[long lParamId]
            {
                get { object v; return _values.TryGetValue(lParamId, out v) ? v : null; }
                set { _values[lParamId] = value; }
            }

            public long[] Ids
            {
                get { return _values.Keys.ToArray(); }
            }
        }

        /// <summary>A watch of a variable of a compiled application (a reference from the stand-in language model manager).</summary>
        public IOnlineVarRef CreateWatch(IVarRef varRef)
        {
            if (varRef == null)
                throw new ArgumentNullException("varRef");
            var standInVarRef = varRef as VarRef;
            if (standInVarRef == null)
                throw new ArgumentException("The variable reference was not made by the language model manager.", "varRef");
            return new OnlineVarRef(standInVarRef);
        }

        public IOnlineDevice GetOnlineDevice(Guid deviceObjectGuid)
        {
            lock (_devices)
            {
                IOnlineDevice device;
                if (!_devices.TryGetValue(deviceObjectGuid, out device))
                {
                    device = new OnlineDevice(deviceObjectGuid);
                    _devices.Add(deviceObjectGuid, device);
                }
                return device;
            }
        }

        readonly List<ITemporaryLoginCredentialsContext> _credentialsContexts = new List<ITemporaryLoginCredentialsContext>();

        /// <summary>The temporary login credentials contexts now set, the latest first.</summary>
        public IList<ITemporaryLoginCredentialsContext> TemporaryLoginCredentialsContexts
        {
            get { lock (_credentialsContexts) return _credentialsContexts.ToArray(); }
        }

        public IDisposable SetTemporaryLoginCredentialsContext(ITemporaryLoginCredentialsContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");
            lock (_credentialsContexts)
                _credentialsContexts.Insert(0, context);
            return new CredentialsContextRegistration(this, context);
        }

        sealed class CredentialsContextRegistration : IDisposable
        {
            readonly OnlineManager _owner;
            ITemporaryLoginCredentialsContext _context;

            internal CredentialsContextRegistration(OnlineManager owner, ITemporaryLoginCredentialsContext context)
            {
                _owner = owner;
                _context = context;
            }

            public void Dispose()
            {
                if (_context == null)
                    return;
                lock (_owner._credentialsContexts)
                    _owner._credentialsContexts.Remove(_context);
                _context = null;
            }
        }

        /// <summary>Raised when an attached application was downloaded (after the transfer; the args are OnlineDownloadEventArgs4).</summary>
        public event OnlineEventHandler AfterApplicationDownload;

        /// <summary>Raised while an attached application is downloaded (before the code is transferred; the args are OnlineDownloadEventArgs).</summary>
        public event OnlineEventHandler DuringApplicationDownload;

        /// <summary>Raised when an application is attached (<see cref="AttachApplication"/>), before its login; a handler may cancel it.</summary>
        public event OnlineCancelEventHandler BeforeApplicationLogin;

        /// <summary>Raised when the download of an attached application is over, successful or not (OnlineDownloadEventArgs4, its DownloadException).</summary>
        public event OnlineEventHandler AfterApplicationDownload2;

        /// <summary>Raised while an attached application is downloaded (the stand-in online application calls it).</summary>
        internal void RaiseDuringApplicationDownload(OnlineDownloadEventArgs e)
        {
            DuringApplicationDownload?.Invoke(this, e);
        }

        /// <summary>
        /// The download of an attached application is over (the stand-in online application calls it): after a successful one
        /// AfterApplicationDownload, then in any case AfterApplicationDownload2 (both faces).
        /// </summary>
        internal void RaiseAfterApplicationDownload(OnlineDownloadEventArgs2 e)
        {
            if (e.DownloadException == null)
                AfterApplicationDownload?.Invoke(this, e);
            AfterApplicationDownload2?.Invoke(this, e);
            _afterApplicationDownload2Handlers?.Invoke(this, e);
        }

        /// <summary>The older face of AfterApplicationDownload2 (raised with it).</summary>
        event AfterApplicationDownload2EventHandler IOnlineManager8.AfterApplicationDownload2
        {
            add { _afterApplicationDownload2Handlers += value; }
            remove { _afterApplicationDownload2Handlers -= value; }
        }

        AfterApplicationDownload2EventHandler _afterApplicationDownload2Handlers;

        /// <summary>Raised after a device was logged out: the stand-in raises it when an online device is force-disconnected.</summary>
        public event OnlineEventHandler AfterDeviceLogout;

        internal void OnAfterDeviceLogout(Guid deviceObjectGuid)
        {
            AfterDeviceLogout?.Invoke(this, new OnlineEventArgs(deviceObjectGuid));
            _afterDeviceLogoutOlder?.Invoke(this, new OnlineEventArgs(deviceObjectGuid));
        }

        AfterDeviceLogoutEventHandler _afterDeviceLogoutOlder;

        event AfterDeviceLogoutEventHandler IOnlineManager.AfterDeviceLogout
        {
            add { _afterDeviceLogoutOlder += value; }
            remove { _afterDeviceLogoutOlder -= value; }
        }

        /// <summary>The stand-in logs no device in (it has no controller to connect to): never raised.</summary>
        public event AfterDeviceLoginEventHandler AfterDeviceLogin { add { } remove { } }

        /// <summary>Raised before an attached application is detached (<see cref="DetachApplication"/>).</summary>
        public event OnlineCancelEventHandler BeforeApplicationLogout;

        /// <summary>The stand-in's applications don't change their operating state on their own: never raised.</summary>
        public event OperatingStateChangedEventHandler OperatingStateChanged { add { } remove { } }

        /// <summary>
        /// A device at the address behind the gateway: no controller is reachable, so it is an online device that never
        /// connects; null when the gateway is not configured.
        /// </summary>
        public IOnlineDevice CreateOnlineDevice(string stGateway, IDeviceAddress address, PELTELOR.ElreVia.Core.Device.IDeviceIdentification deviceIdentification, bool bTemporary)
        {
            if (address == null)
                throw new ArgumentNullException("address");
            if (GetGateway(stGateway) == null)
                return null;
            return new OnlineDevice(Guid.Empty);
        }

        /// <summary>
        /// Connects the device object to a controller reached through <paramref name="device"/> (e.g. a simulated
        /// one a test sets up): from now on it is the device object's online device.
        /// </summary>
        public void AttachOnlineDevice(Guid deviceObjectGuid, IOnlineDevice device)
        {
            if (device == null)
                throw new ArgumentNullException("device");
            lock (_devices)
            {
                _devices[deviceObjectGuid] = device;
            }
        }
    }
}
