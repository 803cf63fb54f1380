using System.Collections.Generic;
using System;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceCommunicationEditor;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using System.Threading;
using System.Windows.Forms;
using System.Net;
using System.Net.Sockets;
using PELTELOR.ElreVia.TestDriverShared.DeviceObject;
using System.Linq;

namespace PELTELOR.ElreVia.TestDriverShared.DeviceObject
{
    /// <summary>
    /// Utility functions for device testdriver.
    /// </summary>
    internal class Util
    {
        /// <summary>
        /// Compares a devices version numbers.
        /// </summary>
        /// <param name="stVersion1"></param>
        /// <param name="stVersion2"></param>
        /// <returns>Value &lt; 0, when parameter 1 is smaller than parameter 2. 0 if they are the same and &gt; 0, if parameter 1 is bigger than parameter 2.</returns>
        internal static int CompareDeviceVersion(string stVersion1, string stVersion2)
        {
            Version version1 = ParseVersion(stVersion1);
            Version version2 = ParseVersion(stVersion2);

            // When both strings parse as System.Version, they are compared numerically, so "1.10"
            // ranks above "1.9". Otherwise an ordinal-culture string comparison is used, and a
            // null stVersion1 then throws.
            if( version1 != null && version2 != null )
            {
                if( version1 < version2 )
                {
                    return -1;
                }
                else if( version1 == version2 )
                {
                    return 0;
                }
                return 1;
            }
            return stVersion1.CompareTo(stVersion2);
        }

        /// <summary>
        /// Parses a string for a Version object.
        /// </summary>
        /// <param name="stVersion">The string containing a version number.</param>
        /// <returns>New Version object or null, if string does not contain a valid version number.</returns>
        internal static Version ParseVersion(string stVersion)
        {
            Version version;
            if( Version.TryParse(stVersion, out version) )
            {
                return version;
            }
            return null;
        }

        /// <summary>
        /// Searches  for a DeviceDescription matching to the given device type, device id, device version and module id.
        /// </summary>
        /// <param name="iDeviceType">device type</param>
        /// <param name="stDeviceID">device id</param>
        /// <param name="stModuleID">module id; null or empty string to make it match any device regardless of its module id.</param>
        /// <param name="stVersion">version; null or empty string to make it match any device version regardless of its version; if not matching version number is found, a device with the greatest version number is chosen.</param>
        /// <param name="bFoundDeviceType">out param: device type of the match</param>
        /// <param name="bFoundDeviceID">out param: device id of the match</param>
        /// <param name="bFoundModuleID">out param: module id of the match</param>
        /// <param name="bFoundVersion">out param: version of the match</param>
        /// <returns>null, if no matching device could be found</returns>
        internal static IDeviceDescription FindDeviceDescription(int iDeviceType, string stDeviceID, string stModuleID, string stVersion, out bool bFoundDeviceType, out bool bFoundDeviceID, out bool bFoundModuleID, out bool bFoundVersion)
        {
            // Scans every description in the repository. The bFound flags report independently
            // which criteria matched anything at all, so callers can tell which part of the search
            // key was wrong.
            IDeviceDescription result = null;

            IDeviceRepository repository = SharedAPEnvironment.DeviceRepository;
            List<IDeviceDescription> deviceDescriptions = new List<IDeviceDescription>();
            bool stModuleIDSet = !String.IsNullOrEmpty(stModuleID);
            bool stVersionSet = !String.IsNullOrEmpty(stVersion);

            bFoundDeviceType = false;
            bFoundDeviceID = false;
            // An unset module id or version counts as found, so only criteria that were actually
            // given can report a miss.
            bFoundModuleID = !stModuleIDSet;
            bFoundVersion = !stVersionSet;

            foreach( IDeviceDescription des in repository.GetAllDevices() )
            {
                IDeviceIdentification devId = des.DeviceIdentification;
                IModuleIdentification moduleId = null;

                if( devId.Type == iDeviceType )
                {
                    bFoundDeviceType = true;
                }

                if( devId.Id == stDeviceID )
                {
                    bFoundDeviceID = true;
                }

                if( stModuleIDSet )
                {
                    moduleId = des as IModuleIdentification;
                    if( moduleId != null && moduleId.ModuleId == stModuleID )
                    {
                        bFoundModuleID = true;
                    }
                }

                if( stVersionSet )
                {
                    if( devId.Version == stVersion )
                    {
                        bFoundVersion = true;
                    }
                }

                if( devId.Type == iDeviceType && devId.Id == stDeviceID)
                {
                    IDeviceDescription possibleProduct = des;

                    // search over moduleId if it is specified
                    if( stModuleIDSet )
                    {
                        IDeviceIdentification moduleDevId = repository.CreateModuleIdentification(iDeviceType, stDeviceID, devId.Version, stModuleID);
                        IDeviceDescription moduleProduct = repository.GetDevice(moduleDevId);

                        if( moduleProduct == null )
                        {
                            // A device version lacking the module is skipped, and the scan
                            // continues with other versions of the same device.
                            continue; // module cannot be found in this device version, maybe it has been found with a different device version
                        }
                        bFoundModuleID = true;

                        possibleProduct = moduleProduct;
                    }

                    // search over version if it is not specified
                    // else take first matching version
                    if( ! stVersionSet )
                    {
                        if( result == null || CompareDeviceVersion(result.DeviceIdentification.Version, possibleProduct.DeviceIdentification.Version) < 0 )
                        {
                            result = possibleProduct;
                        }
                    }
                    else if( devId.Version == stVersion )
                    {
                        // The first exact version match ends the search immediately.
                        result = possibleProduct;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Given a path containing device objects, this function returns one of them, if any.
        /// </summary>
        /// <param name="path">dotted path</param>
        /// <returns>an <em>IDeviceObject2</em> object found...
        /// <list type="bullet">
        /// <item>...contained in the given path or</item>
        /// <item>...referenced by a symbol contained in the given path.</item>
        /// </list>
        /// <em>null</em> if no device object could be found at the given path.</returns>
        internal static IDeviceObject2 GetDeviceFromPath(string path)
        {
            if (null != path)
            {
                IProject project = SharedAPEnvironment.Engine.Projects.PrimaryProject;
                if (null != project)
                {
                    // The path is split on dots into name segments, so names that contain a dot
                    // cannot be addressed this way.
                    string[] stringArray = path.Split('.');
                    Guid[] guids = SharedAPEnvironment.ObjectMgr.GetAllObjects(project.Handle, stringArray);
                    if (null != guids)
                    {
                        // The first matching object in the order returned by GetAllObjects wins.
                        // Objects that are not devices are skipped.
                        foreach (Guid guid in guids)
                        {
                            IDeviceObject2 deviceObject = GetDevice(project.Handle, guid) as IDeviceObject2;
                            if (null != deviceObject)
                            {
                                return deviceObject;
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Tries to find a gateway by its given name.
        /// </summary>
        /// <param name="gatewayName">gateway name</param>
        /// <returns>gateway</returns>
        /// <exception cref="TestFailedException">Thrown, if no gateway can be found.</exception>
        internal static IGateway FindGatewayByName(string gatewayName)
        {
            // FirstOrDefault returns null for an empty sequence. A missing name raises
            // TestFailedException.
            var gatewayOrNull = SharedAPEnvironment.OnlineMgr.GetGateways().FirstOrDefault(gw => gw.Name == gatewayName);
            if (gatewayOrNull == null)
            {
                throw new TestFailedException(string.Format(
                    SharedStrings.Error_GatewayNotExists, gatewayName));
            }
            return gatewayOrNull;
        }

        /// <summary>
        /// Scans all devices suitable for the given gateway.
        /// </summary>
        /// <param name="gateway">gateway to search for suitable devices.</param>
        /// <returns>Descriptions for all suitable devices</returns>
        internal static List<ITargetDescription> ScanForTargets(IGateway gateway)
        {
            List<ITargetDescription> descriptions = new List<ITargetDescription>();
            try
            {
                // The connection is always closed in finally, including after a failed scan. Any
                // error during connecting or scanning is replaced by a generic
                // TestFailedException.
                gateway.Connect();
                if (gateway.IsConnected)
                {
                    IAsyncResult result = gateway.BeginEnumDevices(delegate(ITargetDescription description, IAsyncResult asyncResult)
                    {
                        descriptions.Add(description);
                    }, null, gateway);

                    // The enumeration callback runs asynchronously, so the UI thread keeps pumping
                    // messages while polling every 10 ms until the scan is complete.
                    while (!result.IsCompleted)
                    {
                        Application.DoEvents();
                        Thread.Sleep(10);
                    }

                    gateway.EndEnumDevices(result);
                }

                return descriptions;
            }
            catch (Exception)
            {
                throw new TestFailedException(SharedStrings.Error_ScanningForDevices);
            }
            finally
            {
                if (gateway.IsConnected)
                {
                    gateway.Disconnect();
                }
            }
        }

        /// <summary>
        /// Resolves an IP address or DNS name, optionally followed by ':' and a port, to a device address.
        /// </summary>
        /// <param name="ipOrDnsWithPort">IP address or DNS name, optionally with port</param>
        /// <param name="gateway">gateway to use for the address</param>
        /// <returns>device address or null, if no address handler is available</returns>
        /// <exception cref="TestFailedException">Thrown, if the address cannot be resolved.</exception>
        internal static IDeviceAddress TryResolveIpOrDnsAddress(string ipOrDnsWithPort, IGateway gateway)
        {
            IDeviceAddress address = null;
            IDeviceAddressHandler addressHandler = SharedAPEnvironment.TryCreateDeviceAddressHandler();
            if (addressHandler != null)
            {
                try
                {
                    string host = string.Empty;
                    int portSeparatorIndex = ipOrDnsWithPort.IndexOf(':');
                    // This is the port used when the input has no ":" part.
                    ushort port = 11740;
                    // A colon at index 0 is not treated as a separator, so ":80" is passed whole
                    // as the host and fails to resolve. A port outside 0..65535 makes ushort.Parse
                    // throw, which is wrapped below.
                    if (portSeparatorIndex > 0)
                    {
                        host = ipOrDnsWithPort.Substring(0, portSeparatorIndex);
                        port = ushort.Parse(ipOrDnsWithPort.Substring(portSeparatorIndex + 1));
                    }
                    else
                    {
                        host = ipOrDnsWithPort;
                    }

                    IPAddress ipAddress = null;
                    if (!IPAddress.TryParse(host, out ipAddress))
                    {
                        // Only IPv4 results of the DNS lookup are used. If there are none,
                        // ipAddress stays null and is handed on as is.
                        ipAddress = Dns.GetHostAddresses(host).Where(ip => ip.AddressFamily == AddressFamily.InterNetwork).FirstOrDefault();
                    }
                    address = addressHandler.GetDeviceAddressForIPAddress(ipAddress, port, gateway);
                }
                catch (Exception e)
                {
                    throw new TestFailedException(string.Format(SharedStrings.Error_FailedToConnectToTargetByIpOrDns, ipOrDnsWithPort), e);
                }
            }
            return address;
        }

        /// <summary>
        /// Given a path containing device objects or connectors, this function returns one of them, if any.
        /// </summary>
        /// <param name="path">dotted path</param>
        /// <returns>an <em>IObject</em> object found...
        /// <list type="bullet">
        /// <item>...contained in the given path or</item>
        /// <item>...referenced by a symbol contained in the given path.</item>
        /// </list>
        internal static IObject GetDeviceOrConnectorFromPath(string path)
        {
            if (null != path)
            {
                IProject project = SharedAPEnvironment.Engine.Projects.PrimaryProject;
                if (null != project)
                {
                    string[] stringArray = path.Split('.');
                    Guid[] guids = SharedAPEnvironment.ObjectMgr.GetAllObjects(project.Handle, stringArray);
                    if (null != guids)
                    {
                        foreach (Guid guid in guids)
                        {
                            IMetaObjectStub metaObjStub = SharedAPEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, guid);
                            // Unlike IsDeviceObject, this accepts any IConnector, not only
                            // IExplicitConnector.
                            if (typeof(IDeviceObject).IsAssignableFrom(metaObjStub.ObjectType) ||
                                typeof(IConnector).IsAssignableFrom(metaObjStub.ObjectType))
                            {
                                IMetaObject mo = SharedAPEnvironment.ObjectMgr.GetObjectToRead(project.Handle, guid);
                                if (null != mo)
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
        /// Given dotted path, this function returns the the project structure node
        /// corresponding to the last element of the path
        /// </summary>
        /// <param name="path"></param>
        /// <returns>IMetaObject or null if object not found</returns>
        internal static IMetaObject GetMetaFromPath(string path)
        {
            // Assumes a primary project is open, and throws NullReferenceException otherwise. When
            // several objects match, the first one is taken.
            IProject project = SharedAPEnvironment.Engine.Projects.PrimaryProject;
            int nProjectHandle = project.Handle;
            string[] stringArray = path.Split('.');

            // get project objects from path
            Guid[] guids = SharedAPEnvironment.ObjectMgr.GetAllObjects(project.Handle, stringArray);
            if (guids != null && guids.Length > 0)
            {
                // The returned stub is discarded here. Only the following GetObjectToRead
                // determines the result.
                SharedAPEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guids[0]);
                return SharedAPEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guids[0]);
            }

            return null;
        }

        /// <summary>
        /// Given dotted path, this function returns the the project structure node
        /// corresponding to the last element of the path
        /// </summary>
        /// <param name="path"></param>
        /// <returns>IMetaObjectStub or null if object or its metaobject not found</returns>
        internal static IMetaObjectStub GetMetaStubFromPath(string path)
        {
            IProject project = SharedAPEnvironment.Engine.Projects.PrimaryProject;
            int nProjectHandle = project.Handle;
            string[] stringArray = path.Split('.');

            // get project objects from path
            Guid[] guids = SharedAPEnvironment.ObjectMgr.GetAllObjects(project.Handle, stringArray);
            if (guids != null && guids.Length > 0)
            {
                IMetaObjectStub metaObjStub = SharedAPEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guids[0]);
                if (metaObjStub != null)
                {
                    return metaObjStub;
                }
            }

            return null;
        }

        /// <summary>
        /// Determines if the given object is a device. (Connectors are also counted as devices). 
        /// </summary>
        /// <param name="metaObj">object</param>
        /// <returns>true, if object is a device</returns>
        internal static bool IsDeviceObject(IMetaObjectStub metaObj)
        {
            if (typeof(IDeviceObject).IsAssignableFrom(metaObj.ObjectType) ||
                typeof(IExplicitConnector).IsAssignableFrom(metaObj.ObjectType))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Determines if the given object is a device. (Connectors are also counted as devices). 
        /// </summary>
        /// <param name="projectHandle">The object's project's handle</param>
        /// <param name="objGuid">The object's guid</param>
        /// <returns>true, if object is a device</returns>
        internal static bool IsDeviceObject(int projectHandle, Guid objGuid)
        {
            IMetaObjectStub metaObj = SharedAPEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objGuid);
            return IsDeviceObject(metaObj);
        }

        /// <summary>
        /// Retrieves the cursor's pointing device's dotted project path.
        /// </summary>
        /// <returns>device's project path or "" if not found or feature is used without gui</returns>
        internal static string GetCurrentDevicePath()
        {
            return GetCurrentPath(typeof(IDeviceObject));
        }

        /// <summary>
        /// Retrieves the cursor's pointing device or connector's dotted project path.
        /// </summary>
        /// <returns>device/connectors's project path or "" if not found or feature is used without gui</returns>
        internal static string GetCurrentDeviceOrConnectorPath()
        {
            return GetCurrentPath(typeof(IDeviceObject), typeof(IExplicitConnector));
        }

        /// <summary>
        /// Retrieves the cursor's pointed dotted project path based on the given type.
        /// </summary>
        /// <param name="types">The types the selected object must be of.</param>
        /// <returns>object's project path or "" if not found or feature is used without gui</returns>
        internal static string GetCurrentPath(params Type[] types)
        {
            // Returns string.Empty when nothing is selected or the selection is of another type.
            IObject currentDevice = GetSelectedObject(types);
            if (currentDevice != null)
            {
                IProject project = SharedAPEnvironment.Engine.Projects.PrimaryProject;
                return SharedAPEnvironment.ObjectMgr.GetDottedFullName(project.Handle, currentDevice.MetaObject.ObjectGuid);
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the currently selected device.
        /// </summary>
        /// <returns>SelectedDevice</returns>
        internal static IDeviceObject2 GetSelectedDevice()
        {
            return GetSelectedObject(typeof(IDeviceObject2)) as IDeviceObject2;
        }

        /// <summary>
        /// Gets the currently selected device or connector.
        /// </summary>
        /// <returns>SelectedDevice</returns>
        internal static IObject GetSelectedObject(params Type[] types)
        {
            ISVNode[] nodes = GetSelectedNodes();
            // Only the first selected node is considered in a multiple selection.
            if (nodes != null && nodes.Length >= 1)
                return GetSelectedDevice(nodes[0], types);
            else
                return null;
        }

        /// <summary>
        /// Returns the SVNodes that are currently selected.
        /// </summary>
        /// <returns>NodeArray</returns>
        internal static ISVNode[] GetSelectedNodes()
        {
            IProject project = SharedAPEnvironment.Engine.Projects.PrimaryProject;
            if (project != null)
                return project.SelectedSVNodes;
            else
                return null;
        }

        /// <summary>
        /// Returns the device for a selected node.
        /// </summary>
        /// <param name="selectedSVNode">The selectedSVNode.</param>
        /// <returns>device</returns>
        internal static IObject GetSelectedDevice(ISVNode selectedSVNode, params Type[] types)
        {
            return GetDevice(selectedSVNode.ProjectHandle, selectedSVNode.ObjectGuid, types);
        }
        
        internal static IDeviceObject GetDevice(int nProjectHandle, Guid guid)
        {
            return GetDevice(nProjectHandle, guid, typeof(IDeviceObject)) as IDeviceObject;
        }

        /// <summary>
        /// Returns the object if its type is assignable to any of the given types. With an empty
        /// types array, it always returns null.
        /// </summary>
        internal static IObject GetDevice(int projectHandle, Guid guid, params Type[] types)
        {
            IMetaObjectStub metaObjStub = SharedAPEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, guid);
            foreach( Type type in types )
            {
                if( type.IsAssignableFrom(metaObjStub.ObjectType) )
                {
                    IMetaObject mo = SharedAPEnvironment.ObjectMgr.GetObjectToRead(projectHandle, guid);
                    if( null != mo )
                    {
                        return mo.Object;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Creates a T class object from interface ITestDataAccess for use of testmanagerinternals and
        /// initializes it with the given ITestAction.
        /// </summary>
        /// <param name="action">action which contains data in the testeditor</param>
        /// <returns>Data access object.</returns>
        internal static ITestDataAccess CreateDataWrapper(ITestAction action)
        {
            ITestDataAccess dw = SharedAPEnvironment.CreateTestDataAccess();
            dw.TestAction = action;
            return dw;
        }

        /// <summary>
        /// Executes a PLC shell command on the given online device and waits for its result.
        /// </summary>
        /// <param name="stCommand">shell command to execute</param>
        /// <param name="iTimeout">timeout in milliseconds</param>
        /// <param name="onlineDevice">online device to execute the command on</param>
        /// <returns>result of the command</returns>
        /// <exception cref="TestFailedException">Thrown, if the command failed or took longer than the timeout.</exception>
        internal static string ExecutePLCCommand(string stCommand, int iTimeout, IOnlineDevice9 onlineDevice)
        {
            IPLCShellServiceHandler plcShellServiceHandler;
            string stResult = null;
            Exception innerException = null;

            // The dialog's timeout bounds the wait. Whichever happens first, the completion
            // callback or the timer, sets DialogResult and ends ShowDialog.
            using (Form dlg = TestmanagerUtils.CreateWaitDialog(iTimeout))
            {
                plcShellServiceHandler = onlineDevice.CreatePLCShellServiceHandler();
                // The callback may run after the dialog is disposed and the method has returned,
                // if the command finishes late. A late result is then lost.
                plcShellServiceHandler.BeginExecuteShellCommand(delegate(IAsyncResult res)
                {
                    try
                    {
                        stResult = plcShellServiceHandler.EndExecuteShellCommand(res);
                    }
                    catch (Exception e)
                    {
                        innerException = e;
                    }
                    dlg.DialogResult = DialogResult.OK;
                }, plcShellServiceHandler, stCommand);
                dlg.ShowDialog();
            }

            // A null result without an exception is reported as a timeout. This also covers a
            // command that itself returns null.
            if (stResult == null)
            {
                if (innerException != null)
                {
                    throw new TestFailedException(string.Format("Error executing command '{0}': {1}", stCommand, innerException));
                }
                throw new TestFailedException(string.Format("<p>Execution of command <i>{0}</i> took longer than specified timeout({1}ms)!</p>", stCommand, iTimeout));
            }
            return stResult;
        }
    }

    /// <summary>
    /// Set object to modify and write it back with Commit.
    /// </summary>
    /// <typeparam name="T">must be IObject</typeparam>
    internal class Modifyable<T> : IDisposable where T : class, IObject
    {
        private IMetaObject _mo;
        /// <summary>
        /// Disabled (private) constructor
        /// </summary>
        private Modifyable()
        {
        }

        internal Modifyable(IMetaObject mo)
        {
            _mo = mo;
            if (_mo != null)
            {
                // Modify creates a new copy that does not effect the current project
                _mo = SharedAPEnvironment.ObjectMgr.GetObjectToModify(mo);
            }
        }

        internal T Object
        {
            // Returns null if the wrapped object is not a T, and throws if the wrapper was created
            // with a null meta object.
            get { return _mo.Object as T; }
        }

        internal void Commit()
        {
            if (_mo != null && _mo.IsToModify)
            {
                SharedAPEnvironment.ObjectMgr.SetObject(_mo, true);
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            if (_mo != null && _mo.IsToModify)
            {
                SharedAPEnvironment.ObjectMgr.SetObject(_mo, false);
            }
        }

        #endregion
    }
}
