// Missing code of part 261 (not shipped with it), written for this build: the texts of the device-object driver's executors.
// Texts with {0}, {1} are format strings: callers fill them in.
using System.Drawing;

namespace PELTELOR.ElreVia.TestDriverDeviceObject
{
    internal static class Res
    {
        internal static string ErrorDeviceTypeNotFound => "No device description of this device type, id, version and module was found.";

        internal static string ErrorDeviceNotExists => "Device '{0}' does not exist.";

        internal static string ErrorInvalidTestConfig => "The configuration of the step is not valid.";

        internal static string ErrorChildDeviceNotFound => "Child device '{0}' not found.";

        internal static string ErrorPlugPosNotExists => "Plug position '{0}' does not exist.";

        internal static string ErrorUnexpectedException => "Unexpected error: {0}";

        internal static string Error_0IsNoDeviceObject => "'{0}' is no device object.";

        internal static string ErrorNoNumber => "'{0}' is no number.";

        internal static string ErrorNumberOutOfRange => "'{0}' is out of the range of {1}.";

        /// <summary>The picture of the button that takes the object selected in the project (a blank placeholder).</summary>
        internal static Image SelectedObject => new Bitmap(16, 16);
    }
}
