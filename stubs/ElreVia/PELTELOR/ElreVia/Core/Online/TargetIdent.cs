// Stand-in of the host (IDE core) type TargetIdent: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>The identification a target reports in a network scan (its device type, id and version).</summary>
    public class TargetIdent
    {
        public TargetIdent(long lType, long lId, string stVersion)
        {
            Type = lType;
            Id = lId;
            Version = stVersion;
        }

        public long Type { get; }

        public long Id { get; }

        public string Version { get; }
    }
}
