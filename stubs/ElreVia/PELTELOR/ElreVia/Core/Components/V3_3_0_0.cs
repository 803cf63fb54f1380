// Stand-in of the host (IDE core) type V3_3_0_0: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Components
{
    /// <summary>The host version 3.3.0.0, as persistent classes name it in their StorageVersion.</summary>
    public static class V3_3_0_0
    {
        public const string Version = "3.3.0.0";
    }
}
