// Stand-in half of the host's online script driver plug-in (type Resources): compiled into part 159 beside its
// script object files, a plain replacement so the part compiles and runs; not the real host.
namespace PELTELOR.ElreVia.ScriptDriverOnline
{
    /// <summary>The texts of the online script driver.</summary>
    internal static class Resources
    {
        internal static string NoPrimaryProjectLoaded
        {
            get { return "No primary project is loaded."; }
        }

        internal static string NoApplicationIsCurrentlyActive
        {
            get { return "No application is currently active."; }
        }

        internal static string Error_TrustCertParamDeviceObjectIsNotDeviceObject
        {
            get { return "The given object is not a device object."; }
        }

        internal static string Error_TrustCertDeviceObjectDoesNotImplementIDeviceObject2
        {
            get { return "The device object does not implement IDeviceObject2."; }
        }

        internal static string Error_TrustCertMissingNodeName
        {
            get { return "No node name is given and the device has no scanned device name."; }
        }

        internal static string Error_TrustCertTlsCommValidatorDoesNotSupportITlsCommunicationValidator3
        {
            get { return "The TLS communication validator of the device does not support trust interceptors."; }
        }
    }
}
