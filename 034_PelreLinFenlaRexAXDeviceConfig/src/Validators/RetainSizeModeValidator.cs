/*
 * Before login to an AX8 Linux series controller, compares the retain size mode stored in the
 * project with the mode read from the controller. The check is skipped when the project lacks the
 * setting, when the firmware is older than MIN_VER, or when the controller returns no value. On a
 * mismatch a modal dialog asks the user what to do. Yes writes the mode to the controller and
 * reports that a reboot is needed. No reports the mismatch. Either answer blocks login.
 */
using System;
using System.Windows.Interop;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.AXDeviceConfig.Resources;
using PelreLin.FenlaRex.AXDeviceConfig.SystemSettings;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.Constants;

namespace PelreLin.FenlaRex.AXDeviceConfig.Validators
{
    [TypeGuid("{A97A3635-5876-4551-BE67-3CE0E9DD1E90}")]
    internal class RetainSizeModeValidator : IBeforeLogInValidator, IValidator
    {
        /// <summary>
        /// Firmware below this version is treated as lacking retain size mode, so validation
        /// passes.
        /// </summary>
        private const string MIN_VER = "1.0.4.15";
        public MatchCode GetMatch(IDeviceIdentification id)
        {
            // It's hard to set project's device info, so we use device omponent to check it
            if (APEnvironment.DeviceTypeHelper.IsSameDevice(id, DeviceTypeConstants.AX8_LINUX_DEVICE_SERIES))
                return MatchCode.Common;

            return MatchCode.Unknown;
        }

        public bool ValidateBeforeLogIn(IDeviceObject controllerObj, Guid appGuid, IValidationResult result)
        {
            var systemCmdService = new InternalShellCmdService(controllerObj);

            // -1 marks a project without the retain size setting.
            var projectValue = systemCmdService.ReadRetainSizeValueFromProject(controllerObj);

            // ignore this validation if the project does not have the node
            if (projectValue == -1)
                return true;
            
            // read the value from controller, if the controller does not support retain size mode
            // then ignore the validation
            Version fwVer;
            systemCmdService.GetFWVersion(out fwVer);
            if(fwVer < new Version(MIN_VER))
                return true;

            var controllerValue = systemCmdService.ReadRetainSizeModeFromController();

            // The project's integer is cast to RetainSizeMode for comparison. A controller that
            // returns no value passes.
            if (controllerValue.HasValue && controllerValue != (RetainSizeMode)projectValue)
            {
                var view = new RetainSizeModeValidatorDialog();
                var vm = new RetainSizeModeValidatorVM(view, controllerValue);
                view.DataContext = vm;
                // Owning the dialog by the main frame window keeps it modal above that window.
                new WindowInteropHelper(view).Owner = SystemInstances.FrameForm.Handle;
                var dialogResult = view.ShowDialog();

                // yes - write the retain size mode to the controller and ask for a reboot
                // no - report the mismatch
                if (dialogResult.HasValue && dialogResult.Value)
                {
                    systemCmdService.WriteRetainSizeModeToController(false);
                    // An error is added to the result even after a successful write, which stops
                    // login until the device is rebooted. An information entry is also logged
                    // against the controller object.
                    result.AddMessage(APEnvironment.MessageFactory.Create(Severity.Error,
                        Resource.REBOOT_DEVICE, appGuid));

                    APEnvironment.MsgStorage.AddMessage(APEnvironment.DevicesMsgCategory,
                        APEnvironment.MessageFactory.Create(Severity.Information, Resource.REBOOT_DEVICE, controllerObj.MetaObject.ObjectGuid));
                }
                else
                {
                    result.AddMessage(APEnvironment.MessageFactory.Create(Severity.Error,
                        Resource.RETAIN_SIZE_MODE_MISMATCH, appGuid));
                    APEnvironment.MsgStorage.AddMessage(APEnvironment.DevicesMsgCategory,
                        APEnvironment.MessageFactory.Create(Severity.Information, Resource.RETAIN_SIZE_MODE_MISMATCH, controllerObj.MetaObject.ObjectGuid));
                }
                // Both answers return false, so login never proceeds while a mismatch exists.
                return false;
            }
            
            return true;
        }
    }
}
