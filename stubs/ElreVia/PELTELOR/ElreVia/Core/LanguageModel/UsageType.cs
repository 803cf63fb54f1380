// Stand-in of the host (IDE core) type UsageType: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Values of a register's use count (IRegister.Usage).</summary>
    public static class UsageType
    {
        /// <summary>The register is free.</summary>
        public const int unused = 0;
    }
}
