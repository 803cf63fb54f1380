// Stand-in of the host (IDE core) type OnlineDevice: a plain replacement so the parts compile and run; not the real host.
using System;
using System.IO;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The online device of a device object in the stand-in host, with the interface levels the parts take it as: there is
    /// no controller, so it never connects (a connection, shared or not, fails) and what needs the controller fails as not
    /// connected. It has no monitoring cycle of its own, so it is no IOnlineDevice15 (its callers fall back).
    /// </summary>
    internal class OnlineDevice : PELTELOR.ElreVia.OnlineManager.OnlineDevice, IOnlineDevice23, IOnlineDevice8, IOnlineDevice11, IOnlineDevice9, IOnlineDevice19
    {
        readonly Guid _deviceObjectGuid;

        internal OnlineDevice(Guid deviceObjectGuid)
        {
            _deviceObjectGuid = deviceObjectGuid;
        }

        public bool IsConnected
        {
            get { return false; }
        }

        /// <summary>Refused, as an error of the online layer: no controller is reachable.</summary>
        public void Connect()
        {
            throw new OnlineManagerException(string.Format("No controller is reachable for device {0}.", _deviceObjectGuid.ToString("B")));
        }

        public void Disconnect()
        {
        }

        public ITaggedServiceWriter CreateService(ushort usServiceGroup, ushort usService)
        {
            return new TaggedServiceWriter(usServiceGroup, usService);
        }

        public IAsyncResult BeginExecuteService(ITaggedServiceWriter service, AsyncCallback callback, object asyncState)
        {
            throw new InvalidOperationException("The device is not connected.");
        }

        public IServiceReader EndExecuteService(IAsyncResult asyncResult)
        {
            throw new InvalidOperationException("The device is not connected.");
        }

        static DeviceNotConnectedException NotConnected()
        {
            return new DeviceNotConnectedException();
        }

        /// <summary>The device object this online device belongs to.</summary>
        public Guid DeviceObjectGuid
        {
            get { return _deviceObjectGuid; }
        }

        /// <summary>Fails as <see cref="Connect"/> does: no controller is reachable.</summary>
        public void SharedConnect(object token)
        {
            Connect();
        }

        public void SharedDisconnect(object token)
        {
        }

        /// <summary>Nothing is connected: nothing to end.</summary>
        public void ForceDisconnect()
        {
        }

        public IFileUpload CreateFileUpload(Stream localStream, string stRemoteFileName)
        {
            throw NotConnected();
        }

        public IFileDownload CreateFileDownload(Stream localStream, string stRemoteFileName)
        {
            throw NotConnected();
        }

        public IDirectoryFunctionService CreateDirFunctionService()
        {
            throw NotConnected();
        }

        public ILoggerServiceHandler CreateLoggerServiceHandler()
        {
            throw NotConnected();
        }

        public IPLCShellServiceHandler CreatePLCShellServiceHandler()
        {
            throw NotConnected();
        }

        public string[] ReadApplicationList()
        {
            throw NotConnected();
        }

        public void DeleteApplication(string stApplicationName)
        {
            throw NotConnected();
        }

        public void ResetOrigin()
        {
            throw NotConnected();
        }

        public PELTELOR.ElreVia.Core.ILoggerEntries[] ReadLoggerEntries()
        {
            throw NotConnected();
        }

        public string ReadComponentName(uint cmpId)
        {
            throw NotConnected();
        }

        public IDeviceIdentification GetTargetIdent(out string stTargetName, out string stVendorName, out string stNodeName)
        {
            throw NotConnected();
        }

        public IAsyncResult BeginExecuteThreadedService(ITaggedServiceWriter service, AsyncCallback callback, object asyncState, int nManagedThreadId)
        {
            throw NotConnected();
        }

        /// <summary>No service is ever begun on this device.</summary>
        public void GetServiceStatus(IAsyncResult asyncResult, out int nServiceStatus, out byte nServiceType, out int dwReserved, out int nUserReserved)
        {
            throw NotConnected();
        }

        /// <summary>No controller tells its target's properties: none.</summary>
        public bool HasProperty(string stProperty)
        {
            return false;
        }

        /// <summary>The device is never logged in: never raised.</summary>
        public event OnlineEventHandler AfterDeviceLogout { add { } remove { } }

        /// <summary>No controller reported its runtime system: unknown (null).</summary>
        public Version RuntimeSystemVersion
        {
            get { return null; }
        }

        /// <summary>No gateway is in use (empty).</summary>
        public Guid GetGatewayInUse()
        {
            return Guid.Empty;
        }

        /// <summary>Not connected: no address in use (null).</summary>
        public object GetDeviceAddressInUse()
        {
            return null;
        }

        /// <summary>The user set up for the next login (empty when none).</summary>
        public string LoggedOnUsername { get; private set; } = string.Empty;

        /// <summary>The password of that user (empty when none).</summary>
        public string LoggedOnPassword { get; private set; } = string.Empty;

        public void ResetLoggedOnUser()
        {
            LoggedOnUsername = string.Empty;
            LoggedOnPassword = string.Empty;
        }

        public void SetLoggedOnUser(string stUser, string stPassword)
        {
            LoggedOnUsername = stUser ?? string.Empty;
            LoggedOnPassword = stPassword ?? string.Empty;
        }
    }
}
