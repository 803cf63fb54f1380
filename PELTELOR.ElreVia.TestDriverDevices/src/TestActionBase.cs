// Missing code of part 247 (the device test driver's shared action helpers; not shipped with it), written for this build
// with only the members its actions and pages call.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TestDriverShared.DeviceObject;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using SharedUtil = PELTELOR.ElreVia.TestDriverShared.DeviceObject.Util;

namespace PELTELOR.ElreVia.TestDriverDevices
{
    /// <summary>
    /// What the device actions share: the open project, objects found by their dotted path in it, the device
    /// identification of a step (DeviceType, DeviceID, ModuleID, Version or NewestVersion) checked against the device
    /// repository, and the parameter of a device or connector a step names (IsDeviceParameter, ConnectorID, ParamID,
    /// SubElementID).
    /// </summary>
    internal static class TestActionBase
    {
        internal const string CFG_DEVICE_ID = "DeviceID";
        internal const string CFG_DEVICE_TYPE = "DeviceType";
        internal const string CFG_MODULE_ID = "ModuleID";
        internal const string CFG_VERSION = "Version";
        internal const string CFG_NEWEST_VERSION = "NewestVersion";

        /// <summary>The primary project; a step needs one.</summary>
        internal static IProject CheckProjectLoaded()
        {
            IProject project = APEnvironment.Engine.Projects.PrimaryProject;
            if (project == null)
                throw new TestPreconditionsException(Strings.Error_NoPrimaryProject);
            return project;
        }

        internal static IMetaObjectStub GetMetaStubFromPath(string stPath)
        {
            CheckProjectLoaded();
            return SharedUtil.GetMetaStubFromPath(stPath);
        }

        internal static IMetaObject GetMetaFromPath(string stPath)
        {
            CheckProjectLoaded();
            return SharedUtil.GetMetaFromPath(stPath);
        }

        internal static IDeviceObject2 GetDeviceFromPath(string stPath)
        {
            return SharedUtil.GetDeviceFromPath(stPath);
        }

        /// <summary>
        /// The device or connector at the dotted path; null when there is none. With <paramref name="bToModify"/> the
        /// object is the project's own, open for changes: the caller stores it back (SetObject).
        /// </summary>
        internal static IObject GetDeviceOrConnectorFromPath(string stPath, bool bToModify)
        {
            if (!bToModify)
                return SharedUtil.GetDeviceOrConnectorFromPath(stPath);
            IMetaObject metaObject = SharedUtil.GetMetaFromPath(stPath);
            if (metaObject == null || !(metaObject.Object is IDeviceObject || metaObject.Object is IConnector))
                return null;
            IMetaObject toModify = APEnvironment.ObjectMgr.GetObjectToModify(metaObject.ProjectHandle, metaObject.ObjectGuid);
            return toModify == null ? null : toModify.Object;
        }

        /// <summary>
        /// The position of the child named <paramref name="stChildName"/> among the sub objects of the parent, counting
        /// every sub object; -1 when no device or connector of that name is below the parent.
        /// </summary>
        internal static int GetChildIndex(IMetaObjectStub parent, string stParentPath, string stChildName)
        {
            if (parent == null || string.IsNullOrEmpty(stChildName))
                return -1;
            Guid[] children = parent.SubObjectGuids;
            for (int i = 0; i < children.Length; i++)
            {
                IMetaObjectStub child = APEnvironment.ObjectMgr.GetMetaObjectStub(parent.ProjectHandle, children[i]);
                if (child != null && child.Name == stChildName && ObjectValidators.IsDeviceObject(child))
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Reads the device identification of the step. The device repository must hold a description of it: with
        /// NewestVersion (or no version) the newest one, else the one of that version. <paramref name="stVersion"/> is
        /// the version of the description found.
        /// </summary>
        internal static void GetAndCheckDeviceIdentificationFromConfig(ITestAction action, ITestCaseInputArguments inputArgs,
            out string stDeviceId, out int nDeviceType, out string stModuleId, out string stVersion)
        {
            ITestConfigurationHelper2 helper = APEnvironment.TestConfigurationHelper;
            stDeviceId = helper.GetStringParameterValue(action, CFG_DEVICE_ID, true, inputArgs);
            string stType = helper.GetStringParameterValue(action, CFG_DEVICE_TYPE, true, inputArgs);
            if (!ConvertIEC.TryParseNumeric(stType, out nDeviceType))
                throw new TestActionConfigurationEntryException(string.Format(Strings.Error_ValueIsNotAValidDeviceIdOrDeviceType, stType), CFG_DEVICE_TYPE);
            stModuleId = helper.GetOptionalStringParameterValue(action, CFG_MODULE_ID, inputArgs);
            bool bNewest = helper.GetOptionalBoolParameterValue(action, CFG_NEWEST_VERSION, inputArgs);
            string stWantedVersion = bNewest ? null : helper.GetOptionalStringParameterValue(action, CFG_VERSION, inputArgs);

            bool bFoundType, bFoundId, bFoundModule, bFoundVersion;
            IDeviceDescription description = SharedUtil.FindDeviceDescription(nDeviceType, stDeviceId, stModuleId, stWantedVersion,
                out bFoundType, out bFoundId, out bFoundModule, out bFoundVersion);
            if (description == null)
            {
                var missing = new List<string>();
                if (!bFoundType)
                    missing.Add(CFG_DEVICE_TYPE + " " + nDeviceType);
                if (!bFoundId)
                    missing.Add(CFG_DEVICE_ID + " " + stDeviceId);
                if (!bFoundModule)
                    missing.Add(CFG_MODULE_ID + " " + stModuleId);
                if (!bFoundVersion)
                    missing.Add(CFG_VERSION + " " + stWantedVersion);
                string stWhat = missing.Count > 0 ? string.Join(", ", missing) : stDeviceId;
                throw new TestFailedException(Strings.Error_DeviceNotExists, stWhat);
            }
            stVersion = description.DeviceIdentification.Version;
        }

        /// <summary>The checks of the device identification entries of a step (no repository look-up).</summary>
        internal static ICollection<IMessage> ValidateDeviceIdentificationFromConfig(ITestAction action)
        {
            ITestConfigurationHelper2 helper = APEnvironment.TestConfigurationHelper;
            var messages = new List<IMessage>();
            IConfigurationMessage msg;
            if (!helper.ValidateStringParameterValue(action, CFG_DEVICE_ID, true, out msg))
                messages.Add(msg);
            string stType;
            if (!helper.ValidateStringParameterValue(action, CFG_DEVICE_TYPE, true, out stType, out msg))
                messages.Add(msg);
            else if (stType.IndexOfAny(Utilities.BRACKETS) == -1)
            {
                int nType;
                if (!ConvertIEC.TryParseNumeric(stType, out nType))
                    messages.Add(APEnvironment.TestManagerMessageFactory.CreateConfigurationMessage(Severity.Error,
                        string.Format(Strings.Error_ValueIsNotAValidDeviceIdOrDeviceType, stType), CFG_DEVICE_TYPE, stType));
            }
            bool bNewest = false;
            if (action.Configuration.Contains(CFG_NEWEST_VERSION) && !helper.ValidateBoolParameterValue(action, CFG_NEWEST_VERSION, out bNewest, out msg))
                messages.Add(msg);
            if (!bNewest && !helper.ValidateStringParameterValue(action, CFG_VERSION, true, out msg))
                messages.Add(msg);
            if (!helper.ValidateOptionalNonEmptyStringParameterValue(action, CFG_MODULE_ID, out msg))
                messages.Add(msg);
            return messages;
        }

        /// <summary>The checks of the parameter entries of a step: the device, which parameter set, the parameter.</summary>
        internal static ICollection<IMessage> ValidateDeviceParametersFromConfig(ITestAction action)
        {
            ITestConfigurationHelper2 helper = APEnvironment.TestConfigurationHelper;
            var messages = new List<IMessage>();
            IConfigurationMessage msg;
            if (!helper.ValidateStringParameterValue(action, "DevicePath", true, out msg))
                messages.Add(msg);
            bool bDeviceParameter;
            if (!helper.ValidateBoolParameterValue(action, "IsDeviceParameter", out bDeviceParameter, out msg))
                messages.Add(msg);
            else if (!bDeviceParameter && !helper.ValidateIntParameterValue(action, "ConnectorID", true, false, out msg))
                messages.Add(msg);
            if (!helper.ValidateStringParameterValue(action, "ParamID", true, out msg))
                messages.Add(msg);
            if (!helper.ValidateOptionalNonEmptyStringParameterValue(action, "SubElementID", out msg))
                messages.Add(msg);
            return messages;
        }

        /// <summary>
        /// The parameter <paramref name="stParamId"/> (a number) of the device's parameter set, or of the host parameter
        /// set of its connector <paramref name="nConnectorId"/> (an explicit connector: its own); with a sub element id
        /// (dotted for deeper levels) the sub element of it.
        /// </summary>
        internal static IDataElement2 GetDataElement(IObject deviceOrConnector, string stParamId, string stSubElementId, int nConnectorId, bool bDeviceParameter)
        {
            IParameterSet parameterSet = null;
            if (deviceOrConnector is IExplicitConnector)
                parameterSet = ((IExplicitConnector)deviceOrConnector).HostParameterSet;
            else if (deviceOrConnector is IDeviceObject)
            {
                var device = (IDeviceObject)deviceOrConnector;
                if (bDeviceParameter)
                    parameterSet = device.DeviceParameterSet;
                else
                {
                    foreach (IConnector connector in device.Connectors)
                    {
                        if (connector.ConnectorId == nConnectorId)
                        {
                            parameterSet = connector.HostParameterSet;
                            break;
                        }
                    }
                    if (parameterSet == null)
                        throw new TestFailedException(Strings.Error_ConnectorIDWasNotFoundInTheDevice);
                }
            }
            else if (deviceOrConnector is IConnector)
                parameterSet = ((IConnector)deviceOrConnector).HostParameterSet;
            if (parameterSet == null)
                throw new TestFailedException(string.Format(Strings.Error_ObjectAt0HasNoParameterSet, deviceOrConnector.MetaObject == null ? string.Empty : deviceOrConnector.MetaObject.Name));

            long lParamId;
            if (!long.TryParse((stParamId ?? string.Empty).Trim(), out lParamId))
                throw new TestActionConfigurationEntryException(string.Format(Strings.Error_ParameterIdIsNoNumber0, stParamId), "ParamID");
            IParameter parameter = parameterSet.Contains(lParamId) ? parameterSet.GetParameter(lParamId) : null;
            if (parameter == null)
                throw new TestFailedException(Strings.Error_ParameterNotFound0, stParamId);

            IDataElement element = parameter;
            if (!string.IsNullOrEmpty(stSubElementId))
            {
                foreach (string stIdentifier in stSubElementId.Split('.'))
                {
                    if (!element.HasSubElements || !element.SubElements.Contains(stIdentifier))
                        throw new TestFailedException(Strings.Error_ParameterNotFound0, stParamId + "." + stSubElementId);
                    element = element.SubElements[stIdentifier];
                }
            }
            var element2 = element as IDataElement2;
            if (element2 == null)
                throw new TestFailedException(Strings.Error_NotSupported);
            return element2;
        }

        /// <summary>A watch of the data element on the device's controller; the element must allow watching.</summary>
        internal static IOnlineVarRef CreateOnlineRef(IDataElement element)
        {
            var element2 = element as IDataElement2;
            if (element2 == null || !element2.CanWatch)
                throw new TestFailedException(string.Format(Strings.Error_CouldNotCreateWatchForObjectAt0, element == null ? string.Empty : element.VisibleName));
            IOnlineVarRef varRef = element2.CreateWatch();
            if (varRef == null)
                throw new TestFailedException(string.Format(Strings.Error_CouldNotCreateWatchForObjectAt0, element.VisibleName));
            return varRef;
        }
    }
}
