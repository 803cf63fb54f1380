/*
 * Provides shared helpers for test drivers that work on devices in the primary project. The
 * helpers look up device descriptions in the device repository, turn dotted object paths or the
 * current selection into device or connector objects, scan a gateway for targets, and resolve an
 * IP or DNS address to a device address. They also run a PLC shell command while a wait dialog is
 * shown. All services come from SharedAPEnvironment, and failures meant for the test report are
 * raised as TestFailedException. Modifyable wraps the ObjectMgr steps of opening an object for
 * modification and storing it back.
 */
#region ================================================================================
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using System.Threading;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceCommunicationEditor;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
#endregion

namespace PELTELOR.ElreVia.TestDriverShared.DeviceObject
{
    class Util
    {
        internal static int CompareDeviceVersion(string stVersion1, string stVersion2)
        {
            System.Version version1 = ParseVersion(stVersion1);
            System.Version version2 = ParseVersion(stVersion2);
            if (version1 != null && version2 != null)
            {
                if (version1 < version2)
                    return -1;
                if (version1 == version2)
                    return 0;
                return 1;
            }
            // Fallback for text that System.Version cannot parse, such as "1.0 beta"; this uses
            // the culture-sensitive string CompareTo.
            return stVersion1.CompareTo(stVersion2);
        }

        internal static System.Version ParseVersion(string stVersion)
        {
            Version version;
            // Version.TryParse needs two to four numeric components, so a single number such as
            // "3" yields null here.
            if (Version.TryParse(stVersion, out version))
                return version;
            return null;
        }

        /// <summary>
        /// Scans every repository device once. The out flags record whether any device matched each
        /// criterion on its own, even when no single device matched all of them together.
        /// </summary>
        internal static PELTELOR.ElreVia.DeviceObject.IDeviceDescription FindDeviceDescription(int iDeviceType, string stDeviceID, string stModuleID, string stVersion,
            out bool bFoundDeviceType, out bool bFoundDeviceID, out bool bFoundModuleID, out bool bFoundVersion)
        {
            PELTELOR.ElreVia.DeviceObject.IDeviceRepository deviceRepository = SharedAPEnvironment.DeviceRepository;

            bool bWithModuleId = string.IsNullOrEmpty(stModuleID) == false;
            bool bWithVersion = string.IsNullOrEmpty(stVersion) == false;

            bFoundDeviceType = false;
            bFoundDeviceID = false;
            // Module ID and version count as found when they were not requested, so the caller
            // only sees false for criteria that were actually searched for.
            bFoundModuleID = bWithModuleId == false;
            bFoundVersion = bWithVersion == false;

            PELTELOR.ElreVia.DeviceObject.IDeviceDescription deviceDesc = null;
            foreach (PELTELOR.ElreVia.DeviceObject.IDeviceDescription deviceDescIt in deviceRepository.GetAllDevices())
            {

                PELTELOR.ElreVia.Core.Device.IDeviceIdentification deviceIdent = deviceDescIt.DeviceIdentification;
                IModuleIdentification moduleIdent = null;
                if (deviceIdent.Type == iDeviceType)
                    bFoundDeviceType = true;
                if (deviceIdent.Id == stDeviceID)
                    bFoundDeviceID = true;

                if (bWithModuleId)
                {
                    moduleIdent = deviceDescIt as IModuleIdentification;
                    if (moduleIdent != null && moduleIdent.ModuleId == stModuleID)
                        bFoundModuleID = true;
                }

                if (bWithVersion && deviceIdent.Version == stVersion)
                    bFoundVersion = true;

                // Only devices that match both type and ID become result candidates; the other
                // checks above only set the found flags.
                if (deviceIdent.Type == iDeviceType && deviceIdent.Id == stDeviceID)
                {
                    PELTELOR.ElreVia.DeviceObject.IDeviceDescription descResultCandidate = deviceDescIt;

                    if (bWithModuleId)
                    {
                        // Looks the module up under the current device's own version, so the
                        // module returned belongs to that device version.
                        PELTELOR.ElreVia.Core.Device.IDeviceIdentification moduleIdentification = deviceRepository.CreateModuleIdentification(iDeviceType, stDeviceID, deviceIdent.Version, stModuleID);
                        PELTELOR.ElreVia.DeviceObject.IDeviceDescription module = deviceRepository.GetDevice(moduleIdentification);
                        if (module != null)
                        {
                            bFoundModuleID = true;
                            descResultCandidate = module;
                        }
                        else
                        {
                            // The device has no such module, so it cannot be the result; the loop
                            // moves on to the next device.
                            continue;
                        }
                    }

                    if (bWithVersion == false)
                    {
                        if ((deviceDesc == null) || CompareDeviceVersion(deviceDesc.DeviceIdentification.Version, descResultCandidate.DeviceIdentification.Version) < 0)
                            deviceDesc = descResultCandidate;
                    }
                    else
                    {
                        // With a version requested, the first candidate whose device version
                        // matches exactly ends the search at once.
                        if (deviceIdent.Version == stVersion)
                        {
                            deviceDesc = descResultCandidate;
                            break;
                        }
                    }
                }
            }

            // Null when no device matched type and ID, when the module lookup failed for every
            // match, or when no match had the requested version.
            return deviceDesc;
        }

        /// <summary>
        /// Returns the first object on the dotted path that is an IDeviceObject2. GetDevice checks
        /// for IDeviceObject, so a device that does not also implement IDeviceObject2 is skipped by
        /// the cast.
        /// </summary>
        internal static IDeviceObject2 GetDeviceFromPath(string path)
        {
            if (path != null)
            {
                IProject project = SharedAPEnvironment.Engine.Projects.PrimaryProject;
                if (project != null)
                {
                    // The dotted path is split into name segments for the object manager, for
                    // example "Device.Plc" becomes "Device" and "Plc".
                    string[] specs = path.Split('.');
                    Guid[] rgObjects = SharedAPEnvironment.ObjectMgr.GetAllObjects(project.Handle, specs);
                    if (rgObjects != null)
                    {
                        foreach (Guid guid in rgObjects)
                        {
                            IDeviceObject2 device = GetDevice(project.Handle, guid) as IDeviceObject2;
                            if (device != null)
                            {
                                return device;
                            }
                        }
                    }
                }
            }
            return null;
        }

        internal static IGateway FindGatewayByName(string gatewayName)
        {            
            // DefaultIfEmpty(null) lets an empty gateway list reach the null check below. The name
            // comparison uses string equality, which is exact and case-sensitive.
            IGateway gateway = SharedAPEnvironment.OnlineMgr.GetGateways().DefaultIfEmpty(null).FirstOrDefault((gw) => gw != null && gw.Name == gatewayName);
            if (gateway == null)
            {
                throw new TestFailedException(string.Format(SharedStrings.Error_GatewayNotExists, gatewayName));
            }
            return gateway;
        }

        /// <summary>
        /// Connects, collects every target the gateway reports, and always disconnects in the
        /// finally block if the gateway is still connected. If the connection attempt leaves the
        /// gateway disconnected without throwing, an empty list is returned.
        /// </summary>
        internal static List<ITargetDescription> ScanForTargets(IGateway gateway)
        {
            List<ITargetDescription> descriptions = new List<ITargetDescription>();
            try
            {
                gateway.Connect();
                if (gateway.IsConnected)
                {

                    // The callback runs once per reported target and appends it to the list owned
                    // by this method.
                    IAsyncResult ar = gateway.BeginEnumDevices((description, asyncResult) =>
                    {
                        descriptions.Add(description);
                    }, null, gateway);
                    
                    // Pumps the message loop while waiting, so the UI thread keeps processing
                    // messages until enumeration completes, checking about every 10 ms.
                    while (ar.IsCompleted == false)
                    {
                        Application.DoEvents();
                        Thread.Sleep(10);
                    }

                    gateway.EndEnumDevices(ar);
                }
                return descriptions;
            }
            catch (Exception)
            {
                // Any failure while connecting, enumerating or ending the enumeration is reported
                // with the shared scanning error text; the original exception is not attached.
                throw new TestFailedException(SharedStrings.Error_ScanningForDevices);
            }
            finally
            {
                if (gateway.IsConnected)
                    gateway.Disconnect();
            }
        }

        internal static IDeviceAddress TryResolveIpOrDnsAddress(string ipOrDnsWithPort, IGateway gateway)
        {
            IDeviceAddress address = null;
            IDeviceAddressHandler addressHandler = SharedAPEnvironment.TryCreateDeviceAddressHandler();
            if (addressHandler != null)
            {
                try
                {
                    string stIpOrDnsName = string.Empty;
                    int iSeparatorIndex = ipOrDnsWithPort.IndexOf(':');
                    // This port is used when the input has no colon after the host part.
                    ushort iPort = 11740;
                    // The index must be greater than 0, so text starting with a colon is used
                    // whole as the host name.
                    if (iSeparatorIndex > 0)
                    {
                        stIpOrDnsName = ipOrDnsWithPort.Substring(0, iSeparatorIndex);
                        iPort = ushort.Parse(ipOrDnsWithPort.Substring(iSeparatorIndex + 1));
                    }
                    else
                    {
                        stIpOrDnsName = ipOrDnsWithPort;
                    }

                    IPAddress ip = null;
                    if (IPAddress.TryParse(stIpOrDnsName, out ip) == false)
                    {
                        // DNS:
                        ip = Dns.GetHostAddresses(stIpOrDnsName).Where(i => i.AddressFamily == AddressFamily.InterNetwork).FirstOrDefault();
                    }

                    address = addressHandler.GetDeviceAddressForIPAddress(ip, iPort, gateway);
                }
                catch (Exception e)
                {
                    // A bad port number, a DNS failure or a handler error becomes a
                    // TestFailedException that names the input and carries the original exception.
                    throw new TestFailedException(string.Format(SharedStrings.Error_FailedToConnectToTargetByIpOrDns, ipOrDnsWithPort), e);
                }
            }
            return address;
        }

        /// <summary>
        /// Like GetDeviceFromPath, but it also accepts IConnector objects and checks the object
        /// type on the stub before opening the object for reading.
        /// </summary>
        internal static IObject GetDeviceOrConnectorFromPath(string path)
        {
            if (path != null)
            {
                IProject project = SharedAPEnvironment.Engine.Projects.PrimaryProject;
                if (project != null)
                {
                    string[] specs = path.Split('.');
                    Guid[] rgObjects = SharedAPEnvironment.ObjectMgr.GetAllObjects(project.Handle, specs);
                    if (rgObjects != null)
                    {
                        foreach (Guid guid in rgObjects)
                        {
                            var metaObjectStub = SharedAPEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, guid);
                            if (typeof(IDeviceObject).IsAssignableFrom(metaObjectStub.ObjectType)
                                || typeof(IConnector).IsAssignableFrom(metaObjectStub.ObjectType))
                            {
                                IMetaObject mo = SharedAPEnvironment.ObjectMgr.GetObjectToRead(project.Handle, guid);
                                if (mo != null)
                                {
                                    return mo.Object;
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Opens the first object matching the dotted path for reading. Unlike the path helpers
        /// above, this method does not check the path or the primary project for null.
        /// </summary>
        internal static IMetaObject GetMetaFromPath(string path)
        {
            IProject project = SharedAPEnvironment.Engine.Projects.PrimaryProject;
            int nProjectHandle = project.Handle;

            string[] specs = path.Split('.');
            Guid[] rgObjects = SharedAPEnvironment.ObjectMgr.GetAllObjects(project.Handle, specs);
            if ((rgObjects != null) && (rgObjects.Length > 0))
            {
                SharedAPEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, rgObjects[0]);
                IMetaObject mo = SharedAPEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, rgObjects[0]);
                return mo;
            }
            return null;
        }

        /// <summary>
        /// Same lookup as GetMetaFromPath, but it returns only the stub of the first match without
        /// opening the object.
        /// </summary>
        internal static IMetaObjectStub GetMetaStubFromPath(string path)
        {
            IProject project = SharedAPEnvironment.Engine.Projects.PrimaryProject;
            int nProjectHandle = project.Handle;

            string[] specs = path.Split('.');
            Guid[] rgObjects = SharedAPEnvironment.ObjectMgr.GetAllObjects(project.Handle, specs);
            if ((rgObjects != null) && (rgObjects.Length > 0))
            {
                return SharedAPEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, rgObjects[0]);
            }
            return null;
        }

        /// <summary>
        /// Counts explicit connectors as device objects, so callers treat both the same way.
        /// </summary>
        internal static bool IsDeviceObject(IMetaObjectStub metaObj)
        {
            if (typeof(IDeviceObject).IsAssignableFrom(metaObj.ObjectType) || typeof(IExplicitConnector).IsAssignableFrom(metaObj.ObjectType))
            {
                return true;
            }
            return false;
        }

        internal static bool IsDeviceObject(int projectHandle, Guid objGuid)
        {
            return IsDeviceObject(SharedAPEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objGuid));
        }

        internal static string GetCurrentDevicePath()
        {
            return GetCurrentPath(typeof(IDeviceObject));
        }

        internal static string GetCurrentDeviceOrConnectorPath()
        {
            return GetCurrentPath(typeof(IDeviceObject), typeof(IExplicitConnector));
        }

        /// <summary>
        /// Gives the dotted full name of the first selected node when its object matches one of the
        /// given types, and an empty string otherwise.
        /// </summary>
        internal static string GetCurrentPath(params Type[] types)
        {
            IObject device = Util.GetSelectedObject(types);
            if (device != null)
            {
                IProject project = SharedAPEnvironment.Engine.Projects.PrimaryProject;
                return SharedAPEnvironment.ObjectMgr.GetDottedFullName(project.Handle, device.MetaObject.ObjectGuid);
            }
            return string.Empty;
        }
        
        internal static IDeviceObject2 GetSelectedDevice()
        {
            return Util.GetSelectedObject(typeof(IDeviceObject2)) as IDeviceObject2;
        }

        /// <summary>
        /// Only the first selected node is considered; other selected nodes are ignored.
        /// </summary>
        internal static IObject GetSelectedObject(params Type[] types)
        {
            ISVNode[] pSelSVNodes = GetSelectedNodes();
            if (pSelSVNodes != null && pSelSVNodes.Length >= 1)
            {
                return GetSelectedDevice(pSelSVNodes[0], types);
            }
            return null;
        }

        internal static ISVNode[] GetSelectedNodes()
        {
            IProject project = SharedAPEnvironment.Engine.Projects.PrimaryProject;
            if (project != null)
            {
                return project.SelectedSVNodes;
            }
            return null;
        }

        internal static IObject GetSelectedDevice(ISVNode selectedSVNode, params Type[] types)
        {
            return GetDevice(selectedSVNode.ProjectHandle, selectedSVNode.ObjectGuid, types);
        }

        internal static IDeviceObject GetDevice(int nProjectHandle, Guid guid)
        {
            return Util.GetDevice(nProjectHandle, guid, typeof(IDeviceObject)) as IDeviceObject;
        }

        /// <summary>
        /// The object type is read from the stub first, so the object is opened for reading only
        /// when one of the given types is assignable from it.
        /// </summary>
        internal static IObject GetDevice(int projectHandle, Guid guid, params Type[] types)
        {
            IMetaObjectStub metaObjectStub = SharedAPEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, guid);
            foreach (Type type in types)
            {
                if (type.IsAssignableFrom(metaObjectStub.ObjectType))
                {
                    IMetaObject metaObject = SharedAPEnvironment.ObjectMgr.GetObjectToRead(projectHandle, guid);
                    if (metaObject != null)
                    {
                        return metaObject.Object;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Binds a fresh test data access object to the given action, so data reads and writes go
        /// through that action.
        /// </summary>
        internal static ITestDataAccess CreateDataWrapper(ITestAction action)
        {
            ITestDataAccess wrapper = SharedAPEnvironment.CreateTestDataAccess();
            wrapper.TestAction = action;
            return wrapper;
        }

        /// <summary>
        /// Runs the shell command asynchronously while a modal wait dialog, created with iTimeout,
        /// blocks this method. It returns the command output, or throws a TestFailedException.
        /// </summary>
        internal static string ExecutePLCCommand(string stCommand, int iTimeout, IOnlineDevice9 onlineDevice)
        {
            string stResult = null;
            Exception innerException = null;
            // The using block disposes the dialog once ShowDialog returns, whether the callback
            // closed it or not.
            using (Form dlg = TestmanagerUtils.CreateWaitDialog(iTimeout))
            {
                var plcShellServiceHandler = onlineDevice.CreatePLCShellServiceHandler();
                plcShellServiceHandler.BeginExecuteShellCommand((IAsyncResult res) =>
                {
                    try
                    {
                        // Runs in the completion callback; EndExecuteShellCommand rethrows any
                        // command failure, which is kept in innerException and examined after the
                        // dialog closes.
                        stResult = plcShellServiceHandler.EndExecuteShellCommand(res);
                    }
                    catch (Exception ex)
                    {
                        innerException = ex;
                    }

                    // Setting DialogResult closes the modal dialog, so ShowDialog returns as soon
                    // as the command's result or error is stored.
                    dlg.DialogResult = DialogResult.OK;
                }, plcShellServiceHandler, stCommand);
                dlg.ShowDialog();
            }
            // A null result with a stored exception means the command failed. A null result with
            // no exception is reported as taking longer than iTimeout.
            if (stResult == null)
            {
                if (innerException != null)
                {
                    throw new TestFailedException($"Error executing command '{stCommand}': {innerException}");
                }
                throw new TestFailedException($"<p>Execution of command <i>{stCommand}</i> took longer than specified timeout({iTimeout}ms)!</p>");
            }
            return stResult;
        }
    }


    /// <summary>
    /// Wraps an object for editing: the constructor opens it for modification, Commit stores it
    /// through SetObject with true, and Dispose calls SetObject with false if the object is still
    /// marked IsToModify. A using block keeps these calls in that order.
    /// </summary>
    internal class Modifyable<T> : IDisposable
        where T : class, IObject
    {
        private IMetaObject _mo = null;

        /// <summary>
        /// Private, so a Modifyable can only be created from a meta object.
        /// </summary>
        private Modifyable() { }
        internal Modifyable(IMetaObject mo)
        {
            _mo = mo;
            // A null meta object is accepted; Commit and Dispose then do nothing.
            if (_mo != null)
            {
                // The meta object passed in is replaced by the one returned for modification, so
                // Object, Commit and Dispose all work on the modifiable copy.
                _mo = SharedAPEnvironment.ObjectMgr.GetObjectToModify(mo);
            }
        }

        /// <summary>
        /// Returns null when the wrapped object is not of type T.
        /// </summary>
        internal T Object { get { return _mo.Object as T; } }

        internal void Commit()
        {
            if (_mo != null && _mo.IsToModify)
            {
                SharedAPEnvironment.ObjectMgr.SetObject(_mo, true, null);
            }
        }

        public void Dispose()
        {
            if (_mo != null && _mo.IsToModify)
            {
                SharedAPEnvironment.ObjectMgr.SetObject(_mo, false, null);
            }
        }
    }
}
