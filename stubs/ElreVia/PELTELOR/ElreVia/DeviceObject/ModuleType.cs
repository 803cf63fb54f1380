// Stand-in of the host (IDE core) type ModuleType: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// Module types of connectors the host knows by name (as in the FDT integration's bus types: a PROFIBUS DP master's
    /// connector is 32, a slave's 33). (Members are added as callers name them.)
    /// </summary>
    public static class ModuleType
    {
        /// <summary>The bus connector of a PROFIBUS DP master.</summary>
        public const int PROFIBUS = 32;
    }
}
