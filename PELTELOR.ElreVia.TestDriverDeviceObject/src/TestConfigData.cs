// Missing code of part 261 (not shipped with it), written for this build: reads and writes the models of the steps from the
// step's settings (read for a run: with the test case's input arguments filled in).
using PELTELOR.ElreVia.TestDriverShared.DeviceObject;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverDeviceObject
{
    internal class TestConfigData
    {
        /// <summary>The step's settings.</summary>
        internal readonly TestCaseData data;

        internal TestConfigData(ITestAction action)
            : this(action, null)
        {
        }

        internal TestConfigData(ITestAction action, ITestCaseInputArguments inputArgs)
        {
            data = new TestCaseData(action, inputArgs);
        }

        internal void Load(AddDeviceModel model)
        {
            model.DeviceName = data.ReadString(AddDeviceModel.DEVICE_NAME);
            model.Parent = data.ReadString(AddDeviceModel.PARENT);
            model.Mode = AddDeviceModel.ParseMode(data.ReadString(AddDeviceModel.MODE, AddDeviceModel.MODE_ADD));
            model.InsertPos = data.ReadString(AddDeviceModel.INSERT_POS);
            model.PlugPosText = data.ReadString(AddDeviceModel.PLUG_POS);
            model.DeviceID = data.ReadString(AddDeviceModel.DEVICE_ID);
            model.DeviceTypeText = data.ReadString(AddDeviceModel.DEVICE_TYPE);
            model.ModuleID = data.ReadString(AddDeviceModel.MODULE_ID);
            model.DeviceVersion = data.ReadString(AddDeviceModel.DEVICE_VERSION);
            model.NewestVersion = data.ReadBool(AddDeviceModel.DEVICE_VERSION_NEWEST, false);
        }

        /// <summary>Stores the model; the position of another mode and an empty version or module id are not kept.</summary>
        internal void Save(AddDeviceModel model)
        {
            data.UpdateString(AddDeviceModel.DEVICE_NAME, model.DeviceName ?? string.Empty);
            data.UpdateString(AddDeviceModel.PARENT, model.Parent ?? string.Empty);
            data.UpdateString(AddDeviceModel.MODE, AddDeviceModel.ModeName(model.Mode));
            data.UpdateString(AddDeviceModel.INSERT_POS, model.Mode == AddMode.Insert ? model.InsertPos ?? string.Empty : null);
            data.UpdateString(AddDeviceModel.PLUG_POS, model.Mode == AddMode.Plug ? model.PlugPosText ?? string.Empty : null);
            data.UpdateString(AddDeviceModel.DEVICE_ID, model.DeviceID ?? string.Empty);
            data.UpdateString(AddDeviceModel.DEVICE_TYPE, model.DeviceTypeText ?? string.Empty);
            data.UpdateString(AddDeviceModel.MODULE_ID, string.IsNullOrEmpty(model.ModuleID) ? null : model.ModuleID);
            data.UpdateBool(AddDeviceModel.DEVICE_VERSION_NEWEST, model.NewestVersion);
            data.UpdateString(AddDeviceModel.DEVICE_VERSION, model.NewestVersion || string.IsNullOrEmpty(model.DeviceVersion) ? null : model.DeviceVersion);
        }

        internal UpdateDeviceModel LoadUpdateDeviceConfig()
        {
            var model = new UpdateDeviceModel();
            model.DeviceName = data.ReadString(UpdateDeviceModel.DEVICE_NAME);
            model.DeviceTypeText = data.ReadString(UpdateDeviceModel.DEVICE_TYPE);
            model.DeviceID = data.ReadString(UpdateDeviceModel.DEVICE_ID);
            model.ModuleID = data.ReadString(UpdateDeviceModel.MODULE_ID);
            model.DeviceVersion = data.ReadString(UpdateDeviceModel.DEVICE_VERSION);
            model.NewestVersion = data.ReadBool(UpdateDeviceModel.DEVICE_VERSION_NEWEST, false);
            return model;
        }

        internal void SaveUpdateDeviceConfig(UpdateDeviceModel model)
        {
            data.UpdateString(UpdateDeviceModel.DEVICE_NAME, model.DeviceName ?? string.Empty);
            data.UpdateString(UpdateDeviceModel.DEVICE_TYPE, model.DeviceTypeText ?? string.Empty);
            data.UpdateString(UpdateDeviceModel.DEVICE_ID, model.DeviceID ?? string.Empty);
            data.UpdateString(UpdateDeviceModel.MODULE_ID, string.IsNullOrEmpty(model.ModuleID) ? null : model.ModuleID);
            data.UpdateBool(UpdateDeviceModel.DEVICE_VERSION_NEWEST, model.NewestVersion);
            data.UpdateString(UpdateDeviceModel.DEVICE_VERSION, model.NewestVersion ? null : model.DeviceVersion ?? string.Empty);
        }

        /// <summary>
        /// The target of the device: a target address, else a target name (or this machine's PLC with its instance number).
        /// The certificate of the target is handled as stored (not accepted automatically without a setting).
        /// </summary>
        internal DeviceCommunicationModel LoadDeviceCommunicationConfig()
        {
            var model = new DeviceCommunicationModel();
            model.DeviceName = data.ReadString(DeviceCommunicationModel.DEVICE_NAME);
            model.GatewayName = data.ReadString(DeviceCommunicationModel.GATEWAY_NAME);
            model.TargetAddress = data.ReadString(DeviceCommunicationModel.TARGET_ADDRESS);
            model.TargetName = data.ReadString(DeviceCommunicationModel.TARGET_NAME);
            model.SetLocalPlc = data.ReadBool(DeviceCommunicationModel.LOCAL_PLC, false);
            model.SetByAddress = !model.SetLocalPlc && !string.IsNullOrEmpty(model.TargetAddress);
            model.SetByName = !model.SetLocalPlc && !model.SetByAddress && !string.IsNullOrEmpty(model.TargetName);
            model.InstanceNumber = data.ReadInt(DeviceCommunicationModel.INSTANCE_NUMBER, model.SetLocalPlc ? 1 : 0);
            model.CertificateHandling = new CertificateHandling(data.ReadInt(DeviceCommunicationModel.CERTIFICATE_HANDLING, (int)CertificateHandling.DEFAULT_HANDLING_MODE));
            model.DeviceID = data.ReadString(DeviceCommunicationModel.DEVICE_ID);
            return model;
        }

        /// <summary>The login credentials of the step (their placeholders are filled in where they are used); the device is the communication's.</summary>
        internal DeviceCredentialsModel LoadDeviceCredentialsConfig(ITestAction action, DeviceCommunicationModel communication)
        {
            DeviceCredentialsModel model = LoadDeviceCredentialsConfig(action, true);
            model.DeviceName = communication.DeviceName;
            return model;
        }

        /// <summary>
        /// The login credentials as stored (without filling in placeholders). They count as set (IsInitialized) once the step
        /// has the setting UseCredentials.
        /// </summary>
        internal DeviceCredentialsModel LoadDeviceCredentialsConfig(ITestAction action, bool bDeviceNameDefinedByFirstPage)
        {
            var raw = new TestCaseData(action);
            var model = new DeviceCredentialsModel(bDeviceNameDefinedByFirstPage);
            model.IsInitialized = raw.Exists(DeviceCredentialsModel.CFG_CREDENTIALS_SUBPPAGE_USE);
            model.UseCredentials = raw.ReadBool(DeviceCredentialsModel.CFG_CREDENTIALS_SUBPPAGE_USE, false);
            model.LoginCredentialsScope = raw.ReadString(DeviceCredentialsModel.CFG_LOGIN_CREDENTIALS_SCOPE, DeviceCredentialsModel.CFG_LOGIN_CREDENTIALS_SCOPE_DEFAULT);
            model.DeviceName = raw.ReadString(DeviceCredentialsModel.DEVICE_NAME);
            model.LoginUsername = raw.ReadString(DeviceCredentialsModel.CFG_LOGIN_USERNAME);
            model.LoginPassword = raw.ReadString(DeviceCredentialsModel.CFG_LOGIN_PASSWORD);
            return model;
        }
    }
}
