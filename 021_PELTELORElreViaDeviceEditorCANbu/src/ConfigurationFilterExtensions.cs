/*
 * Supports updating devices in a CAN/CANopen device editor. DeviceObjectHelper stores a
 * replacement device object only when connector host parameters differ. UpdateSlaveCatalogFilter
 * narrows the device catalogue for a slave under a buffered master, so only entries whose id
 * matches the current one are shown. UpdateParameterFactory decides per parameter what survives an
 * update: StartUpdateParameters must run first for a connector, because it sets the mode,
 * keep-settings flag and earlier PDO list that MergeParameter and AddParameter then read.
 * UpdateModuleDeviceIDFactory confirms a default id only when a CANopen slave or module already
 * carries a matching one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using System.Xml.XPath;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceScan;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorCANbus.Extensions;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    internal partial class DeviceObjectHelper
    {
        /// <summary>
        /// Opens the stored object for editing only when CheckChanged reports a difference, swaps
        /// in newDevice, and always releases the object in the finally block. If the object is not
        /// an IMetaObject2, it is still released with commit true but unchanged.
        /// </summary>
        public static void CommitOnChange(IDeviceObject oldDevice, IDeviceObject newDevice)
        {
            IMetaObject moToModify = null;
            bool bCommit = true;
            try
            {
                if (DeviceObjectHelper.CheckChanged(oldDevice, newDevice))
                {
                    // GetObjectToModify puts the object into a modify state, so the finally block
                    // must hand it back through SetObject or it stays open.
                    moToModify = APEnvironment.ObjectMgr.GetObjectToModify(oldDevice.MetaObject.ProjectHandle, oldDevice.MetaObject.ObjectGuid);
                    if (moToModify != null)
                    {
                        IMetaObject2 moToModify2 = moToModify as IMetaObject2;
                        if (moToModify2 != null)
                        {
                            moToModify2.ReplaceObject(newDevice);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // A failed replacement makes SetObject discard the edit instead of storing a
                // half-replaced object.
                bCommit = false;
            }
            finally
            {
                // Releases only an object that is still in the modify state. When nothing changed,
                // moToModify is null and nothing is released.
                if (moToModify != null && moToModify.IsToModify)
                {
                    APEnvironment.ObjectMgr.SetObject(moToModify, bCommit, null);
                }
            }
        }

        /// <summary>
        /// Compares connectors pairwise by index and their host parameters pairwise by position,
        /// using the element-level CheckChanged overload. Once result is true it is never reset.
        /// Connectors that only newDevice has are not compared.
        /// </summary>
        public static bool CheckChanged(IDeviceObject oldDevice, IDeviceObject newDevice)
        {
            bool result = false;
            try
            {
                // check changes in connector parameters
                for (int index = 0; index < oldDevice.Connectors.Count; ++index)
                {
                    IConnector oldConnector = oldDevice.Connectors[index];
                    IConnector newConnector = newDevice.Connectors[index];
                    // A different parameter count counts as a change without comparing any values.
                    // Example: 5 old parameters against 6 new ones gives true at once.
                    if (oldConnector.HostParameterSet.Count == newConnector.HostParameterSet.Count)
                    {
                        for (int paramIndex = 0; paramIndex < oldConnector.HostParameterSet.Count; ++paramIndex)
                        {
                            IDataElement oldParam = oldConnector.HostParameterSet[paramIndex];
                            IDataElement newParam = newConnector.HostParameterSet[paramIndex];
                            if (DeviceObjectHelper.CheckChanged(oldParam, newParam))
                            {
                                result = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        result = true;
                        break;
                    }
                }
            }
            catch
            {
                // Any exception, such as newDevice having fewer connectors than oldDevice, is
                // reported as a change, so CommitOnChange still commits.
                result = true;
            }
            return result;
        }
    }

    /// <summary>
    /// Catalogue filter that works out its data once per target stub and caches it in the fields
    /// below, so the many Match calls made for one stub reuse it.
    /// </summary>
    [TypeGuidAttribute("{459C7B6C-08E5-4489-BAFD-A09C05455EDB}")]
    internal class UpdateSlaveCatalogFilter : IDeviceCatalogueFactory
    {
        /// <summary>
        /// Stub the cached fields belong to; a different stub triggers recomputation.
        /// </summary>
        private IMetaObjectStub targetMos;
        /// <summary>
        /// Reassigned only when the PLC device of the stub and its device info are found, so it can
        /// keep the value from an earlier stub.
        /// </summary>
        private bool bUpdateVersion;
        private bool bIsCANopenSlave;
        private IDeviceIdentification deviceID;

        public UpdateSlaveCatalogFilter()
        {
        }

        /// <summary>
        /// Returning true means this filter decides, and bDoNotShowDevice says whether to hide the
        /// entry. Returning false, with bDoNotShowDevice false, leaves the entry to other filters.
        /// </summary>
        public bool Match(IMetaObjectStub mos, IDeviceDescription devdesc, IRepositorySource source, out bool bDoNotShowDevice)
        {
            try
            {
                if (null == mos || null == devdesc)
                {
                    bDoNotShowDevice = false;
                    return false;
                }

                // Recomputes only on the first call or when the stub changes. The slave flag and
                // id are reset first, so an early return leaves no stale slave state.
                if (null == targetMos || !targetMos.Equals(mos))
                {
                    targetMos = mos;
                    bIsCANopenSlave = false;
                    deviceID = null;

                    IDeviceManagerBuffer mm = CANNotification.MasterBuffer;
                    // Without a master buffer, or with an empty one, no classification happens,
                    // bIsCANopenSlave stays false and the filter abstains.
                    if (mm != null && 0 < mm.DeviceGuids.Count)
                    {
                        // Only stubs whose parent is one of the buffered masters are considered.
                        if (!mm.DeviceGuids.Contains(mos.ParentObjectGuid))
                        {
                            bIsCANopenSlave = false;
                            bDoNotShowDevice = false;
                            return false;
                        }

                        // The target settings of the stub's PLC device decide whether this filter
                        // applies, through UpdateOnlyDeviceVersion.
                        IMetaObjectStub modbusDevice = APEnvironment.DeviceMgr.GetPlcDevice(mos.ProjectHandle, mos.ObjectGuid);
                        if (null != modbusDevice)
                        {
                            IDeviceManagerInfo mi = APEnvironment.DeviceMgr.CreateInfo(modbusDevice.ProjectHandle, modbusDevice.ObjectGuid);
                            if (null != mi && mi.IsDevice)
                            {
                                ITargetSettings ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById((mi.Object as IDeviceObject5)?.DeviceIdentificationNoSimulation);
                                bUpdateVersion = LocalTargetSettings.UpdateOnlyDeviceVersion.GetBoolValue(ts);
                            }
                        }

                        // With the setting off, the filter abstains for every entry.
                        if (false == bUpdateVersion)
                        {
                            bDoNotShowDevice = false;
                            return false;
                        }

                        IDeviceObject devobj = null;
                        devobj = APEnvironment.DeviceMgr.CreateInfo(mos.ProjectHandle, mos.ObjectGuid).Object as IDeviceObject;

                        if (null != devobj)
                        {
                            // Only remote-device and safe-remote-device types are treated as
                            // slaves. Their identification is kept for comparison with each
                            // catalogue entry.
                            if (CANConstants.REMOTE_DEVICE == devobj.DeviceIdentification.Type
                                || CANConstants.SAFE_REMOTE_DEVICE == devobj.DeviceIdentification.Type)
                            {
                                deviceID = devobj.DeviceIdentification;
                                bIsCANopenSlave = true;
                            }
                        }
                    }
                }

                // Example: the slave has the remote-device type and the entry has the same type
                // with an id that CompareCANopenDeviceID accepts, so it is shown. An entry of
                // another type is hidden. Either way the filter decides.
                if (bIsCANopenSlave && bUpdateVersion)
                {
                    if (deviceID != null && deviceID.Type == devdesc.DeviceIdentification.Type)
                    {
                        bDoNotShowDevice = !CANHelper.CompareCANopenDeviceID(deviceID.Id, devdesc.DeviceIdentification.Id);
                    }
                    else
                    {
                        bDoNotShowDevice = true;
                    }
                    return true;
                }
                else
                {
                    bDoNotShowDevice = false;
                    return false;
                }
            }
            catch
            {
                // Errors make the filter abstain, so the entry is shown.
                bDoNotShowDevice = false;
                return false;
            }
        }
    }

    [TypeGuidAttribute("{A61B7013-5FE5-4c6c-9E9D-9DFBD4019478}")]
    public class UpdateParameterFactory : IUpdateDeviceParametersFactory
    {
        /// <summary>
        /// Chosen in StartUpdateParameters: MASTER for a CAN-type connector in slave role, SLAVE
        /// for every other connector that is not skipped.
        /// </summary>
        enum UpdateMode
        {
            MASTER,
            SLAVE,
        }

        /// <summary>
        /// Parameters whose access right, but not value, is taken from the new description in
        /// MASTER mode.
        /// </summary>
        private const long DEVICE_UPDATE_PARAMETER_290 = 290L;
        private const long DEVICE_UPDATE_PARAMETER_291 = 291L;

        /// <summary>
        /// Sub-entries 1 to 3 of object 0x1018, following the id layout decoded in
        /// GetPDOCommunicationIndex. Their values are replaced in SLAVE mode.
        /// </summary>
        private const long PARAMETER_1018_SUB1 = 0x11018010L;
        private const long PARAMETER_1018_SUB2 = 0x11018020L;
        private const long PARAMETER_1018_SUB3 = 0x11018030L;

        /// <summary>
        /// Half-open id ranges: communication ids are the object index shifted left 12 bits, and
        /// mapping ids carry an extra 0x10000000 offset.
        /// </summary>
        private const long PDO_COMMUNICATION_1400_START = 0x1400000L;
        private const long PDO_COMMUNICATION_1400_END = 0x1600000L;
        private const long PDO_COMMUNICATION_1800_START = 0x1800000L;
        private const long PDO_COMMUNICATION_1800_END = 0x1A00000L;
        private const long PDO_MAPPING_1600_START = 0x11600000L;
        private const long PDO_MAPPING_1600_END = 0x11800000L;
        private const long PDO_MAPPING_1A00_START = 0x11A00000L;
        private const long PDO_MAPPING_1A00_END = 0x11C00000L;

        /// <summary>
        /// Communication indices supported before the update, filled by StartUpdateParameters only
        /// when settings are kept.
        /// </summary>
        private List<uint> _lPreviousEDSPDOs;
        private UpdateMode mode;
        /// <summary>
        /// Whether the user's PDO configuration survives the update. It is recomputed by each
        /// SLAVE-mode StartUpdateParameters call.
        /// </summary>
        private bool _bKeepSettings = true;

        /// <summary>
        /// Applies to CAN-type connectors in slave role and to remote-device connectors.
        /// </summary>
        public bool GetMatch(IDeviceObject deviceObject, IConnector connector)
        {
            if ((connector.ModuleType == CANConstants.CAN_TYPE && connector.ConnectorRole == ConnectorRole.Slave)
                || connector.ModuleType == CANConstants.REMOTE_DEVICE)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns false for the parameters handled here after adjusting the old parameter in
        /// place, and true for all others, leaving them to the caller.
        /// </summary>
        public bool MergeParameter(IParameterSet paramset, IParameter oldparam, IParameter newparam)
        {
            switch (mode)
            {
                case UpdateMode.MASTER:
                    switch (oldparam.Id)
                    {
                        case DEVICE_UPDATE_PARAMETER_290:
                        case DEVICE_UPDATE_PARAMETER_291:
                            // Only the access right is copied; the old value is left as is.
                            if (oldparam is IParameter8)
                            {
                                ((IParameter8)oldparam).SetAccessRight(false, newparam.GetAccessRight(false));
                            }
                            return false;
                    }
                    break;
                case UpdateMode.SLAVE:
                    // Parameters with a channel type are returned false without any change.
                    if (oldparam.ChannelType != ChannelType.None) return false;
                    switch (oldparam.Id)
                    {
                        case PARAMETER_1018_SUB1:
                        case PARAMETER_1018_SUB2:
                        case PARAMETER_1018_SUB3:
                            // Value and default value come from the new description. The download
                            // flag is copied only when the new access right is read-only.
                            oldparam.Value = newparam.Value;
                            if (oldparam is IDataElement8)
                            {
                                var param8 = oldparam as IDataElement8;
                                var readOnly = newparam.GetAccessRight(false);
                                param8.SetDefaultValue(newparam.DefaultValue);
                                if (oldparam is IParameter4 && readOnly == AccessRight.Read)
                                {
                                    ((IParameter4)oldparam).SetDownload(newparam.Download);
                                }
                                param8.SetAccessRight(false, readOnly);
                            }
                            return false;
                    }
                    break;

            }
            return true;
        }

        /// <summary>
        /// In SLAVE mode with kept settings, a writable PDO parameter is added only if its
        /// communication index was not supported before, so the user's existing PDO setup is not
        /// overlaid. A null earlier list makes the ?? yield true, so nothing writable is added.
        /// Example: new id 0x11601010 maps to 0x1401; if 0x1401 is in the list, it returns false.
        /// </summary>
        public bool AddParameter(IParameterSet paramset, IParameter newparam)
        {
            if (mode == UpdateMode.SLAVE && _bKeepSettings && IsPdoParameter(newparam))
            {
                if (newparam.IsWritable())
                {
                    return !(_lPreviousEDSPDOs?.Contains((uint)GetPDOCommunicationIndex(newparam)) ?? true);
                }
                else
                {
                    return true;
                }
            }

            return true;
        }


        /// <summary>
        /// Skips CAN module master connectors with the module interface name. In that case mode and
        /// the other fields keep the values from the previous call.
        /// </summary>
        public void StartUpdateParameters(IDeviceObject deviceObject, IConnector connector)
        {
            if (connector.ConnectorRole == ConnectorRole.Master &&
                connector.ModuleType == CANConstants.CAN_DEVICE_MODULE_CONTYPE &&
                connector.VisibleInterfaceName.Equals(CANConstants.CANMODULE_INTERFACE_NAME))
            {
                return;
            }

            if (connector.ModuleType == CANConstants.CAN_TYPE && connector.ConnectorRole == ConnectorRole.Slave)
            {
                mode = UpdateMode.MASTER;
            }
            else
            {
                mode = UpdateMode.SLAVE;
            }

            if (mode == UpdateMode.SLAVE)
            {
                _bKeepSettings = true;
                try
                {
                    // Builds a temporary device from the current identification, passing the
                    // module id for module identifications, only to read the force-PDO-update
                    // flag. Any connector with the flag parsed as true turns keeping off. Errors
                    // are ignored, which leaves keeping on.
                    IObjectFactory factory = APEnvironment.CreateDeviceObjectFactory();
                    IDeviceObject dev;
                    IDeviceIdentification id = deviceObject.DeviceIdentification;
                    var guid = Guid.Empty;
                    int projecthandle = deviceObject.MetaObject.ProjectHandle;
                    if (id is IModuleIdentification moduleID)
                    {
                        string fw = moduleID.ModuleId;
                        dev = factory.Create(new string[] { ((int)id.Type).ToString(), id.Id, id.Version, fw, 1.ToString(), projecthandle.ToString(),
                            guid.ToString() }) as IDeviceObject;
                    }
                    else
                    {
                        dev = factory.Create(new string[] { ((int)id.Type).ToString(), id.Id, id.Version, "", 0.ToString(), projecthandle.ToString(),
                            guid.ToString() }) as IDeviceObject;
                    }

                    foreach (IConnector conn in dev.Connectors)
                    {
                        IParameter param = conn.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_UPDATE_FORCE_PDO_UPDATE) as IParameter;
                        if (param != null)
                        {
                            if (Boolean.TryParse(param.Value, out bool value))
                            {
                                if (value)
                                {
                                    _bKeepSettings = false;
                                }
                            }
                        }
                    }
                }
                catch
                {
                }

                if (_bKeepSettings)
                {
                    // Without auto-keep and without suppressed messages, the user is asked,
                    // defaulting to Yes. Otherwise, if the id-mismatch marker parameter exists,
                    // the user is asked unless messages are suppressed, in which case settings are
                    // discarded. With auto-keep and no marker, settings stay kept silently.
                    if (!CANopenCustomization.AutoKeepConfigurationOnUpdate &&
                        !CANopenCustomization.SupressMessagesOnUpdate)
                    {
                        _bKeepSettings = APEnvironment.MessageService.Prompt(
                            string.Format(Strings.UpdateQueryKeepSettings, deviceObject.MetaObject.Name),
                            PromptChoice.YesNo,
                            PromptResult.Yes,
                            MessageKeys.UpdateQueryKeepSettings,
                            null) == PromptResult.Yes;
                    }
                    else if (connector.HostParameterSet.Contains(CANConstants.CAN_DEVICE_UPDATE_ID_MISMATCH))
                    {
                        if (!CANopenCustomization.SupressMessagesOnUpdate)
                        {
                            _bKeepSettings = APEnvironment.MessageService.Prompt(
                                string.Format(Strings.UpdateQueryDifferentIDs, deviceObject.MetaObject.Name),
                                PromptChoice.YesNo,
                                PromptResult.Yes,
                                MessageKeys.UpdateQueryDifferentIDs,
                                null) == PromptResult.Yes;
                        }
                        else
                        {
                            _bKeepSettings = false;
                        }
                    }
                }

                // Removes every PDO parameter in place. The index advances only past parameters
                // that are kept, because a removal shifts the later ones down.
                if (!_bKeepSettings)
                {
                    int paramidx = 0;
                    while (paramidx < connector.HostParameterSet.Count)
                    {
                        IParameter param = connector.HostParameterSet[paramidx] as IParameter;
                        if (IsPdoParameter(param))
                        {
                            if (param != null)
                            {
                                connector.HostParameterSet.RemoveParameter(param.Id);
                            }
                        }
                        else
                        {
                            paramidx++;
                        }
                    }
                }
                else
                {
                    // Merges the PDO lists of two PDOHelper runs, with the flag false and then
                    // true, into one list of earlier supported communication indices. The list is
                    // null if neither run supplies one.
                    IDeviceObject devobj = connector.GetDeviceObject();
                    _lPreviousEDSPDOs = null;
                    {
                        PDOHelper pdohelper = new PDOHelper(false, devobj, new EDSFileHelper(devobj.MetaObject));
                        pdohelper.LoadSupportedPDOs();
                        _lPreviousEDSPDOs = pdohelper.SupportedPDOs;
                        pdohelper = new PDOHelper(true, devobj, new EDSFileHelper(devobj.MetaObject));
                        pdohelper.LoadSupportedPDOs();
                        if (pdohelper.SupportedPDOs != null)
                        {
                            if (_lPreviousEDSPDOs != null)
                            {
                                _lPreviousEDSPDOs.AddRange(pdohelper.SupportedPDOs);
                            }
                            else
                            {
                                _lPreviousEDSPDOs = pdohelper.SupportedPDOs;
                            }
                        }
                    }
                }


            }
            else
            {
                // MASTER mode only drops the required-config-version parameter.
                connector.HostParameterSet.RemoveParameter(CANConstants.CAN_REQUIREDCONFIG_VERSION);
            }
        }

        public void EndUpdateParameters(IDeviceObject deviceObject, IConnector connector)
        {
            // do nothing
        }

        /// <summary>
        /// Maps a PDO id to its communication object index by dropping the low 12 bits. Mapping ids
        /// also subtract 0x10200. Example: 0x11A00010 &gt;&gt; 12 = 0x11A00, minus 0x10200 gives
        /// 0x1800, and 0x1800005 &gt;&gt; 12 gives 0x1800 too. Non-PDO ids give -1.
        /// </summary>
        private int GetPDOCommunicationIndex(IParameter param)
        {
            int idx = -1;
            if (IsPdoParameter(param))
            {
                if ((param.Id >= PDO_COMMUNICATION_1400_START && 
                        param.Id < PDO_COMMUNICATION_1400_END) ||
                    (param.Id >= PDO_COMMUNICATION_1800_START &&
                        param.Id < PDO_COMMUNICATION_1800_END))
                {
                    idx = (int)(param.Id >> 12);
                }
                else if ((param.Id >= PDO_MAPPING_1600_START &&
                                param.Id < PDO_MAPPING_1600_END) ||
                            (param.Id >= PDO_MAPPING_1A00_START &&
                                param.Id < PDO_MAPPING_1A00_END))
                {
                    idx = (int)(param.Id >> 12) - 0x10200 ;
                }
            }

            return idx;
        }

        /// <summary>
        /// True when the id falls in any of the four half-open ranges: communication 0x1400 and
        /// 0x1800, mapping 0x1600 and 0x1A00.
        /// </summary>
        private bool IsPdoParameter(IParameter param)
        {
            if (param.Id >= PDO_COMMUNICATION_1400_START &&
                param.Id < PDO_COMMUNICATION_1400_END)
            {
                return true;
            }
            else if (param.Id >= PDO_MAPPING_1600_START &&
                param.Id < PDO_MAPPING_1600_END)
            {
                return true;
            }
            else if (param.Id >= PDO_COMMUNICATION_1800_START &&
                param.Id < PDO_COMMUNICATION_1800_END)
            {
                return true;
            }
            else if (param.Id >= PDO_MAPPING_1A00_START &&
                param.Id < PDO_MAPPING_1A00_END)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    [TypeGuidAttribute("{F6124E20-9071-4129-9582-B8654AC9FE84}")]
    internal class UpdateModuleDeviceIDFactory : IUpdateDeviceIDProvider
    {
        /// <summary>
        /// Returns defaultID when the stub is a CANopen slave or module and one of its device
        /// properties holds an id that CompareCANopenDeviceID accepts. No match, any other object
        /// or any exception gives null.
        /// </summary>
        public IDeviceIdentification GetTargetDeviceID(int projectHandle, Guid objectGuid, IDeviceIdentification defaultID)
        {
            try
            {
                IMetaObjectStub mo = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
                if (CANHelper.IsCANopenSlave(mo) || CANHelper.IsCANopenModule(mo))
                {
                    foreach (IObjectProperty property in mo.Properties)
                    {
                        if (property is IDeviceProperty && CANHelper.CompareCANopenDeviceID(((IDeviceProperty)property).DeviceIdentification.Id, defaultID.Id))
                        {
                            return defaultID;
                        }
                    }
                }
            }
            catch
            { }

            return null;
        }
    }
}
