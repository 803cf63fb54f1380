// Stand-in of the host (IDE core) type DeviceStates: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.PInvoke
{
    /// <summary>
    /// The run-time state bits of a device module under the names 247 reads them by; they are the bits of
    /// <see cref="RuntimeStatus"/> (the names 265 reads), one for one: the first four are set when the state is
    /// missing (no driver, no module, no configuration, not running), the last three when the module reports it.
    /// </summary>
    public static class DeviceStates
    {
        public const RuntimeStatus NoDriverFound = RuntimeStatus.NoDriver;
        public const RuntimeStatus ModuleFound = RuntimeStatus.NoModule;
        public const RuntimeStatus ModuleConfigured = RuntimeStatus.NoConfiguration;
        public const RuntimeStatus ModuleRunning = RuntimeStatus.ModuleNotRunning;
        public const RuntimeStatus BusNoError = RuntimeStatus.HasBusError;
        public const RuntimeStatus ModuleNoError = RuntimeStatus.HasModuleError;
        public const RuntimeStatus ModuleDiagnosisAvail = RuntimeStatus.HasDiagnosisStatus;
    }
}
