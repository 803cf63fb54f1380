/*
 * Reports EtherCAT target devices that share an address by comparing every pair, with addresses
 * read as integers. Each message's device label joins the address with a base type name looked up
 * through a replaceable config data matcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.FenlaRex.ParamBackupRestore
{
    class EtherCATDeviceValidator : IEtherCATDeviceValidator
    {
        private IConfigDataMatcher _configDataMatcher;

        public IList<IMessage> Validate(IList<IECATTargetDevice> targetDevices)
        {
            var messages = new List<IMessage>();
            if (targetDevices == null)
            {
                return messages;
            }

            // Each pair i<j is compared once. Three devices at one address therefore yield
            // messages for pairs (0,1), (0,2) and (1,2), each raised against the earlier device's
            // instance id.
            for (int indexOuter = 0; indexOuter < targetDevices.Count() - 1; indexOuter++)
            {
                for (int indexInner = indexOuter + 1; indexInner < targetDevices.Count(); indexInner++)
                {
                    // ParseEtherCATAddress turns unparsable text into 0, so two unreadable
                    // addresses compare as equal.
                    if (Utility.ParseEtherCATAddress(targetDevices[indexOuter].Address) == Utility.ParseEtherCATAddress(targetDevices[indexInner].Address))
                    {
                        var deviceName = ConfigureDataMatcher.GetBaseType(targetDevices[indexOuter].VendorId, targetDevices[indexOuter].ProductCode);
                        var device = targetDevices[indexOuter].Address + " (" + deviceName + ")";
                        var errorMsg = string.Format(Resources.MULTIPLE_DEVICE_SAME_ADDRESS, targetDevices[indexOuter].Address);
                        var message = new Message(targetDevices[indexOuter].InstanceId, Severity.Error, errorMsg, device);
                        messages.Add(message);
                    }
                }
            }
            return messages;
        }

        /// <summary>
        /// Falls back to the shared ConfigDataMatcher.Instance while no matcher is assigned;
        /// assigning null restores that fallback.
        /// </summary>
        public IConfigDataMatcher ConfigureDataMatcher
        {
            get { return _configDataMatcher ?? ConfigDataMatcher.Instance; }
            set { _configDataMatcher = value; }
        }
    }
}
