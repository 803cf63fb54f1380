/*
 * Reads the EtherCAT topology from a connected controller through a fixed sequence of shell
 * commands and turns the reported slaves into target devices. Generate connects, obtains an access
 * code, checks firmware and controller DDF versions, and then queries the EtherCAT condition. The
 * first step that reports a message with severity at or below Warning shows a message box and
 * makes Generate return false. The owner window is kept in a field so that the helper methods can
 * parent their message boxes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.CommonUtilities.StateMachine;
using PelreLin.FenlaRex.Core.Interface.Services;

namespace PelreLin.FenlaRex.ParamBackupRestore
{
    [TypeGuid("{E4FC194C-B4C8-4558-AAB1-74666628CD0A}")]
    class OnlineTopologyGenerator : ITargetDeviceGenerator
    {
        private readonly AccessCodeShellCmd _accessCodeShellCmd = new AccessCodeShellCmd();
        private readonly FirmwareVersionShellCmd _firmwareVersionShellCmd = new FirmwareVersionShellCmd();
        private readonly ControllerDDFVersionShellCmd _controllerDDFVersionShellCmd = new ControllerDDFVersionShellCmd();
        private readonly OnlineTopologyShellCmd _onlineTopologyShellCmd = new OnlineTopologyShellCmd();

        private Window _owner;

        public bool Generate(Window owner, IOnlineDevice22 onlineDevice, Func<String, String, Boolean> IsValidSlaveDevice, out IEnumerable<ITargetDevice> targetDevices)
        {
            // Assigned first so callers receive a non-null, empty sequence even when false is
            // returned.
            targetDevices = new List<ITargetDevice>();
            _owner = owner;

            //0. Connect
            var sCmdExecutor = GetShellCmdExecutor(onlineDevice);
            if (sCmdExecutor == null)
            {
                return false;
            }

            //1. acquire access code
            string accessCode;
            var variables = _accessCodeShellCmd.GetAccessCode(sCmdExecutor, out accessCode);
            // Severity is compared with <=, so Warning and every severity ordered before it count
            // as failure. The box shows the text of the first entry in the list.
            if (variables.Any(variable => variable is IMessage && ((IMessage)variable).Severity <= Severity.Warning))
            {
                MessageBox.Show(_owner, ((IMessage)variables[0]).Text, Resources.PRODUCT_NAME, MessageBoxButton.OK, MessageBoxImage.Error);
                // This failure path sits before the try block, so it closes the connection itself
                // instead of going through Release.
                sCmdExecutor.Disconnect();
                return false;
            }

            // From here on the finally block resets the access code and disconnects, including
            // when a version check fails and returns false.
            try
            {
                //2. check firmware version
                variables = _firmwareVersionShellCmd.CheckFirmwareVersion(sCmdExecutor, accessCode);
                if (variables.Any(variable => variable is IMessage && ((IMessage)variable).Severity <= Severity.Warning))
                {
                    MessageBox.Show(_owner, ((IMessage)variables[0]).Text, Resources.PRODUCT_NAME, MessageBoxButton.OK, MessageBoxImage.Question);
                    return false;
                }

                //3. check controller ddf version
                variables = _controllerDDFVersionShellCmd.CheckControllerDDFVersion(sCmdExecutor, accessCode);
                if (variables.Any(variable => variable is IMessage && ((IMessage)variable).Severity <= Severity.Warning))
                {
                    MessageBox.Show(_owner, ((IMessage)variables[0]).Text, Resources.PRODUCT_NAME, MessageBoxButton.OK, MessageBoxImage.Question);
                    return false;
                }

                //4. get EtherCAT online device info
                IList<EtherCATOnlineDevice> onlineDevices;
                variables = _onlineTopologyShellCmd.CheckEtherCATCondition(sCmdExecutor, accessCode, out onlineDevices);
                if (variables.Any(variable => variable is IMessage && ((IMessage)variable).Severity <= Severity.Warning))
                {
                    MessageBox.Show(_owner, ((IMessage)variables[0]).Text, Resources.PRODUCT_NAME, MessageBoxButton.OK, MessageBoxImage.Question);
                    return false;
                }

                // Reached only when all four checks pass; the filter callback decides which
                // reported slaves are kept.
                targetDevices = GenerateTargetDevices(onlineDevices, IsValidSlaveDevice);

            }
            finally
            {
                Release(sCmdExecutor, accessCode);
            }
            return true;
        }

        /// <summary>
        /// Connect reports problems as an error string. A non-empty string is shown to the user and
        /// null is returned, which makes Generate stop.
        /// </summary>
        private IPlcShellCmdExecutor GetShellCmdExecutor(IOnlineDevice22 onlineDevice)
        {
            IPlcShellCmdExecutor sCmdExecutor = new PlcShellCmdExecutor();
            var error = sCmdExecutor.Connect(onlineDevice);
            if (!string.IsNullOrEmpty(error))
            {
                MessageBox.Show(_owner, error, Resources.PRODUCT_NAME, MessageBoxButton.OK, MessageBoxImage.Error);
                return null;
            }
            return sCmdExecutor;
        }

        /// <summary>
        /// A failure while resetting the access code is logged and swallowed, so Disconnect in the
        /// finally block still runs.
        /// </summary>
        private void Release(IPlcShellCmdExecutor sCmdExecutor, String accessCode)
        {
            try
            {
                _accessCodeShellCmd.ResetAccessCode(sCmdExecutor, accessCode);
            }
            catch (Exception e)
            {
                LogWrapper.Error(this.ToTypeFullName(), e.Message, e, null);
            }
            finally
            {
                sCmdExecutor.Disconnect();
            }
        }


        private List<ITargetDevice> GenerateTargetDevices(IList<EtherCATOnlineDevice> onlineDevices, Func<String, String, Boolean> IsValidSlaveDevice)
        {
            var targetDevices = new List<ITargetDevice>();

            if (onlineDevices == null || !onlineDevices.Any())
            {
                return targetDevices;
            }
            // An exception on one device is logged and ends the loop, so the devices added before
            // it are returned and the rest are dropped.
            try
            {
                foreach (var onlineDevice in onlineDevices)
                {
                    // Product codes are left-padded to eight characters before filtering; for
                    // example, "1A2B" becomes "00001A2B".
                    var productCode = onlineDevice.ProductCode.PadLeft(8, '0');
                    if (!IsValidSlaveDevice(onlineDevice.VendorId, productCode))
                    {
                        continue;
                    }
                    // The address arrives as hexadecimal text and is stored as zero-padded decimal
                    // text. "3E9" parses to 1001 and stays "1001", while "A" gives 10 and becomes
                    // "0010".
                    var address = Convert.ToInt32(onlineDevice.Address, 16);
                    var addressString = address.ToString().PadLeft(4, '0');
                    
					var newTargetDevice = new ECATTargetDevice(onlineDevice.VendorId, productCode, addressString.ToString());
                    targetDevices.Add(newTargetDevice);
                }
            }
            catch (Exception e)
            {
                LogWrapper.Error(this.ToTypeFullName(), e.Message, e, null);
            }

            return targetDevices;
        }


        /// <summary>
        /// Resolves the log wrapper from APEnvironment on every access.
        /// </summary>
        protected ILogWrapper LogWrapper
        {
            get { return APEnvironment.LogWrapper; }
        }

    }
}
