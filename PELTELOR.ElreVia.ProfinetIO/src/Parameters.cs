// Written for this build: part of the PROFINET IO plug-in's code that was not shipped with 026 (ids of its structured parameters).
namespace PELTELOR.ElreVia.ProfinetIO
{
    /// <summary>
    /// The ids of the structured parameters a PROFINET device's connector carries (its converted description). 1024 is the
    /// structure the device options read (structVersion, SharedDeviceSupported) and 1025 the device options themselves
    /// (SlaveOptionsModel); the module parameters' id is this build's, clear of those.
    /// </summary>
    internal static class Parameters
    {
        internal static class SlaveParameters
        {
            internal const long Id = 1024;
        }

        /// <summary>The parameters of the device's access point module (e.g. ModuleIdentNumber).</summary>
        internal static class ModuleParameters
        {
            internal const long Id = 1026;
        }
    }
}
