// Stand-in of the host (IDE core) type ScanInformationTargets: a plain replacement so the parts compile and run; not the real host.
using System.Reflection;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>The target of a scanned device as the parts read it, as extension members (the interface has implementers without them).</summary>
    public static class ScanInformationTargets
    {
        static object Get(IScanInformation info, string name)
        {
            return info?.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance)?.GetValue(info);
        }

        extension(IScanInformation info)
        {
            /// <summary>The target id (hex digits) the device reports; empty when not known.</summary>
            public string TargetID => Get(info, "TargetID") as string ?? string.Empty;

            /// <summary>The target type the device reports; empty when not known.</summary>
            public string TargetType => Get(info, "TargetType")?.ToString() ?? string.Empty;

            /// <summary>The target version the device reports; empty when not known.</summary>
            public string TargetVersion => Get(info, "TargetVersion")?.ToString() ?? string.Empty;
        }
    }
}
