/*
 * Classifies diagnosis devices by testing their DiagFBType, so callers can branch on whether a
 * device is unsupported, a device, a bus or a stack.
 */
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.DeviceIdentification;
using PELTELOR.ElreVia.DeviceObject.DeviceVersion;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.ApplicationComposerDeviceDiagnosis
{
    /// <summary>
    /// This class provides constants and helper functions for querying the diagnosis type of devices
    /// </summary>
    public static class DDH
    {
        public static string CONFIG_GLOBALS = "IoConfig_Globals";

        // Helpers

        public static bool IsNotSupported(IDiagDevice dev)
        {
            // Uses exact equality rather than a bit test like the helpers below, so only a type
            // whose whole value equals NotSupported matches.
            return dev.FBType == DiagFBType.NotSupported;
        }

        public static bool IsDevice(IDiagDevice dev)
        {
            // Bit test: a type carrying several flags, such as IDevice together with IBus, makes
            // more than one of these helpers return true.
            return (dev.FBType & DiagFBType.IDevice) > 0;
        }

        public static bool IsBus(IDiagDevice dev)
        {
            return (dev.FBType & DiagFBType.IBus) > 0;
        }

        public static bool IsStack(IDiagDevice dev)
        {
            return (dev.FBType & DiagFBType.IStack) > 0;
        }

    }
}
