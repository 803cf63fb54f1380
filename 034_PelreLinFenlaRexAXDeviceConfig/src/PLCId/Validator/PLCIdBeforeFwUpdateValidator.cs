using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Online;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.Validator;
using PelreLin.FenlaRex.AXDeviceConfig.Resources;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Utilities;
using System;
using System.Windows;
using System.Windows.Interop;
using PelreLin.FenlaRex.Devices.Identification;
using PelreLin.FenlaRex.Devices.Interface;
using PELTELOR.ElreVia.Core.Device;
using PelreLin.FenlaRex.AXDeviceConfig.PLCId.ConfigData;
using PelreLin.FenlaRex.AXDeviceConfig.PLCId.View;
using PelreLin.FenlaRex.AXDeviceConfig.PLCId.ViewModel;
using PelreLin.FenlaRex.CommonUtilities.Utilities.Version;
using PelreLin.FenlaRex.AXDeviceConfig.PLCId.Service;

namespace PelreLin.FenlaRex.AXDeviceConfig.PLCId.Validator
{
    /// <summary>
    /// Validate plc Id when update the fw, which For PLC and HMI/PLC type devices
    /// </summary>
    [TypeGuid("{FC18E7CF-8594-4263-A891-7E2A59F1DFE1}")]
    class PLCIdBeforeFwUpdateValidator : IBeforeFwUpdateValidator
    {
        /// <summary>
        /// check the validator whether support the device id or not
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public MatchCode GetMatch(IDeviceIdentification id)
        {
            if (!GetService().CanFindDevice(id)) return MatchCode.Unknown;
            return MatchCode.Device;
        }

        /// <summary>
        /// Validate while fw update, it has two type of prompt window, one is the PLC or HMI/PLC has plc id,
        /// while different devices connect to the PC, different validator will pop up different prompt window, and 
        /// only when user enter correct plc id this prompt window will return true.
        /// </summary>
        /// <param name="stGateway"></param>
        /// <param name="deviceAddress"></param>
        /// <param name="id"></param>
        /// <param name="targetDeviceId"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public bool ValidateBeforeFwUpdate(string stGateway, IDeviceAddress deviceAddress, IDiaDeviceIdentification id, IDiaDeviceIdentification targetDeviceId, IValidationResult result)
        {

            try
            {
                // A target device the service can find has its own check, so the update passes
                // here without a prompt.
                if (GetService().CanFindDevice(targetDeviceId)) return true;

                var onlineDevice = GetService().GetOnlineDevice(GetOnlineManager(), stGateway, deviceAddress, id);

                bool isSupported;
                // IsExist returns a code that is cast to FailedType; isSupported is read only when
                // that code is None.
                var failedType = (FailedType)GetService().IsExist(onlineDevice, out isSupported);
                // A device that reports no support for the code feature lets the update go ahead.
                if (failedType == FailedType.NotSupported)
                {
                    return true;
                }

                // Any other failure blocks the update with no message added here to the result.
                if (!FailedType.None.Equals(failedType))
                    return false;
                //user can't modify plcid if not set the id	
                if (!isSupported) return true;

                //verify plcid
                string msg;
                // Only a confirmed dialog lets the update proceed; a cancelled or closed dialog
                // returns false with an error message.
                if (!ValidateId(onlineDevice, id, out msg))
                {
                    GetValidationHelper().AddMessage(result, PELTELOR.ElreVia.Core.Messages.Severity.Error, msg);
                    return false;
                }
                return true;
            }
            catch (PLCIdException e)
            {
                GetValidationHelper().AddMessage(result, PELTELOR.ElreVia.Core.Messages.Severity.Error, e.Message);
                return false;
            }
        }

        /// <summary>
        /// The getters are virtual so tests can substitute the service, helper and online manager.
        /// </summary>
        protected virtual IPLCIdService GetService()
        {
            return PLCIdService.Instance;
        }

        protected virtual IValidationHelper GetValidationHelper()
        {
            return APEnvironment.ValidationHelper;
        }

        protected virtual IOnlineManager14 GetOnlineManager()
        {
            return APEnvironment.OnlineMgr;
        }

        protected virtual bool ValidateId(IOnlineDevice22 onlineDevice, IDiaDeviceIdentification deviceId,
            out string msg)
        {
            msg = string.Empty;
            var crentialdiag = new VerifyIdDialog();
            var vm = new VerifyIdDlgVm(onlineDevice, deviceId);
            crentialdiag.DataContext = vm;
            var intr = new WindowInteropHelper(crentialdiag);
            // Owning the dialog by the main frame handle keeps it modal over the host window and
            // in front of it.
            intr.Owner = SystemInstances.FrameForm.Handle;

            var ret = crentialdiag.ShowDialog();
            // ShowDialog returns null or false when the window is closed without a positive
            // DialogResult; both count as failure.
            if (ret == null || ret == false)
            {
                msg = Resource.PLC_ID_VERIFY_FAILED;
            }

            return ret == true;
        }

        protected virtual ConfigDataMatcher GetConfigDataMatcher()
        {
            return ConfigDataMatcher.Instance;
        }
    }
}
