/*
 * Implements the host's IDeviceScanner: it decides whether a project node can be scanned, runs the
 * host's device scan form without user interaction through reflection, and compares scan results
 * with the configured project tree. TryGetOnlnieDevice walks up from a selected node to the
 * nearest scan-enabled ancestor and records an index path on a stack. It then scans that ancestor
 * with ScanDevices and follows the path down through SubDevices. ScanDevices sets _rootGuid before
 * building the form, because factory selection passes that GUID to the factories.
 * CompareWithProjectTree fills _comparison, and the two update helpers read it afterwards, so they
 * are only valid after Compare has run.
 */
using PelreLin.DeviceScanExtension;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Common;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Comparisons;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.DeviceBuilder;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceScan;
using PELTELOR.ElreVia.Utilities;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch
{
    /// <summary>
    /// The MEF export makes the composition container offer this class wherever an IDeviceScanner
    /// is imported.
    /// </summary>
    [Export(typeof(IDeviceScanner))]
    public class DeviceScannerEx : IDeviceScanner
    {
        /// <summary>
        /// This is evaluated on every access, so it always follows the current project instead of a
        /// handle captured at construction.
        /// </summary>
        private int ProjectHandle => APEnvironment.PSHelper.GetCurrentProjectHandle();
        /// <summary>
        /// The factories are created once per instance at field initialization. The enablement
        /// checks, the module type lookup and factory selection all share them.
        /// </summary>
        private readonly IEnumerable<IDeviceScannerFactory> _factories = APEnvironment.CreateDeviceScannerFactories();
        /// <summary>
        /// ScanDevices writes this before creating the form, and TryGetDeviceScannerFactory passes
        /// it to GetInstance on version 3 and 4 factories.
        /// </summary>
        private Guid _rootGuid = Guid.Empty;
        /// <summary>
        /// This stays null until CompareWithProjectTree runs. The update helpers dereference it
        /// without checking.
        /// </summary>
        private ComparisonHelper _comparison;

        #region interface methods
        /// <summary>
        /// This is true only with an open primary project, a readable object that is not excluded
        /// from build, and an object that is either an explicit connector or an IDeviceObject2
        /// whose driver, connectors or factories support scanning.
        /// </summary>
        public bool IsScanEnabled(int projectHandle, Guid objectGuid)
        {
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
                return false;

            // The stub is used only for its ObjectType, which decides between the connector path
            // and the device path.
            IMetaObjectStub objSub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
            IMetaObject objectToRead = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objectGuid);
            if (objectToRead == null)
                return false;

            if (APEnvironment.ObjectHelper.IsExcludedFromBuild(objectToRead))
                return false;

            // Explicit connectors are tested first, so an object implementing both interfaces
            // takes the connector path.
            if (typeof(IExplicitConnector).IsAssignableFrom(objSub.ObjectType))
            {
                return IsExplicitConnectorScanEnabled(objectToRead);
            }

            return typeof(IDeviceObject2).IsAssignableFrom(objSub.ObjectType) && IsDeviceObjectScanEnabled(objectToRead);
        }

        /// <summary>
        /// The selected node is never scanned itself. The scan runs on its nearest scan-enabled
        /// ancestor, and the result is located inside that scan by the index stack. On a false
        /// return, onlineDevice stays null.
        /// </summary>
        public bool TryGetOnlnieDevice(ISVNode svNode, out object onlineDevice)
        {
            onlineDevice = null;

            if (!TryGetNodeToScan(svNode, out var parentSVNode, out var nodeIndexes))
                return false;

            // Passing false means the ECAT diagnosis flag stays cleared for this scan.
            var scannedDevices = ScanDevices(parentSVNode, false);
            onlineDevice = FindScannedDevice(scannedDevices, nodeIndexes);

            return onlineDevice != null;
        }

        public IList<IScannedDevice> ScanDevices(ISVNode svNodeToScan, bool isECATDiagnosis)
        {
            List<IScannedDevice> results = new List<IScannedDevice>();

            if (svNodeToScan == null)
                return results;

            IMetaObjectStub metaObjectStub = svNodeToScan.GetMetaObjectStub();

            Guid rootGuid = svNodeToScan.ObjectGuid;
            GetRequiredParameters(ProjectHandle, rootGuid, metaObjectStub, out IDeviceObject deviceObject, out IExplicitConnector explicitConnector, out int moduleType);

            // Only a resolved device object leads to a scan. Unreadable objects and types that are
            // neither connector nor device return the empty list.
            if (deviceObject != null)
            {
                // This has to be set before CreateDeviceScanForm, because factory instances are
                // created with it.
                _rootGuid = svNodeToScan.ObjectGuid;

                Form deviceScanForm = null;
                try
                {
                    // The finally block resets this flag whatever the outcome, including early
                    // returns and exceptions.
                    Utilities.IsExecuteScanByECATDiagnosis = isECATDiagnosis;
                    deviceScanForm = CreateDeviceScanForm(deviceObject, explicitConnector, moduleType);
                    if (deviceScanForm == null)
                        return results;

                    // The reflected call's result is cast to DialogResult. Any value other than OK
                    // falls through to the empty list.
                    object dr = Reflection.InvokeMethod(deviceScanForm, "ExecuteScanNonInteractive");
                    if ((DialogResult)dr == DialogResult.OK)
                    {
                        // The scan control processes its actual configuration and the
                        // multiple-device check before its Devices list is read.
                        GetActualDeviceConfig(deviceScanForm);
                        var devices = GetOnlineDevices(deviceScanForm);
                        // The non-interactive flag is cleared only on the OK path. The
                        // ExecuteBatch postfix clears it as well.
                        Utilities.IsExecuteScanNonInteractive = false;
                        return devices;
                    }
                }
                finally
                {
                    // The form is closed and disposed even when the dialog result isn't OK or a
                    // reflected call throws.
                    Utilities.IsExecuteScanByECATDiagnosis = false;
                    if (deviceScanForm != null)
                    {
                        deviceScanForm.Close();
                        deviceScanForm.Dispose();
                    }
                }
            }

            return results;
        }
        #endregion

        #region protected methods
        /// <summary>
        /// The search starts at the selected node's parent. A device ancestor pushes a new level,
        /// and a non-device ancestor only shifts the top index. Example: a node at index 2 under
        /// non-enabled device D (index 1 under enabled root R) gives D the value from
        /// CalculateJunctionIndex4CurrentLevel, say 1. The result is stack [1, 2] and svNode = R.
        /// If no ancestor is enabled, the method returns false with svNode at the root.
        /// </summary>
        private bool TryGetNodeToScan(ISVNode selectedSVNode, out ISVNode svNode, out Stack<int> nodeIndexes)
        {
            nodeIndexes = new Stack<int>();
            svNode = selectedSVNode;
            nodeIndexes.Push(selectedSVNode.Index);

            while(svNode.Parent != null)
            {
                svNode = svNode.Parent;
                if (IsScanEnabled(svNode.ProjectHandle, svNode.ObjectGuid))
                {
                    return true;
                }

                // Non-device ancestors, such as connectors, don't form their own level in the scan
                // result, so their children are folded into the current index.
                if(APEnvironment.ObjectMgr.GetObjectToRead(svNode.ProjectHandle, svNode.ObjectGuid).Object is IDeviceObject)
                {
                    var index = CalculateJunctionIndex4CurrentLevel(svNode);
                    nodeIndexes.Push(index);
                }
                else
                {
                    CalculateJunctionIndex4Child(svNode, ref nodeIndexes);
                }
            }

            return false;
        }

        /// <summary>
        /// The top index is replaced by itself plus the child counts of every sibling before
        /// svNode. Example: top 1, svNode.Index 2, earlier siblings with 3 and 0 children gives 1 +
        /// 3 = 4. The ref is not needed for this, because Stack is a reference type.
        /// </summary>
        private void CalculateJunctionIndex4Child(ISVNode svNode, ref Stack<int> nodeIndexes)
        {
            var children = svNode.Parent.Children;
            int rootIndex = nodeIndexes.Pop();
            for(int i = 0; i < svNode.Index; i ++)
            {
                // A device should display in the root node and it's device count equals the children count.
                // A Explicit device display in the root node only, so it's children count equal 0.
                if (children[i].Children.Length != 0)
                    rootIndex += children[i].Children.Length;
            }

            nodeIndexes.Push(rootIndex);
        }

        /// <summary>
        /// Each earlier sibling that is not a device adds its child count minus one, because its
        /// children appear at this level in its place. Example: index 3 with sibling 1 a connector
        /// of 4 children gives 3 + 3 = 6. A childless non-device sibling subtracts one.
        /// </summary>
        private int CalculateJunctionIndex4CurrentLevel(ISVNode svNode)
        {
            var children = svNode.Parent.Children;
            int index = svNode.Index;
            for (int i = 0; i < svNode.Index; i++)
            {
                var metaObj = APEnvironment.ObjectMgr.GetObjectToRead(children[i].ProjectHandle, children[i].ObjectGuid);
                if (!(metaObj.Object is IDeviceObject))
                {
                    index += children[i].Children.Length - 1; // There is a explicit device displayed in the root node
                }
            }

            return index;
        }

        /// <summary>
        /// One index is popped per level. An index at or beyond the list count yields null. An
        /// empty stack returns the current device, and otherwise the search continues in that
        /// device's SubDevices.
        /// </summary>
        private IScannedDevice FindScannedDevice(IList<IScannedDevice> scannedDevices, Stack<int> nodeIndexes)
        {
            var index = nodeIndexes.Pop();
            if (scannedDevices.Count <= index)
            {
                return null;
            }

            var scannedDevice = scannedDevices[index];
            if (!nodeIndexes.Any())
            {
                return scannedDevice;
            }

            return FindScannedDevice((scannedDevice as IScannedDevice2).SubDevices, nodeIndexes);
        }

        /// <summary>
        /// Checks run in order: the device's own driver, then any non-explicit connector with scan
        /// support, then factories. The first factory reporting a match decides, even with false.
        /// Exceptions from a factory are swallowed and the next one is tried. A driver info that
        /// isn't IDriverInfo3 goes straight to the factories.
        /// </summary>
        private bool IsDeviceObjectScanEnabled(IMetaObject objectToRead)
        {
            var deviceObject = (IDeviceObject2)objectToRead.Object;
            if (deviceObject.DriverInfo is IDriverInfo3 iDriverInfo3)
            {
                if (iDriverInfo3.DeviceScanSupported)
                    return true;

                foreach (IConnector2 connector in deviceObject.Connectors)
                {
                    if (((IDriverInfo3)connector.DriverInfo).DeviceScanSupported && !connector.IsExplicit)
                    {
                        return true;
                    }
                }
            }

            foreach (var factory in _factories)
            {
                try
                {
                    bool enabled = factory.Enabled(deviceObject.DeviceIdentification.Type, out bool match);
                    if (match)
                        return enabled;
                }
                catch
                {
                }
            }

            return false;
        }

        /// <summary>
        /// This is the same rule as for devices, with the connector's own driver info and the
        /// factories keyed by its ModuleType.
        /// </summary>
        private bool IsExplicitConnectorScanEnabled(IMetaObject objectToRead)
        {
            var connector = (IExplicitConnector)objectToRead.Object;
            var driverInfo = (IDriverInfo3)((IConnector2)connector).DriverInfo;
            if (driverInfo.DeviceScanSupported)
            {
                return true;
            }

            foreach (var factory in _factories)
            {
                try
                {
                    bool enabled = factory.Enabled(((IConnector)connector).ModuleType, out bool match);
                    if (match)
                        return enabled;
                }
                catch
                {
                }
            }

            return false;
        }

        /// <summary>
        /// For an unreadable object the outputs default to null, null and 0. For an explicit
        /// connector, the device is its owning device and the module type is the connector's. For a
        /// device, the module type comes from GetModuleType, with any connector module type as the
        /// fallback.
        /// </summary>
        private void GetRequiredParameters(int projectHandle, Guid objectGuid, IMetaObjectStub metaObjectStub, out IDeviceObject deviceObject, out IExplicitConnector explicitConnector, out int moduleType)
        {
            deviceObject = null;
            explicitConnector = null;
            moduleType = 0;
            IMetaObject objectToRead = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objectGuid);
            if (objectToRead != null)
            {
                if (typeof(IExplicitConnector).IsAssignableFrom(metaObjectStub.ObjectType))
                {
                    explicitConnector = (IExplicitConnector)objectToRead.Object;
                    deviceObject = ((IConnector)explicitConnector).GetDeviceObject();
                    moduleType = ((IConnector)explicitConnector).ModuleType;
                }

                if (typeof(IDeviceObject).IsAssignableFrom(metaObjectStub.ObjectType))
                {
                    deviceObject = (IDeviceObject)objectToRead.Object;
                    moduleType = GetModuleType(deviceObject, moduleType);
                }
            }
        }

        /// <summary>
        /// This returns the ModuleType of the first connector whose driver supports scanning or
        /// that a factory matches. Otherwise it returns the passed moduleType. When that argument
        /// is nonzero, it is returned as soon as the first factory fails to match the first
        /// connector.
        /// </summary>
        private int GetModuleType(IDeviceObject deviceObject, int moduleType)
        {
            foreach (IConnector2 connector in deviceObject.Connectors)
            {
                if (connector.DriverInfo is IDriverInfo3 iDriverInfo3 && iDriverInfo3.DeviceScanSupported)
                {
                    return ((IConnector)connector).ModuleType;
                }

                foreach (var factory in _factories)
                {
                    try
                    {
                        factory.Enabled(((IConnector)connector).ModuleType, out bool match);
                        if (match)
                            return ((IConnector)connector).ModuleType;
                    }
                    catch
                    {
                    }

                    if (moduleType != 0)
                        return moduleType;
                }
            }

            return moduleType;
        }

        /// <summary>
        /// RootDevice, ExplicitCon and Type are set before factory selection. The method returns
        /// null if the form can't be created or no factory is chosen.
        /// </summary>
        private Form CreateDeviceScanForm(IDeviceObject deviceObject, IExplicitConnector explicitConnector, int moduleType)
        {
            var deviceScanForm = CreateDeviceScanForm();

            if (deviceScanForm == null)
                return null;

            Reflection.SetProperty(deviceScanForm, "RootDevice", deviceObject);
            Reflection.SetProperty(deviceScanForm, "ExplicitCon", explicitConnector);
            Reflection.SetProperty(deviceScanForm, "Type", moduleType);

            if (!TryGetDeviceScannerFactory(deviceScanForm, moduleType, out var deviceScannerFactory))
            {
                return null;
            }

            Reflection.SetProperty(deviceScanForm, "ScanFactory", deviceScannerFactory);

            return deviceScanForm;
        }

        /// <summary>
        /// Only factories whose GetMatch accepts the module type are tried, and the first one
        /// decides. Version 4 and 3 factories produce an instance for the current project and
        /// _rootGuid, and version 4 also receives the form as IScanDialogService, which is null if
        /// the form doesn't implement it. An exception ends the search with false.
        /// </summary>
        private bool TryGetDeviceScannerFactory(Form deviceScanForm, int moduleType, out IDeviceScannerFactory deviceScannerFactory)
        {
            deviceScannerFactory = null;
            foreach (var factory in _factories.Where(f => f.GetMatch(moduleType)))
            {
                try
                {
                    if (factory is IDeviceScannerFactory4 factory4)
                    {
                        deviceScannerFactory = factory4.GetInstance(ProjectHandle, _rootGuid, deviceScanForm as IScanDialogService);
                    }
                    else if (factory is IDeviceScannerFactory3 factory3)
                    {
                        deviceScannerFactory = factory3.GetInstance(ProjectHandle, _rootGuid);
                    }
                    else
                    {
                        deviceScannerFactory = factory;
                    }

                    return true;
                }
                catch
                {
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// The property is read as a non-generic IList and only IScannedDevice2 items are kept. A
        /// null property, or an exception at any point, returns whatever was collected so far.
        /// </summary>
        private IList<IScannedDevice> GetDevices(object scanControl, string propertyName)
        {
            var devices = new LList<IScannedDevice>();

            try
            {
                var deviceObject = Reflection.GetProperty(scanControl, propertyName);
                if (deviceObject == null)
                {
                    return devices;
                }

                foreach (object o in (IList)deviceObject)
                {
                    if (o is IScannedDevice2 device2)
                    {
                        devices.Add(device2);
                    }
                }

                return devices;
            }
            catch
            {
                return devices;
            }
        }

        /// <summary>
        /// The form type is looked up in the assembly that implements the scan command and
        /// instantiated with a public parameterless constructor. Each failed step returns null.
        /// </summary>
        private Form CreateDeviceScanForm()
        {
            IStandardCommand iStandardCommand = ComponentManager.Singleton.CreateInstance<IStandardCommand>(TypeGuidConstants.GUID_CMD_SCAN_FOR_DEVICE_GUID);
            if (iStandardCommand == null)
                return null;

            var deviceScanFormType = iStandardCommand.GetType().Assembly.GetType("PELTELOR.ElreVia.DeviceScan.DeviceScanForm");
            if (deviceScanFormType == null)
                return null;

            var form = Reflection.CreateInstance(deviceScanFormType, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance, new object[0]);
            if (form != null)
                return form as Form;

            return null;
        }

        /// <summary>
        /// The control's GetActualDeviceConfig runs, then CheckForMultipleDevices. The
        /// CheckNotInProject property is then read from a fresh field lookup and ticked only if it
        /// is a CheckBox.
        /// </summary>
        private void GetActualDeviceConfig(Form deviceScanForm)
        {
            var scanControl = Reflection.GetPrivateFieldValue(deviceScanForm, "scanControl1");
            
            if(scanControl == null)
                return;

            Reflection.InvokeMethod(scanControl, "GetActualDeviceConfig");
            Reflection.InvokeMethod(scanControl, "CheckForMultipleDevices");
            if (Reflection.GetPrivateProperty(Reflection.GetPrivateFieldValue(deviceScanForm, "scanControl1"), "CheckNotInProject") is CheckBox checkBox)
            {
                checkBox.Checked = true;
            }
        }

        /// <summary>
        /// If scanControl1 holds no value, the result is an empty list rather than null.
        /// </summary>
        private IList<IScannedDevice> GetOnlineDevices(Form deviceScanForm)
        {
            var scanControl = Reflection.GetPrivateFieldValue(deviceScanForm, "scanControl1");
            if(scanControl == null)
            {
                return new List<IScannedDevice>();
            }

            return GetDevices(scanControl, "Devices");
        }
        #endregion

        #region common methods

        /// <summary>
        /// This reads the configured devices under masterGuid in the primary project, rebuilds the
        /// scanned devices, runs the comparison, and then fills both dictionaries in place. Every
        /// scanned device must be a ScannedDevice, or Cast throws InvalidCastException.
        /// </summary>
        public void CompareWithProjectTree(IList<IScannedDevice> scannedDevices, Guid masterGuid, IDictionary<string, string> deviceStateDic, IDictionary<string, IList<int>> deviceDisconnectPortStateDic)
        {
            var projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            IMetaObject masterMetaObj = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, masterGuid);
            var configDevices = new List<ScannedDevice>();
            GetSubObjectsPatch.GetSubObjects(null, masterMetaObj, configDevices, true, -1, 0, null);

            var builder = new ScannedDeviceBuilder(null);
            var sourceDevices = builder.Rebuild(scannedDevices.Cast<ScannedDevice>().ToList(), new LList<string>(), null);

            _comparison = new ComparisonHelper(sourceDevices, configDevices);
            _comparison.Compare();

            UpdateDevicecompareResult(deviceStateDic);
            UpdateDeviceDisconnectPortsState(deviceDisconnectPortStateDic);
        }

        /// <summary>
        /// Only names not yet present are added. Removed devices get the resource text and all
        /// others get "None". Existing entries keep their values.
        /// </summary>
        private void UpdateDevicecompareResult(IDictionary<string, string> deviceStateDic)
        {
            foreach (var item in _comparison.ConfiguredDeviceList)
            {
                if (!deviceStateDic.ContainsKey(item.DeviceName))
                {
                    if(item.ComparisonResult.HasFlag(Result.Removed))
                    {
                        deviceStateDic.Add(item.DeviceName, Resource.COMPARE_RESULT_REMOVED);
                    }
                    else
                    {
                        deviceStateDic.Add(item.DeviceName, "None");
                    }
                }
            }
        }

        /// <summary>
        /// This handles every source ScannedDeviceEx marked Added and without an enabled alias. If
        /// it is not first among the siblings sharing its ParentScannedDevice, the previous sibling
        /// is reported with flag 0. If it is first, its parent root device is reported with the
        /// device's ExplicitConnectorID as the flag.
        /// </summary>
        private void UpdateDeviceDisconnectPortsState(IDictionary<string, IList<int>> deviceDisconnectPortStateDic)
        {
            foreach (var item in _comparison.SourceDeviceList)
            {
                if (item is ScannedDeviceEx addedDevcieEx
                    && addedDevcieEx.ComparisonResult.HasFlag(Result.Added) && !addedDevcieEx.IsEnableAlias())
                {
                    var addedDevcieExList = _comparison.SourceDeviceList.Where(s => s.ParentScannedDevice == addedDevcieEx.ParentScannedDevice).ToList();
                    var deviceIndex = addedDevcieExList.IndexOf(item);
                    if (deviceIndex > 0)
                    {
                        AddDeviceDisconnectPortsState(addedDevcieEx, addedDevcieExList[deviceIndex - 1], 0, deviceDisconnectPortStateDic);
                    }
                    else if (deviceIndex == 0)
                    {
                        AddDeviceDisconnectPortsState(addedDevcieEx, addedDevcieEx.GetParentRootDevice(),
                            addedDevcieEx.ExplicitConnectorID, deviceDisconnectPortStateDic);
                    }
                }
            }
        }

        /// <summary>
        /// For each configured device whose non-empty MatchedGuid equals the reference device's,
        /// and which is not connected on that port, the flag is recorded under its name. Creating a
        /// new entry stops the loop, while appending to an existing list continues it, so one flag
        /// can be stored more than once.
        /// </summary>
        private void AddDeviceDisconnectPortsState(IScannedDevice addedDevcieEx, ScannedDeviceEx sourceDisconnectDeviveEx, int disconnectPortFlag,
            IDictionary<string, IList<int>> deviceDisconnectPortsState)
        {
            foreach (var item in _comparison.ConfiguredDeviceList)
            {
                if (!item.DeviceInfo.MatchedGuid.Equals(Guid.Empty) && item.DeviceInfo.MatchedGuid == sourceDisconnectDeviveEx.DeviceInfo.MatchedGuid &&
                    !IsConnectWithConfigDevice(addedDevcieEx, item, disconnectPortFlag))
                {
                    if (!deviceDisconnectPortsState.ContainsKey(item.DeviceName))
                    {
                        var newList = new List<int>() { disconnectPortFlag };
                        deviceDisconnectPortsState.Add(item.DeviceName, newList);
                        break;
                    }

                    deviceDisconnectPortsState.TryGetValue(item.DeviceName, out var list);
                    list?.Add(disconnectPortFlag);
                }
            }
        }

        /// <summary>
        /// Flag 0 means the following-sibling port: the method is true when a configured sibling
        /// after this device, under the same parent, isn't exactly Disabled. Any other flag checks
        /// for a configured device under this root on the same explicit connector ID that isn't
        /// exactly Disabled.
        /// </summary>
        private bool IsConnectWithConfigDevice(IScannedDevice addedDevcieEx, ScannedDeviceEx configDisconnectDeviveEx, int connectPortFlag)
        {
            if (connectPortFlag == 0)
            {
                var configAddedDevcieExList = _comparison.ConfiguredDeviceList.Where(s => s.ParentScannedDevice == configDisconnectDeviveEx.ParentScannedDevice).ToList();
                var deviceIndex = configAddedDevcieExList.IndexOf(configDisconnectDeviveEx);
                return (configAddedDevcieExList.Count > deviceIndex + 1) && (configAddedDevcieExList[deviceIndex + 1].ComparisonResult != Result.Disabled);
            }

            var sourceDisconnectDevcieEx = _comparison.ConfiguredDeviceList.FirstOrDefault(s => s.GetParentRootDevice() == configDisconnectDeviveEx && s.ExplicitConnectorID == addedDevcieEx.ExplicitConnectorID);
            return sourceDisconnectDevcieEx != null && sourceDisconnectDevcieEx.ComparisonResult != Result.Disabled;
        }
        #endregion
    }
}
