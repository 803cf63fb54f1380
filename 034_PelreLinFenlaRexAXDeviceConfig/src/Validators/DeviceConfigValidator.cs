/*
 * Runs the configured after-compile rules for every device type, because GetMatch returns Common.
 * For an enabled, included device, it loads the associations registered for the AfterCompile
 * trigger. For each target operation it then asks DeviceAssociationHandler for a handler, and that
 * handler validates the device. Findings are reported only through result, since
 * ValidateAfterCompile always returns true.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PelreLin.FenlaRex.Core.Interface;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.AXDeviceConfig.ConfigData;
using PelreLin.FenlaRex.AXDeviceConfig.ConfigHandlers;
using PelreLin.FenlaRex.AXDeviceConfig.Itf;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.ConfigHandlers;
using PelreLin.FenlaRex.Core.Utilities;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.AXDeviceConfig.Validators
{
    [TypeGuid("{D5694B2C-7F69-401B-B481-CB4E277A7F28}")]
    public class DeviceConfigValidator : CompileValidatorBase
    {
        public override MatchCode GetMatch(IDeviceIdentification id)
        {
            return MatchCode.Common;
        }

        public override bool ValidateAfterCompile(PELTELOR.ElreVia.DeviceObject.IDeviceObject deviceObj, IValidationResult result)
        {
            // Disabled or excluded devices are skipped entirely and pass.
            if (deviceObj == null || deviceObj.Disable || deviceObj.Exclude)
            {
                return true;
            }

            IEnumerable<IDeviceAssociation> dataList = DeviceConfigData.Instance().GetAssociationList(deviceObj as IDeviceObject16, TriggerEventType.AfterCompile);

            // Each element is cast to DeviceAssociation, so the list is expected to hold only that
            // type.
            foreach (DeviceAssociation data in dataList)
            {
                DoValidate(data, deviceObj, result);
            }

            return true;
        }

        private void DoValidate(IDeviceAssociation deviceAssociation, IDeviceObject deviceObj, IValidationResult result)
        {
            foreach (IConfigOperation operation in deviceAssociation.TargetOperations)
            {
                // Operations without a handler for this device are skipped without a message.
                IDeviceConfigHandler configHandler = DeviceAssociationHandler.GetConfigHandler(operation, deviceObj as IDeviceObject16);
                if (configHandler != null)
                {
                    configHandler.Validate(deviceObj as IDeviceObject16, operation, result);
                }
            }
        }
    }
}
