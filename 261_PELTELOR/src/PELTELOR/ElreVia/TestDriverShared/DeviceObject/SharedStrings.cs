/*
 * Exposes texts from the Strings class of the editor pages as static read-only properties, so
 * device-communication code reads them from one class. Each getter reads Strings again on every
 * access; nothing is cached here.
 */
using PELTELOR.ElreVia.TestDriverDeviceObject.EditorPages;

namespace PELTELOR.ElreVia.TestDriverShared.DeviceObject
{ 
	/// <summary>
	/// Holds no state, and every member is a static pass-through getter.
	/// </summary>
	internal class SharedStrings
    {
        /// <summary>
        /// The three Value_Certificate_* properties return the texts for the certificate acceptance
        /// choices.
        /// </summary>
        public static string Value_Certificate_DontAcceptAutomatically
        {
            get { return Strings.Value_Certificate_DontAcceptAutomatically; }
        }
        public static string Value_Certificate_ConnectAndAcceptAtOnce
        {
            get { return Strings.Value_Certificate_ConnectAndAcceptAtOnce; }
        }
        public static string Value_Certificate_AcceptWithNextConnection
        {
            get { return Strings.Value_Certificate_AcceptWithNextConnection; }
        }
        /// <summary>
        /// Formatted with the device name when a device path cannot be resolved.
        /// </summary>
        public static string Error_DeviceNotExists
        {
            get { return Strings.Error_DeviceNotExists; }
        }
        public static string Error_UnableToAutoAcceptPlcServerCert
        {
            get { return Strings.Error_UnableToAutoAcceptPlcServerCert; }
        }
        public static string Error_ConnectingToDevice01
        {
            get { return Strings.Error_ConnectingToDevice01; }
        }
        public static string Report_CertificateFor_0_WithThumbprint_1_Installed
        {
            get { return Strings.Report_CertificateFor_0_WithThumbprint_1_Installed; }
        }
        public static string Report_CertificateFor_0_WithThumbprint_1_Removed
        {
            get { return Strings.Report_CertificateFor_0_WithThumbprint_1_Removed; }
        }
        public static string Error_FailedToUninstallCertificateFor_0_WithThumbprint_1
        {
            get { return Strings.Error_FailedToUninstallCertificateFor_0_WithThumbprint_1; }
        }
    
        /// <summary>
        /// Given to TestFailedException together with the device name as its argument.
        /// </summary>
        public static string Error_Device0DoesNotAllowDirectCommunication
        {
            get { return Strings.Error_Device0DoesNotAllowDirectCommunication; }
        }
        /// <summary>
        /// Given to TestFailedException together with the target name and the number of instances
        /// found.
        /// </summary>
        public static string Error_NotEnoughInstancesFoundWithTheTargetname0Only1Instances
        {
            get { return Strings.Error_NotEnoughInstancesFoundWithTheTargetname0Only1Instances; }
        }
        public static string Error_GatewayNotExists
        {
            get { return Strings.Error_GatewayNotExists; }
        }
        public static string Error_ScanningForDevices
        {
            get { return Strings.Error_ScanningForDevices; }
        }     
        /// <summary>
        /// Formatted with the requested mode's name.
        /// </summary>
        public static string Error_UnsupportedDeviceTrackingMode
        {
            get { return Strings.Error_UnsupportedDeviceTrackingMode; }
        }
        /// <summary>
        /// Formatted with three values, in this order: target id, target type and target name.
        /// </summary>
        public static string Error_NoMatchingTargetFoundByIdOrTypeOrName
        {
            get { return Strings.Error_NoMatchingTargetFoundByIdOrTypeOrName; }
        }
        /// <summary>
        /// Formatted with the IP or DNS text, port included.
        /// </summary>
        public static string Error_FailedToRetrieveIpOrDnsSpecfifiedBy
        {
            get { return Strings.Error_FailedToRetrieveIpOrDnsSpecfifiedBy; }
        }
        /// <summary>
        /// Formatted with the device name when its settings lack IP/DNS support.
        /// </summary>
        public static string Error_DeviceDoesntSupportIpOrDns
        {
            get { return Strings.Error_DeviceDoesntSupportIpOrDns; }
        }
        /// <summary>
        /// Formatted with the id or type text after its spaces are removed.
        /// </summary>
        public static string Error_ValueIsNotAValidDeviceIdOrDeviceType
        {
            get { return Strings.Error_ValueIsNotAValidDeviceIdOrDeviceType; }
        }
        public static string Error_FailedToConnectToTargetByIpOrDns
        {
            get { return Strings.Error_FailedToConnectToTargetByIpOrDns; }
        }
    }
} // namespace
