/*
 * Merges a tree of scanned devices into a project's device tree. MergeDevices visits each scanned
 * device flagged for insertion and resolves the object to work under: a matching explicit
 * connector, the parent scanned device's configured object, or the given parent. It then reads the
 * parent's insertable interfaces, applies move, disable/enable, add or remove actions from the
 * device's comparison result, writes any additional parameters, and recurses into sub-devices
 * under the Guid it resolved. Scanned devices are changed in place along the way: iIndex may be
 * raised, guidConfig set to an adopted or newly created object, and GuidDevice recorded for the
 * recursion. All calls share the project handle, object factory, callback and the two flags given
 * to the constructor.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceScan;
using PELTELOR.ElreVia.Utilities;
using PelreLin.FenlaRex.Core.Interface.Constants;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Common;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch
{
    /// <summary>
    /// Is responsible for the calculated merge Ignored or changed devices are removed or inserted.
    /// </summary>
    internal class DeviceMerger
    {
        /// <summary>
        /// Project handle passed to every object manager call and into every command parameter list
        /// built here.
        /// </summary>
        private readonly int _projectHandle;
        /// <summary>
        /// Created once per merger; MergeDevices refuses to run when it is null, and AddDevice uses
        /// it to build new device objects.
        /// </summary>
        private readonly IObjectFactory _objectFactory;
        /// <summary>
        /// Optional; when null, no progress is reported.
        /// </summary>
        private readonly IProgressCallback _callback;
        /// <summary>
        /// When false, devices whose status is exactly Removed are left in the project.
        /// </summary>
        private readonly bool _bWithErase;
        /// <summary>
        /// Command type Guid that DisableDevice runs through ICommandManager2 with a string
        /// parameter list.
        /// </summary>
        private readonly Guid DisableCmdGuid = new Guid("{53bb412d-8007-4439-9af9-5708da68aa48}");
        /// <summary>
        /// When true, FindDeviceGuid skips explicit connector children and adds one to its index
        /// offset for each of them.
        /// </summary>
        private readonly bool _bIndexReCalculated;


        /// <summary>
        /// Gets an instance of a object factory.
        /// </summary>
        /// <param name="projectHandle">proejct handle</param>
        /// <param name="callback">call back information</param>
        /// <param name="bWithErase">bool to erase device or not</param>
        /// <param name="bIndexReCalculated">index re calcultaed or not</param>
        public DeviceMerger(int projectHandle, IProgressCallback callback, bool bWithErase, bool bIndexReCalculated)
        {
            _projectHandle = projectHandle;
            // One factory serves every AddDevice call made by this instance.
            _objectFactory = (IObjectFactory)APEnvironment.CreateDeviceObjectFactory();
            _callback = callback;
            _bWithErase = bWithErase;
            _bIndexReCalculated = bIndexReCalculated;
        }

        #region Public methods

        /// <summary>
        /// Merge the Devices to the application
        /// </summary>
        /// <param name="parentGuid">parent guid</param>
        /// <param name="devices">devices descriptions</param>
        /// <returns>true on success</returns>
        public bool MergeDevices(Guid parentGuid, LList<ScannedDevice> devices)
        {
            // Later actions are joined with &&, so once this turns false the remaining move,
            // disable, add and remove calls are no longer executed, while the loop still visits
            // every device.
            bool bSuccess = true;
            //Get the target node to merge to and meta object to read            
            IMetaObject parentMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(_projectHandle, parentGuid);
            // A missing parent object or factory stops the merge before anything in the project is
            // changed.
            if (parentMetaObject == null || _objectFactory == null)
            {
                return false;
            }

            // Cast is lazy, so an element that is not a ScannedDeviceEx throws
            // InvalidCastException only when the loop reaches it.
            IEnumerable<ScannedDeviceEx> insertableDevices = devices.Cast<ScannedDeviceEx>();

            foreach (ScannedDeviceEx scannedDevice in insertableDevices)
            {
                // An unflagged device is skipped completely, including its sub-devices, because
                // the recursion below is part of the same loop body.
                if (scannedDevice.bShouldInserted == false)
                    continue;

                // A zero comparison result means no action for the device itself, but its
                // sub-devices are still merged below.
                Result nStatus = scannedDevice.ComparisonResult;
                if (nStatus != 0)
                {
                    if (_callback != null)
                    {
                        // Reports one progress message for each device that has an action.
                        _callback.TaskProgress(string.Format(Resource.MERGE, scannedDevice.DeviceName, CultureInfo.CurrentCulture));
                    }

                    //get node stub node stub to start paste or insert
                    IMetaObject newMetaObj = GetParentMetaObject(scannedDevice, parentMetaObject);

                    // Besides filling the outputs, this may raise scannedDevice.iIndex until the
                    // parent offers insertable interfaces; the raised index is what MoveNode and
                    // AddDevice use afterwards.
                    GetParentInfo(scannedDevice, newMetaObj, out string[] parentInterfaces, out IDeviceIdentification contextDeviceId);

                    // First move, then diable/enabele
                    if (scannedDevice.ResultAction.HasFlag(Result.Moved))
                    {
                        // ResultAction is a flag set, so a single device can be moved and also
                        // disabled or enabled in the same pass.
                        bSuccess = bSuccess && MoveNode(scannedDevice, newMetaObj, scannedDevice.iIndex, parentInterfaces);
                    }
                    if (scannedDevice.ResultAction.HasFlag(Result.Disabled))
                    {
                        bSuccess = bSuccess && DisableDevice(scannedDevice, newMetaObj, true);
                    }
                    if (scannedDevice.ResultAction.HasFlag(Result.Enabled))
                    {
                        bSuccess = bSuccess && DisableDevice(scannedDevice, newMetaObj, false);
                    }
                    // The switch compares the whole ComparisonResult value, so a combination other
                    // than the listed ones, such as Moved with Disabled, goes to the default
                    // branch.
                    switch (nStatus)
                    {
                        case (Result.Added):
                        case (Result.Added | Result.Disabled):
                            // When no identification can be resolved, continue also skips
                            // additional parameters and sub-device recursion for this device.
                            if (TryGetScannedDeviceId(scannedDevice, contextDeviceId, out var scannedDeviceId))
                            {
                                // TryAddDevice sets guidConfig to an existing matching device, to
                                // a plugged slot, or to a newly added object, and that Guid is
                                // then copied to GuidDevice.
                                bSuccess = bSuccess && TryAddDevice(scannedDevice, devices, scannedDeviceId, newMetaObj, parentInterfaces);
                                if (bSuccess)
                                {
                                    // Save new Guid
                                    scannedDevice.GuidDevice = scannedDevice.guidConfig;

                                    // If Added device is marked disabled
                                    if (scannedDevice.ResultAction.HasFlag(Result.Disabled))
                                    {
                                        // The disable near the top ran before the added device had
                                        // its final guidConfig; this call disables the device that
                                        // was just added or adopted.
                                        bSuccess = bSuccess && DisableDevice(scannedDevice, newMetaObj, true);
                                    }
                                }
                            }
                            else
                            {
                                continue;
                            }
                            
                            break;

                        case (Result.Removed):
                            {
                                // Without erase, the device stays and the code falls through to
                                // parameters and sub-devices.
                                if (_bWithErase == false)
                                    break;
                                bool isSlot = IsSlotDevice(scannedDevice);
                                // Slot status is read from the existing configured object before
                                // it is removed.
                                bSuccess = bSuccess && RemoveDevice(scannedDevice, newMetaObj, parentInterfaces, isSlot);

                                // continue skips parameter writing and sub-device recursion, since
                                // the configured device has just been removed.
                                continue;
                            }
                        case (Result.Matched):
                        case (Result.Moved):
                            // For an exact Matched or Moved status, the configured Guid becomes
                            // the result, which replaces any Guid MoveNode's paste handler stored.
                            scannedDevice.GuidDevice = scannedDevice.guidConfig;
                            break;
                        default:
                            // FixedDevice case found.
                            if (scannedDevice.FixedDevice)
                            {
                                // Other statuses record a Guid only for fixed devices, so
                                // GuidDevice stays unchanged for the rest.
                                scannedDevice.GuidDevice = scannedDevice.guidConfig;
                            }                            
                            break;
                    }// End for switch statement

                    // Additional Parameters are configured
                    if (scannedDevice.AdditionalParams != null && scannedDevice.AdditionalParams.Count > 0 && scannedDevice.GuidDevice != Guid.Empty)
                    {
                        // The object is opened for modification only if it exists; the finally
                        // block hands it back through SetObject, even when writing a parameter
                        // throws.
                        IMetaObject device = null;
                        try
                        {
                            // To editable
                            if (APEnvironment.ObjectMgr.ExistsObject(_projectHandle, scannedDevice.GuidDevice))
                            {
                                device = APEnvironment.ObjectMgr.GetObjectToModify(_projectHandle, scannedDevice.GuidDevice);
                            }
                            if (device != null)
                            {
                                // parentGuid is passed as the root used to find the master device
                                // for factory-based parameters.
                                SaveAdditionalDeviceParameters(device, scannedDevice, parentGuid);
                            }
                        }
                        catch { } //Do nothing
                        finally
                        {
                            // To non editable
                            if (device != null && device.IsToModify)
                                APEnvironment.ObjectMgr.SetObject(device, true, null);
                        }
                    }
                }

                // Sub-devices go under the device's own Guid, or under the parent scanned device's
                // Guid when this device has none, as happens for a removal that was not erased.
                Guid guidOfDevice = scannedDevice.GuidDevice;
                if (guidOfDevice == Guid.Empty && scannedDevice.ParentScannedDevice != null)
                    guidOfDevice = scannedDevice.ParentScannedDevice.GuidDevice;
                // With neither Guid known, the sub-devices are not merged at all.
                if (scannedDevice.subDevices != null && scannedDevice.subDevices.Count > 0 && guidOfDevice != Guid.Empty)
                {
                    // Recursive call; the nested result joins this one, and it is not made once
                    // bSuccess is already false.
                    bSuccess = bSuccess && MergeDevices(guidOfDevice, scannedDevice.subDevices);
                }
            }// End foreach scanneddevice scannedevices to merge in Applications
            // True only if every action that ran reported success.
            return bSuccess;
        }

        /// <summary>
        /// Save AdditionalDeviceParameters
        /// </summary>
        /// <param name="metaObject">metaObject</param>
        /// <param name="scannedDevice">scanned device</param>
        /// <param name="rootGuid">rootGuid</param>
        private void SaveAdditionalDeviceParameters(IMetaObject metaObject, ScannedDevice scannedDevice, Guid rootGuid)
        {
            // Only device objects take parameters; connectors and other objects are left
            // unchanged.
            if (typeof(IDeviceObject).IsAssignableFrom(metaObject.Object.GetType()) == false)
                return;
            IDeviceObject deviceObject = (IDeviceObject)metaObject.Object;
            // Factory Found -> so call it to set factory data. The factory has to care for the registered parameters.
            if (scannedDevice.AdditionalParams.Count > 0 && scannedDevice.AdditionalParams[0].factory != null)
            {
                IDeviceObject masterDeviceObject = null;
                // rootGuid is the parent of the current merge level, so the master may be a device
                // or an explicit connector.
                IMetaObject masterObj = APEnvironment.ObjectMgr.GetObjectToRead(_projectHandle, rootGuid);
                if (masterObj != null)
                {
                    if (masterObj.Object is IDeviceObject)
                        masterDeviceObject = (IDeviceObject)masterObj.Object;
                    // For an explicit connector, the owning device object is used as master,
                    // overriding the earlier assignment if the object matches both types.
                    if (masterObj.Object is IExplicitConnector)
                        masterDeviceObject = ((IExplicitConnector)masterObj.Object).GetDeviceObject();
                }

                scannedDevice.AdditionalParams[0].factory.SaveData(scannedDevice.AdditionalParams, deviceObject, masterDeviceObject);
            }

            // Parameters without a factory: assume scalar value set from file/s scanner.
            foreach (DeviceScanAdditionalParameters parameter in scannedDevice.AdditionalParams)
            {
                // We have no factory
                if (parameter.factory == null)
                {
                    // Entries without a factory and without a value are skipped.
                    if (parameter.stValue != null)
                    {
                        // Every connector is checked, so one parameter ID can be written on
                        // several connectors.
                        foreach (IConnector con in deviceObject.Connectors)
                        {
                            // connector is EtherCat but not explicit
                            if (con.ModuleType == DeviceTypeConstants.ETHERCAT_SLAVE_DEVICE_TYPE)
                            {

                                // we have an ethercat connector

                                // connector is the SlaveConnector
                                if (con.ConnectorRole.Equals(ConnectorRole.SlaveConnector))
                                {

                                    // connector is a slave connector we try to add AliasId from scannedDevice to connector.AutoGenParameters
                                    ECATParameterHelper.SaveAliasInformation(con, parameter);                                 
                                }
                            }

                            // The value is written only where the connector's host parameter set
                            // already contains the ID; nothing is created.
                            if (con.HostParameterSet.Contains(parameter.lParameterID))
                            {
                                IParameter para = con.HostParameterSet.GetParameter(parameter.lParameterID);
                                // Only data elements with a base type are written, because that
                                // base type picks the quoting below.
                                if (typeof(IDataElement2).IsAssignableFrom(para.GetType())
                                    && ((IDataElement2)para).HasBaseType)
                                {
                                    try
                                    {
                                        // check if we have as string type, in this case we have to add " " around the scanned parameter
                                        IScanner iScanner = APEnvironment.LanguageModelMgr.CreateScanner(((IDataElement)para).BaseType, false, false, false, false);
                                        ICompiledType parsedTypeDecl = APEnvironment.LanguageModelMgr.CreateParser(iScanner).ParseTypeDeclaration();
                                        if (parsedTypeDecl != null)
                                        {
                                            switch (parsedTypeDecl.Class)
                                            {
                                                case TypeClass.WString:
                                                    ((IDataElement)para).Value = "\"" + parameter.stValue.Trim('\"') + "\"";
                                                    break;
                                                case TypeClass.String:
                                                    ((IDataElement)para).Value = "\'" + parameter.stValue.Trim('\'') + "\'";
                                                    break;
                                                default:
                                                    ((IDataElement)para).Value = parameter.stValue;
                                                    break;
                                            }
                                        }
                                        else
                                        {
                                            ((IDataElement)para).Value = parameter.stValue;
                                        }
                                    }
                                    catch
                                    {
                                        // value can not be set - ignore
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Desable device
        /// </summary>
        /// <param name="scannedDevice">scanned device</param>
        /// <param name="parentMetaObj">parent meta object</param>
        /// <param name="disable">disable flag</param>
        /// <returns>true on success</returns>
        private bool DisableDevice(ScannedDevice scannedDevice, IMetaObject parentMetaObj, bool disable)
        {
            // The check is made on the object passed in as parent; when it already inherits a
            // disable, nothing is sent and the call counts as success.
            IDeviceObject13 targetObj = parentMetaObj.Object as IDeviceObject13;
            if (targetObj != null && targetObj.InheritedDisable == true)
                return true;

            // Disablecommand has to be called via ICommandmanager interface, otherwise the interface string parameter does not work!
            string[] arParams = { _projectHandle.ToString(), scannedDevice.guidConfig.ToString(), disable.ToString() };
            try
            {
                ((ICommandManager2)APEnvironment.Engine.CommandManager).ExecuteCommand(DisableCmdGuid, arParams);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Moves a node
        /// </summary>
        /// <param name="scannedDevice">scanned device</param>
        /// <param name="parentMetaObj">parent meta object</param>
        /// <param name="targetIndex">target index</param>
        /// <param name="parentInterfaces">parent interfaces</param>
        /// <returns>true on success</returns>
        private bool MoveNode(ScannedDeviceEx scannedDevice, IMetaObject parentMetaObj, int targetIndex, string[] parentInterfaces)
        {
            // No serialized node means nothing to paste; false here blocks the later actions
            // joined with && in MergeDevices.
            if (scannedDevice.NodeStream == null)
            {
                return false;
            }
            // The stream must be a MemoryStream, or this cast throws.
            MemoryStream stream = (MemoryStream)scannedDevice.NodeStream;
            LList<AdapterGuid> listAdapterGuid = new LList<AdapterGuid>();
            // Children are collected before the device is removed, so their indices still include
            // the device being moved.
            FillChildrenList(parentMetaObj, listAdapterGuid);
            // Records the Guid of the pasted object, but only when it lands directly under the
            // target parent.
            EventHandler<PSPasteEventArgs> onPasteToTarget = (sender, pasteEvent)
                              =>
                        {
                            if (pasteEvent.ParentNode != null &&
                            pasteEvent.ParentNode.ObjectGuid == parentMetaObj.ObjectGuid)
                            {
                                scannedDevice.GuidDevice = pasteEvent.ObjectGuid;
                            }
                        };
            bool isSlot = IsSlotDevice(scannedDevice);
            // MoveNode given MetaObj is moved so we need the preceding node to found dynamically target index             
            if (APEnvironment.ObjectMgr.ExistsObject(_projectHandle, scannedDevice.guidConfig))
            {
                // When the existing non-slot device sits before the target, the target is raised
                // by one: device at index 1 and target 3 give target 4, because that device is
                // still counted among the earlier siblings.
                targetIndex = APEnvironment.ObjectMgr.GetObjectToRead(_projectHandle, scannedDevice.guidConfig).Index < targetIndex && isSlot == false ? targetIndex + 1 : targetIndex;
            }
            IPSNode psNode = null;
            // The first child at the target index that accepts the stream becomes the paste
            // anchor.
            foreach (AdapterGuid g in listAdapterGuid)
            {
                IMetaObject metaObject = null;
                if (APEnvironment.ObjectMgr.ExistsObject(_projectHandle, g.ObjectGuid))
                {
                    metaObject = APEnvironment.ObjectMgr.GetObjectToRead(_projectHandle, g.ObjectGuid);
                }
                if (metaObject != null && metaObject.Index == targetIndex)
                {
                    IPSNode node = APEnvironment.PSHelper.FindNode(g.ObjectGuid);
                    if (node.CanPasteFromStream(stream))
                    {
                        psNode = node;
                        break;
                    }
                }
            }

            // try to paste as the first child of parent
            if (psNode == null)
            {
                // With no suitable sibling, the parent node itself is tried.
                IPSNode node = APEnvironment.PSHelper.FindNode(parentMetaObj.ObjectGuid);
                if (node.CanPasteFromStream(stream))
                {
                    psNode = node;
                }
            }

            // Paste
            if (psNode != null)
            {
                // check if Target node is same as scannedDevice node and it does not change its position
                if (psNode.ObjectGuid != scannedDevice.guidConfig)
                {
                    // The old node is removed before the paste; if removal fails, no paste happens
                    // and the method still returns true.
                    if (RemoveDevice(scannedDevice, parentMetaObj, parentInterfaces, isSlot))
                    {
                        psNode.PasteFromStream(stream, onPasteToTarget, null);
                        // A non-slot move succeeds only if the paste handler recorded a Guid; slot
                        // moves count as success without it.
                        return isSlot || scannedDevice.GuidDevice != Guid.Empty;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Gets number of functional children
        /// </summary>
        /// <param name="metaObject">meta object</param>
        /// <returns>number of children</returns>
        private static int GetNumberOfFunctionalChildren(IMetaObject metaObject)
        {
            // Counts direct sub-objects that are neither devices, explicit connectors nor slot
            // devices; FindDeviceGuid uses this as an index offset.
            int nCount = 0;
            foreach (Guid subGuid in metaObject.SubObjectGuids)
            {
                if (IsFunctionalType(APEnvironment.ObjectMgr.GetMetaObjectStub(metaObject.ProjectHandle, subGuid).ObjectType))
                {
                    nCount++;
                }
            }
            return nCount;
            
        }

        /// <summary>
        /// Determines if the parameter type is functional.
        /// </summary>
        /// <param name="type">type as string</param>
        /// <returns>true on success</returns>
        private static bool IsFunctionalType(Type type)
        {
            // Any type outside these three device-like interfaces counts as functional.
            return (typeof(IDeviceObject).IsAssignableFrom(type) == false &&
                typeof(IExplicitConnector).IsAssignableFrom(type) == false &&
                typeof(ISlotDeviceObject).IsAssignableFrom(type) == false);
        }


        /// <summary>
        /// Tells whether a scanned device is a device object with the same module identification as meta stub
        /// </summary>
        /// <param name="scannedDevice">scanned device</param>
        /// <param name="metaObject">meta object</param>
        /// <returns>true on success</returns>
        private static bool IsSameDeviceType(ScannedDevice scannedDevice, IMetaObject metaObject)
        {
            // Only device objects can match; anything else returns false.
            IDeviceObject deviceObject = metaObject.Object as IDeviceObject;

            if (deviceObject == null)
            {
                return false;
            }
            var scannedDeviceId = ScannedDeviceHelper.GetDeviceId(scannedDevice);
            
            // The first test is an exact match on the full device identification.
            if (scannedDeviceId != null && scannedDeviceId.Equals(deviceObject.DeviceIdentification))
            {
                return true;
            }
            var mulDevDesc = ScannedDeviceHelper.GetMultiDeviceDesc(scannedDevice);
            if (mulDevDesc == null)
            {
                return false;
            }
            // Alternatives from a multi-device description are tried only when it holds more than
            // one description.
            if (mulDevDesc.DeviceDescriptions.Count > 1)
            {
                foreach (var devDesc in mulDevDesc.DeviceDescriptions)
                {
                    if (devDesc.DeviceIdentification.Equals(deviceObject.DeviceIdentification))
                    {
                        return true;
                    }
                }
            }
            // Last fallback compares name, type and id; version is not compared, so another
            // version of the same device still matches.
            if (scannedDevice.DeviceType == deviceObject.DeviceInfo.Name &&
               scannedDevice.iDeviceType == deviceObject.DeviceIdentification.Type)
            {
                return scannedDevice.DeviceID == deviceObject.DeviceIdentification.Id;
            }
            return false;
        }

        /// <summary>
        /// Tries to find the device identification of a scanned device
        /// </summary>
        /// <param name="scannedDevice">scanned device</param>
        /// <param name="contextDeviceId">device identification in the context</param>
        /// <param name="scannedDeviceId">scanned device identification</param>
        /// <returns>true on success</returns>
        private static bool TryGetScannedDeviceId(ScannedDevice scannedDevice, IDeviceIdentification contextDeviceId, out IDeviceIdentification scannedDeviceId)
        {
            // Tries the identification from the scan first, then two lookups in the repository
            // filtered by the context device, which may be null when the parent is neither a
            // device nor an explicit connector.
            scannedDeviceId = ScannedDeviceHelper.GetDeviceId(scannedDevice);

            IDeviceCollection deviceCollection = APEnvironment.DeviceRepository.GetAllDevices(contextDeviceId);
            if (scannedDeviceId == null)
            {
                // fallback when descriptions missing           
                foreach (IDeviceDescription dev in deviceCollection)
                {
                    // id is set to name and version in scanned device
                    if (!(dev.DeviceIdentification is IModuleIdentification) &&
                        scannedDevice.DeviceType == dev.DeviceInfo.Name &&
                        scannedDevice.DeviceID == dev.DeviceIdentification.Id)
                    {
                        scannedDeviceId = dev.DeviceIdentification;
                        break;
                    }

                }
            }
            if (scannedDeviceId == null)
            {
                // second fallback to match devices on module level like GSDML       
                foreach (IDeviceDescription dev in deviceCollection)
                {
                    // The second fallback matches on id alone and then searches that device's
                    // module descriptions by name; the outer loop does not stop, so a later id
                    // match can replace a module found earlier.
                    if (scannedDevice.DeviceID == dev.DeviceIdentification.Id)
                    {
                        // found device with serial number but without details: search for modularity information
                        IDeviceCollection modCol = APEnvironment.DeviceRepository.GetAllDevices(dev.DeviceIdentification);
                        foreach (IDeviceDescription modDev in modCol)
                        {
                            if (modDev.DeviceIdentification is IModuleIdentification && modDev.DeviceInfo.Name == scannedDevice.DeviceType)
                            {
                                scannedDeviceId = modDev.DeviceIdentification;
                                break;
                            }
                        }
                    }
                }
            }

            // False tells MergeDevices to skip this device and its sub-devices.
            return scannedDeviceId != null;
        }

        /// <summary>
        /// Searches a module/submodule with the same type and slot number in the connectors of the package
        /// </summary>
        /// <param name="scannedDevice">scanned device</param>
        /// <param name="parentMetaObject">parent meta object</param>
        /// <param name="guidChild">Guid of the child</param>
        /// <param name="childAdapter">the child adapter if found</param>
        /// <returns>true on success</returns>
        private bool TryGetAdapter(ScannedDevice scannedDevice, IMetaObject parentMetaObject, Guid guidChild, out IAdapter childAdapter)
        {
            childAdapter = null;

            // Zero module type means there is nothing to look up by module type.
            if (scannedDevice.uiModuleType == 0)
            {
                return false;
            }

            IDeviceObject deviceParent = parentMetaObject.Object as IDeviceObject;
            if (deviceParent == null)
            {
                return false;
            }
            foreach (IConnector connector in deviceParent.Connectors)
            {
                // Slave connectors and connectors of another module type are skipped.
                if (connector.ConnectorRole == ConnectorRole.SlaveConnector ||
                    connector.ModuleType != (int)scannedDevice.uiModuleType)    
                {
                    continue;
                }
                foreach (IAdapter adapter in connector.Adapters)
                {
                    if (adapter is ISlotAdapter)
                    {
                        // Slot numbers start at 1 and count every entry of the adapter's module
                        // array, empty ones too; guidChild at Modules[2] matches only if
                        // iSlotnumber is 3.
                        int nSlotnumber = 1;
                        foreach (Guid memberGuid in adapter.Modules)
                        {
                            if (memberGuid == guidChild && nSlotnumber == scannedDevice.iSlotnumber)
                            {
                                childAdapter = adapter;
                                return true;
                            }
                            nSlotnumber++;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Tries to find the Guid a device instance in the application tree
        /// </summary>
        /// <param name="scannedDevice">scanned device</param>
        /// <param name="parentMetaObject">parent meta object</param>
        /// <param name="objectGuid">found Guid</param>
        /// <param name="isTypeMatched">mathecd or not</param>
        /// <param name="isSlot">slot or not</param>
        /// <returns>true on success</returns>
        private bool FindDeviceGuid(ScannedDevice scannedDevice, IMetaObject parentMetaObject, out Guid objectGuid, out bool isTypeMatched, out bool isSlot)
        {
            LList<AdapterGuid> listAdapterGuid = new LList<AdapterGuid>();
            // Searches the parent's children in FillChildrenList order; the first child that
            // passes any of the identity, slot or adapter tests wins.
            FillChildrenList(parentMetaObject, listAdapterGuid);
            objectGuid = Guid.Empty;
            isTypeMatched = false;
            isSlot = false;
            // Device index of explicit connector->devices will be included into iIndex of scanner, so we need to calc META index
            int nNumberOfFunctionalChildren = GetNumberOfFunctionalChildren(parentMetaObject);
            IMetaObject foundMetaObject = null;
            foreach (AdapterGuid g in listAdapterGuid)
            {
                Guid fconfTmp = g.ObjectGuid;
                IMetaObject metaObject = null;
                if (APEnvironment.ObjectMgr.ExistsObject(_projectHandle, fconfTmp))
                {
                    metaObject = APEnvironment.ObjectMgr.GetObjectToRead(_projectHandle, fconfTmp);
                }
                if (metaObject != null)
                {
                    // Explicit connectors are not counted by GetNumberOfFunctionalChildren, so
                    // each one met here raises the offset by one and is not matched itself.
                    if (metaObject.Object is IExplicitConnector && _bIndexReCalculated)
                    {
                        nNumberOfFunctionalChildren++;
                        continue;
                    }
                    // Recomputed for every child, so after a match it describes the found child;
                    // on failure it describes the last child examined.
                    isTypeMatched = IsSameDeviceType(scannedDevice, metaObject);
                    // identity
                    if ((((scannedDevice.iIndex + nNumberOfFunctionalChildren == metaObject.Index) && scannedDevice.iSlotnumber == -1) && isTypeMatched))
                    {
                        foundMetaObject = metaObject;
                        break;
                    }
                    // slot
                    int slotIndex = scannedDevice.iSlotnumber > 0 ? CalcSlotIndex(listAdapterGuid, metaObject.Index) : -1;
                    // The second alternative matches by raw index without type or functional
                    // offset whenever the scan has no slot number.
                    if ((slotIndex == scannedDevice.iSlotnumber - 1 && scannedDevice.iSlotnumber > 0)
                        || (metaObject.Index == scannedDevice.iIndex && scannedDevice.iSlotnumber == -1))
                    {
                        foundMetaObject = metaObject;
                        break;
                    }
                    // The adapter test accepts a child at the scanned slot number inside a
                    // connector of the scanned module type.
                    if (scannedDevice.uiModuleType != 0 && TryGetAdapter(scannedDevice, parentMetaObject, fconfTmp, out var _))
                    {
                        foundMetaObject = metaObject;
                        break;
                    }
                }
            }
            if (foundMetaObject == null)
            {
                return false;
            }
            objectGuid = foundMetaObject.ObjectGuid;
            // A found child counts as a slot only if its object implements ISlotDeviceObject2.
            isSlot = foundMetaObject.Object is ISlotDeviceObject2;
            return true;
        }

        /// <summary>
        /// Whether the given device is a Slot device or not
        /// </summary>
        /// <param name="scannedDevice">given device</param>
        /// <returns>indicates whether a device is a slot</returns>
        private bool IsSlotDevice(ScannedDevice scannedDevice)
        {
            // False for a device that does not exist in the project, so new devices never count as
            // slots.
            if (APEnvironment.ObjectMgr.ExistsObject(_projectHandle, scannedDevice.guidConfig))
            {
                IMetaObject metaObj = APEnvironment.ObjectMgr.GetObjectToRead(_projectHandle, scannedDevice.guidConfig);
                if (metaObj == null)
                    return false;
                return (metaObj.Object is ISlotDeviceObject2);
            }

            return false;
        }

        /// <summary>
        /// Plugs a scanned device into the parent
        /// </summary>
        /// <param name="deviceId">device identification</param>
        /// <param name="deviceName">device name</param>
        /// <param name="guidDevice">device Guid</param>
        /// <returns>true on success</returns>
        private bool PlugDevice(IDeviceIdentification deviceId, string deviceName, Guid guidDevice)
        {
            // The command object is created up front but is used only when the command manager
            // does not implement ICommandManager2.
            IStandardCommand cmd = APEnvironment.CreatePlugDeviceCmd();
            string[] arParams;
            // Module identifications add the module id before the name, so the list has seven
            // entries instead of six.
            if (deviceId is IModuleIdentification)
            {
                arParams = new string[] { _projectHandle.ToString(), guidDevice.ToString(), deviceId.Type.ToString(), deviceId.Id, deviceId.Version, ((IModuleIdentification)deviceId).ModuleId, deviceName };
            }
            else
            {
                arParams = new string[] { _projectHandle.ToString(), guidDevice.ToString(), deviceId.Type.ToString(), deviceId.Id, deviceId.Version, deviceName };
            }
            try
            {
                // Prefers executing through ICommandManager2 by command type Guid, and falls back
                // to the command's batch execution otherwise.
                if (APEnvironment.Engine.CommandManager is ICommandManager2)
                {
                    // better solution as access violation when using ICommand interface, because of binary incompatibiliy.
                    ((ICommandManager2)APEnvironment.Engine.CommandManager).ExecuteCommand(APEnvironment.PlugDeviceCmdTypeGuid, arParams);
                }
                else
                {
                    ((ICommand)cmd).ExecuteBatch(arParams);
                }
                // Any exception from the command returns false instead of stopping the merge.
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Adds a scanned device if not exists.
        /// Replaces the guid if the device exists
        /// </summary>
        /// <param name="deviceId">device identification</param>
        /// <param name="deviceName">device name</param>
        /// <param name="index">the index</param>
        /// <param name="guidParent">parent Guid</param>
        /// <param name="guidDevice">device Guid</param>
        /// <returns>true on success</returns>
        private bool AddDevice(IDeviceIdentification deviceId, string deviceName, int index, Guid guidParent, out Guid guidDevice)
        {
            IDeviceObject newDeviceObject;
            if (deviceId is IModuleIdentification)
            {
                string strModuleId = ((IModuleIdentification)deviceId).ModuleId;
                // Module identifications pass the module id and "1"; plain devices pass an empty
                // module id and "0".
                newDeviceObject = (IDeviceObject)_objectFactory.Create(
                    new string[] { deviceId.Type.ToString(), deviceId.Id, deviceId.Version, strModuleId, "1", _projectHandle.ToString(), guidParent.ToString() });
            }
            else
            {
                newDeviceObject = (IDeviceObject)_objectFactory.Create(
                    new string[] { deviceId.Type.ToString(), deviceId.Id, deviceId.Version, string.Empty, "0", _projectHandle.ToString(), guidParent.ToString() });
            }
            try
            {
                // The object gets a fresh Guid at the given index, and the factory is told about
                // it only after it has been added.
                guidDevice = APEnvironment.ObjectMgr.AddObject(_projectHandle, guidParent, Guid.NewGuid(), newDeviceObject, deviceName, index);
                _objectFactory.ObjectCreated(_projectHandle, guidDevice);
                return true;
            }
            catch
            {
                // Only AddObject and the notification are guarded; an exception from the factory's
                // Create call is not caught here.
                guidDevice = Guid.Empty;
                return false;
            }
        }

        /// <summary>
        /// Adds a scanned device if not exists.
        /// Replaces the guid if the device exists
        /// </summary>
        /// <param name="scannedDevice">scanned device</param>
        /// <param name="siblingDevices">siblings</param>
        /// <param name="scannedDeviceId">scanned device Id</param>
        /// <param name="parentMetaObject">parent meta object</param>
        /// <param name="parentInterfaces">parent interfaces</param>
        /// <returns>true on success</returns>
        private bool TryAddDevice(ScannedDeviceEx scannedDevice, IList<ScannedDevice> siblingDevices, IDeviceIdentification scannedDeviceId, IMetaObject parentMetaObject, string[] parentInterfaces)
        {
            // Tries in order: keep the configured device, adopt a matching existing child, plug a
            // slot, or add a new object. An empty-slot wrapper skips the search, so deviceGuid
            // stays empty and matched stays false.
            Guid deviceGuid = Guid.Empty;
            bool matched = false;
            bool slot = scannedDevice.IsEmptySlotWrapper;
            if (slot || FindDeviceGuid(scannedDevice, parentMetaObject, out deviceGuid, out matched, out slot))
            {
                // found Guid is configuration device itself, so do nothing.
                if (matched && scannedDevice.guidConfig == deviceGuid)
                {
                    // The matched child already is the configured device, so nothing changes.
                    return true;
                }

                // matched search what matched device is able to select
                if (matched && slot == false)
                {
                    // check if device guid is already done.
                    if (siblingDevices.FirstOrDefault(dev => dev.guidConfig == deviceGuid) == null)
                    {
                        scannedDevice.guidConfig = deviceGuid;
                        return true;
                    }
                }
            }

            // The name is made IEC-conform and then unique within the whole tree of the parent's
            // root object.
            string strIECId = DeviceScanner.BuildIecIdentifier(scannedDevice.DeviceName);
            IMetaObjectStub hostStub = GetHostStub(parentMetaObject.ObjectGuid);
            string strDeviceName = DeviceScanner.CreateUniqueIdentifier(_projectHandle, strIECId, hostStub);
            if (scannedDevice.IsEmptySlotWrapper)
            {
                // Empty-slot wrappers end here without adding anything.
                return true;
            }

            // Use the plugging command for modular devices to trigger all necessary modifications, for example DCM
            bool bSuccess;
            // A slot with no parent interfaces, found by FindDeviceGuid, is filled with the plug
            // command at the found slot's Guid.
            if ((parentInterfaces == null || parentInterfaces.Length == 0) && slot)
            {
                bSuccess = PlugDevice(scannedDeviceId, strDeviceName, deviceGuid);
                if (bSuccess == true)
                    scannedDevice.guidConfig = deviceGuid;
                return bSuccess;
            }

            // not plugged
            if (scannedDevice.guidConfig == Guid.Empty)
            {
                // AddDevice writes the new Guid straight into guidConfig, or an empty Guid on
                // failure.
                if (AddDevice(scannedDeviceId, strDeviceName, scannedDevice.iIndex, parentMetaObject.ObjectGuid, out scannedDevice.guidConfig))
                {
                    return true;
                }
                else
                {
                    // A failed add is reported to the user but still returns true, so the merge
                    // goes on.
                    APEnvironment.MessageService.Error(string.Format(Resource.ErrorAddDevice, scannedDevice.DeviceName), "ErrorAddDevice");
                }
            }

            // Also reached when guidConfig was already set, in which case nothing is added.
            return true;
        }

        /// <summary>
        /// Removes a device.
        /// </summary>
        /// <param name="scannedDevice">scanned device</param>
        /// <param name="parentMetaObject">parent meta object</param>
        /// <param name="parentInterfaces">parent interfaces</param>
        /// <param name="isSlot">is slot or not</param>
        /// <returns>true on success</returns>
        private bool RemoveDevice(ScannedDevice scannedDevice, IMetaObject parentMetaObject, string[] parentInterfaces, bool isSlot)
        {
            Guid deviceGuid = scannedDevice.guidConfig;
            // A device that no longer exists counts as removed.
            if (APEnvironment.ObjectMgr.ExistsObject(_projectHandle, deviceGuid) == false)
            {
                return true;
            }

            // Delete if device has fixed members then just return even if device is not deleted
            LList<AdapterGuid> listAdapterGuid = new LList<AdapterGuid>();
            FillChildrenList(parentMetaObject, listAdapterGuid);
            foreach (AdapterGuid adapterGuid in listAdapterGuid)
            {
                // Children held by a fixed adapter are kept, and this still counts as success.
                if (adapterGuid.Adapter is IFixedAdapter && adapterGuid.ObjectGuid == deviceGuid)
                {
                    return true;
                }
            }

            bool btmpSuccess;
            btmpSuccess = true;
            // Slot devices with a nonzero device type are unplugged from their slot instead of
            // deleted; a parent without IDeviceObject8 leaves them in place and still returns
            // true.
            if (isSlot && scannedDevice.iDeviceType != 0)
            {
                if (parentMetaObject.Object is IDeviceObject8)
                {
                    try
                    {
                        (parentMetaObject.Object as IDeviceObject8).UnplugDeviceFromSlot(deviceGuid);
                    }
                    catch
                    {
                        btmpSuccess = false;
                    }
                }
                return btmpSuccess;
            }
            // With no parent interfaces, the object is removed without a parent check, but slot
            // device objects are left in place.
            if (parentInterfaces == null || parentInterfaces.Length == 0)
            {
                try
                {
                    IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_projectHandle, deviceGuid);
                    if (typeof(ISlotDeviceObject).IsAssignableFrom(metaObjectStub.ObjectType) == false)
                    {
                        APEnvironment.ObjectMgr.RemoveObjectWithoutParentCheck(_projectHandle, deviceGuid);
                    }
                }
                catch
                {
                    btmpSuccess = false;
                }
            }
            else
            {
                try
                {
                    // With parent interfaces, the normal removal is used; exceptions make the
                    // result false.
                    APEnvironment.ObjectMgr.RemoveObject(_projectHandle, deviceGuid);
                }
                catch
                {
                    btmpSuccess = false;
                }
            }
            return btmpSuccess;
        }

        /// <summary>
        /// Gets the slot index of a module by using the list of configured children
        /// </summary>
        /// <param name="configuredChildren">configured children</param>
        /// <param name="nMetaIndex">meta index</param>
        /// <returns>the calculated index</returns>
        private int CalcSlotIndex(IList<AdapterGuid> configuredChildren, int nMetaIndex)
        {
            // When the parent has no slot device children, the meta index is returned unchanged.
            bool bSlotDeviceObjectFound = false;
            for (int i = 0; i < configuredChildren.Count; ++i)
            {
                if (APEnvironment.ObjectMgr.ExistsObject(_projectHandle, configuredChildren[i].ObjectGuid))
                {
                    IMetaObjectStub s = APEnvironment.ObjectMgr.GetMetaObjectStub(_projectHandle, configuredChildren[i].ObjectGuid);
                    if (typeof(ISlotDeviceObject).IsAssignableFrom(s.ObjectType))
                    {
                        bSlotDeviceObjectFound = true;
                        break;
                    }
                }
            }
            if (bSlotDeviceObjectFound == false) // there are no slot devices in parent we can take metaindex as it is
            {
                return nMetaIndex;
            }
            else // we have to calc slot index without functional devices because they are not known by scanner.
            {
                int nCalcIndex = nMetaIndex;
                // List positions before nMetaIndex stand in for meta indices; each non-slot child
                // there lowers the result by one. Children [functional, slot, slot] with
                // nMetaIndex 2 give 1.
                for (int i = 0; i < nMetaIndex && i < configuredChildren.Count; ++i)
                {
                    if (APEnvironment.ObjectMgr.ExistsObject(_projectHandle, configuredChildren[i].ObjectGuid))
                    {
                        IMetaObjectStub s = APEnvironment.ObjectMgr.GetMetaObjectStub(_projectHandle, configuredChildren[i].ObjectGuid);
                        if (typeof(ISlotDeviceObject).IsAssignableFrom(s.ObjectType) == false) // Functional device -> not known by scanner ==> reduce index
                        {
                            nCalcIndex--;
                        }
                    }
                }
                return nCalcIndex;

            }
        }

        /// <summary>
        /// Gets the host stub of a certain object
        /// </summary>
        /// <param name="objectGuid">Guid of object</param>
        /// <returns>the found host stub</returns>
        internal IMetaObjectStub GetHostStub(Guid objectGuid)
        {
            // Walks parent links to the root object; an empty or unknown Guid returns null.
            if (objectGuid != Guid.Empty && APEnvironment.ObjectMgr.ExistsObject(_projectHandle, objectGuid))
            {
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(_projectHandle, objectGuid);
                while (stub.ParentObjectGuid != Guid.Empty)
                {
                    stub = APEnvironment.ObjectMgr.GetMetaObjectStub(_projectHandle, stub.ParentObjectGuid);
                }
                return stub;
            }
            return null;
        }

        private IMetaObject GetParentMetaObject(ScannedDeviceEx scannedDevice, IMetaObject parentMetaObject)
        {
            IMetaObject resultMetaObject = parentMetaObject;
            // For Explicit connetors we need to find correct Parent, it could be the IMetaObject of a Channel/CAN - ... - Junction
            if (scannedDevice.iExplicitConnectorID > 0)
            {
                LList<AdapterGuid> listChildren = new LList<AdapterGuid>();
                // When the parent scan entry is a junction, the search starts at the junction's
                // own parent object instead of the given parent.
                if (scannedDevice.ParentScannedDevice is ScannedJunctionEx &&
                    scannedDevice.ParentScannedDevice.ParentScannedDevice != null)
                {
                    Guid parentGuidOfChannel = scannedDevice.ParentScannedDevice.ParentScannedDevice.guidConfig;
                    if (parentGuidOfChannel != Guid.Empty)
                    {
                        parentMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(_projectHandle, parentGuidOfChannel);
                    }
                }
                FillChildrenList(parentMetaObject, listChildren);
                foreach (AdapterGuid child in listChildren)
                {
                    Guid guidConfTmp = child.ObjectGuid;
                    IMetaObject childMetaObject = null;
                    if (APEnvironment.ObjectMgr.ExistsObject(_projectHandle, guidConfTmp))
                    {
                        childMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(_projectHandle, guidConfTmp);
                    }
                    if (childMetaObject != null)
                    {
                        if (childMetaObject.Object is IExplicitConnector explicitConnector && explicitConnector.ConnectorId == scannedDevice.iExplicitConnectorID)
                        {
                            // The first matching connector wins; when none matches, the parent
                            // scan device lookup below is used.
                            return childMetaObject;
                        }
                    }
                }
            }

            if (scannedDevice.ParentScannedDevice != null)
            {
                ScannedDevice parentScannedDevice = scannedDevice.ParentScannedDevice;
                // The parent scan entry's configured object is used only if it exists; otherwise
                // the given parent is returned.
                if (APEnvironment.ObjectMgr.ExistsObject(_projectHandle, parentScannedDevice.guidConfig))
                {
                    resultMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(_projectHandle, parentScannedDevice.guidConfig);
                    return resultMetaObject;
                }
            }
            return resultMetaObject;
        }

        private void GetParentInfo(ScannedDevice scannedDevice, IMetaObject parentMetaObject, out string[] parentInterfaces, out IDeviceIdentification contextDeviceId)
        {
            parentInterfaces = null;
            contextDeviceId = null;
            IDeviceObject parentDeviceObject = parentMetaObject.Object as IDeviceObject;
            if (parentDeviceObject != null)
            {
                // Raises iIndex until the parent offers interfaces or 1000 is reached, and the
                // change stays on the scanned device: interfaces only at 4 move iIndex from 2 to
                // 4.
                while (parentInterfaces == null && scannedDevice.iIndex < 1000)
                {
                    parentInterfaces = parentDeviceObject.GetPossibleInterfacesForInsert(scannedDevice.iIndex);
                    if (parentInterfaces == null)
                    {
                        scannedDevice.iIndex++;
                    }
                }
                // The parent device's identification becomes the context for the repository
                // lookups in TryGetScannedDeviceId.
                contextDeviceId = parentDeviceObject.DeviceIdentification;
            }
            IExplicitConnector explicitConnectorObject = parentMetaObject.Object as IExplicitConnector;
            if (explicitConnectorObject != null)
            {
                while (parentInterfaces == null && scannedDevice.iIndex < 1000)
                {
                    parentInterfaces = explicitConnectorObject.GetPossibleInterfacesForInsert(scannedDevice.iIndex);
                    if (parentInterfaces == null)
                    {
                        scannedDevice.iIndex++;
                    }
                }
                // For an explicit connector, the context is the device that owns it.
                contextDeviceId = explicitConnectorObject.GetDeviceObject().DeviceIdentification;
            }
            // special case for Ethercat -> Ethercat is not an explicit connector. Compare IF already here as in DeviceScanner.ScanForCandidatesBottomUp().
            // ConnectorInfo
            if (parentInterfaces != null && parentInterfaces.Length > 0)
            {
                if (scannedDevice.devsdesc != null && scannedDevice.devsdesc.Connectors != null)
                {
                    bool bMatch = false;
                    LList<string> llConnectorInterfaces = new LList<string>();
                    foreach (IConnector7 connector in scannedDevice.devsdesc.Connectors)
                    {
                        llConnectorInterfaces.Add(connector.Interface);
                        // Each connector adds its main interface and its additional interfaces to
                        // the candidate list.
                        llConnectorInterfaces.AddRange((string[])connector.AdditionalInterfaces.ToArray(typeof(string)));
                    }
                    foreach (string iFace in parentInterfaces)
                    {
                        if (llConnectorInterfaces.Contains(iFace))
                        {
                            bMatch = true;
                            break;
                        }
                    }
                    if (bMatch == false)
                    {
                        // No shared interface clears parentInterfaces, which later steers
                        // TryAddDevice to plugging and RemoveDevice to removal without parent
                        // check.
                        parentInterfaces = null;
                    }
                }
            }
        }
        #endregion // Public methods

        /// <summary>
        /// Fills the list of adapter guid with all adapter guids of a device
        /// </summary>
        /// <param name="parentMetaObj">meta object</param>
        /// <param name="listAdapterGuid">the list of adapter guid</param>
        private static void FillChildrenList(IMetaObject parentMetaObj, LList<AdapterGuid> listAdapterGuid)
        {
            // The list is cleared first, so callers can pass a reused list and get only this
            // parent's children.
            listAdapterGuid.Clear();
            IExplicitConnector explicitConnector = parentMetaObj.Object as IExplicitConnector;
            // Explicit connector children come from its adapters, device children from master
            // connectors; an object of both kinds gets both sets.
            if (explicitConnector != null)
            {
                FillChildrenList(explicitConnector, listAdapterGuid);
            }
            IDeviceObject deviceObject = parentMetaObj.Object as IDeviceObject;
            if (deviceObject != null)
            {
                FillChildrenList(deviceObject, listAdapterGuid);
            }
        }

        //---------------------------------------------------
        // Helper hwMerge methods.
        private static void FillChildrenList(IExplicitConnector explicitConnector, LList<AdapterGuid> listAdapterGuid)
        {
            // The connector is read through IConnector to reach its adapters.
            foreach (object ad in ((IConnector)explicitConnector).Adapters)
            {
                FillChildrenList((IAdapter)ad, listAdapterGuid);
            }
        }

        //===================================================
        // Helper methods
        private static void FillChildrenList(IAdapter adapter, LList<AdapterGuid> listAdapterGuid)
        {
            // Empty module entries are skipped, so a list position can differ from the slot
            // position.
            for (int i = 0; i < adapter.Modules.Length; ++i)
            {
                if (adapter.Modules[i] != Guid.Empty)
                {
                    listAdapterGuid.Add(new AdapterGuid(adapter.Modules[i], adapter));
                }
            }
        }

        //===================================================
        // Helper methods, needed!!
        private static void FillChildrenList(IDeviceObject deviceObject, LList<AdapterGuid> listAdapterGuid)
        {
            IMetaObject metaObject = deviceObject.MetaObject;
            foreach (IConnector7 conn in deviceObject.Connectors)
            {
                // Only master connectors contribute children; slave connectors point towards the
                // parent.
                if (conn.ConnectorRole == ConnectorRole.MasterConnector)
                {

                    if (conn.IsExplicit)
                    {
                        // For an explicit master connector, each sub-object that is an explicit
                        // connector with the same ConnectorId is listed with the connector's first
                        // adapter.
                        foreach (Guid subGuid in metaObject.SubObjectGuids)
                        {
                            IMetaObject subMetaObj = APEnvironment.ObjectMgr.GetObjectToRead(metaObject.ProjectHandle, subGuid);
                            if (subMetaObj.Object is IExplicitConnector connectorInterface)
                            {
                                if (connectorInterface.ConnectorId == conn.ConnectorId)
                                {
                                    listAdapterGuid.Add(new AdapterGuid(subGuid, (IAdapter)conn.Adapters[0]));
                                }
                            }
                        }
                    }                
                    // Non-empty module entries of every adapter are added after any explicit
                    // connector objects of the same connector.
                    foreach (IAdapter adapter in conn.Adapters)
                    {
                        for (int i = 0; i < adapter.Modules.Length; ++i)
                        {
                            if (adapter.Modules[i] != Guid.Empty)
                            {
                                listAdapterGuid.Add(new AdapterGuid(adapter.Modules[i], adapter));
                            }
                        }
                    }
                }
            }
        }
    }
}
