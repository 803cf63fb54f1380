/*
 * Forwards a fixed set of message strings from the Strings class in the TestDriverDevices
 * namespace, so code in this namespace can use them without its own resources. Each getter reads
 * the matching Strings property on every access and keeps no copy. Util shows how they are used:
 * some are passed to string.Format with arguments, and others go unformatted into
 * TestFailedException messages.
 */
using PELTELOR.ElreVia.TestDriverDevices;

namespace PELTELOR.ElreVia.TestDriverShared.DeviceObject
{
    /// <summary>
    /// Proxy class for localized resource strings.
    /// Reuse messages from TestDriverDevices plugin to do not have to care for localization manually.
    /// </summary>
    internal class SharedStrings
    {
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
        public static string Error_Device0DoesNotAllowDirectCommunication
        {
            get { return Strings.Error_Device0DoesNotAllowDirectCommunication; }
        }
        public static string Error_NotEnoughInstancesFoundWithTheTargetname0Only1Instances
        {
            get { return Strings.Error_NotEnoughInstancesFoundWithTheTargetname0Only1Instances; }
        }
        /// <summary>
        /// Util.FindGatewayByName passes this to string.Format with one argument, the gateway name
        /// it could not find, and throws the result in a TestFailedException.
        /// </summary>
        public static string Error_GatewayNotExists
        {
            get { return Strings.Error_GatewayNotExists; }
        }
        /// <summary>
        /// Util.ScanForTargets uses this text unformatted. It replaces any exception raised while
        /// connecting to the gateway or enumerating its devices.
        /// </summary>
        public static string Error_ScanningForDevices
        {
            get { return Strings.Error_ScanningForDevices; }
        }
        public static string Error_UnsupportedDeviceTrackingMode
        {
            get { return Strings.Error_UnsupportedDeviceTrackingMode; }
        }
        public static string Error_NoMatchingTargetFoundByIdOrTypeOrName
        {
            get { return Strings.Error_NoMatchingTargetFoundByIdOrTypeOrName; }
        }
        public static string Error_FailedToRetrieveIpOrDnsSpecfifiedBy
        {
            get { return Strings.Error_FailedToRetrieveIpOrDnsSpecfifiedBy; }
        }
        public static string Error_DeviceDoesntSupportIpOrDns
        {
            get { return Strings.Error_DeviceDoesntSupportIpOrDns; }
        }
        public static string Error_ValueIsNotAValidDeviceIdOrDeviceType
        {
            get { return Strings.Error_ValueIsNotAValidDeviceIdOrDeviceType; }
        }
        /// <summary>
        /// Util.TryResolveIpOrDnsAddress formats this with the raw host-and-port input and attaches
        /// the caught exception as the inner exception. For example, "host:99999" makes
        /// ushort.Parse overflow, and the caller sees this message.
        /// </summary>
        public static string Error_FailedToConnectToTargetByIpOrDns
        {
            get { return Strings.Error_FailedToConnectToTargetByIpOrDns; }
        }
    }
}
