/*
 * Carries retain settings over when a controller device is updated to another device.
 * HandleAfterUpdate first checks through DoPreCheck that both the original and the new device are
 * handled by RetainSettingDDFWrapper. If they are, DoConvert copies the retain mode and then the
 * start address onto the new controller. It then saves the controller object.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.PropertyControls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Devices.Interface;
using PelreLin.FenlaRex.RetainSetting.DDFWrapper;
using PelreLin.FenlaRex.RetainSetting.ViewModel;
using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.CommonUtilities;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.RetainSetting
{
    [TypeGuid("{D5C57E3D-7BC8-476A-A189-28F457FEAE8D}")]
    public class RetainSettingsUpdater : IDeviceUpdater
    {
        public DeviceCategory Category => DeviceCategory.Controller;

        public void HandleAfterUpdate(IDeviceUpdate deviceUpdate)
        {
            if (!DoPreCheck( deviceUpdate, out var originalWrapper, out var newWrapper))
            {
                return;
            }
            
            DoConvert(deviceUpdate, originalWrapper, newWrapper);
        }

        /// <summary>
        /// Copies the original retain mode if the two modes differ. It stops there when that mode
        /// is RetainVar. Otherwise it keeps the original start address if it lies within the new
        /// device's default start and current end, inclusive, and falls back to the new default
        /// start if not. For example, 100 within 0 to 4095 is kept, while 5000 becomes 0.
        /// </summary>
        private void DoConvert(IDeviceUpdate deviceUpdate, RetainSettingDDFWrapper originalWrapper, RetainSettingDDFWrapper newWrapper)
        {
            var newController = deviceUpdate.Node.GetObject(true) as IDeviceObject5;
            if (newController == null)
            {
                return;
            }

            bool dirty = false;
            try
            {
                RetainMode? orgRetainMode = originalWrapper.GetRetainMemoryMode(deviceUpdate.OriginalDeviceObject);
                RetainMode? newRetainMode = newWrapper.GetRetainMemoryMode(newController);
                // The mode is written only when both devices report one; the original mode is
                // stored as its integer value in text form.
                if (orgRetainMode.HasValue && newRetainMode.HasValue
                    && !orgRetainMode.Value.Equals(newRetainMode))
                {
                    newWrapper.SetValue(newController, newWrapper.RetainMode, ((int)orgRetainMode.Value).ToString());
                    dirty = true;
                    if (orgRetainMode.Value.Equals(RetainMode.RetainVar))
                    {
                        // Returning here still runs the finally block, so the changed mode is
                        // saved.
                        return;
                    }
                }

                // The original end address is read but does not take part in the range check
                // below.
                uint curStartAddress = originalWrapper.GetStartAddress(deviceUpdate.OriginalDeviceObject);
                uint curEndAddress = originalWrapper.GetEndAddress(deviceUpdate.OriginalDeviceObject);

                var newStartAddressDef = newWrapper.GetStartAddressDefaultValue(newController);
                var newEndAddressDef = newWrapper.GetEndAddress(newController);
                if (curStartAddress >= newStartAddressDef && curStartAddress <= newEndAddressDef)
                {
                    newWrapper.SetStartAddress(newController, curStartAddress);
                    dirty = true;
                }
                else
                {
                    newWrapper.SetStartAddress(newController, newStartAddressDef);
                    dirty = true;
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged by message only, and the finally block still saves
                // whatever was set before it.
                APEnvironment.LogWrapper.Error(this.ToTypeFullName(), ex.Message, null);
            }
            finally
            {
                // The controller object is stored with the dirty flag and the first open editor
                // for it, if there is one.
                var editors = APEnvironment.Engine.EditorManager.GetEditors(newController.MetaObject);
                PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.SetObject(newController.MetaObject, dirty, editors?.FirstOrDefault());
            }
        }

        /// <summary>
        /// Both wrappers are created only after the original object and the new node's object are
        /// known to exist. Each must recognise its own device id, old or new, before any conversion
        /// runs.
        /// </summary>
        private bool DoPreCheck(IDeviceUpdate deviceUpdate, out RetainSettingDDFWrapper originalWrapper, out RetainSettingDDFWrapper newWrapper)
        {
            originalWrapper = null;
            newWrapper = null;
            if (deviceUpdate.OriginalDeviceObject == null)
            {
                return false;
            }
            var newController = deviceUpdate.Node.GetObject(false) as IDeviceObject5;
            if (newController == null)
            {
                return false;
            }
            originalWrapper = new RetainSettingDDFWrapper(deviceUpdate.OriginalDeviceObject);
            newWrapper = new RetainSettingDDFWrapper(newController);

            return originalWrapper != null && originalWrapper.IsTargetDevice(deviceUpdate.OldDeviceId) &&
                   newWrapper != null && newWrapper.IsTargetDevice(deviceUpdate.NewDeviceId);
        }
    }
}
