// Stand-in of the host (IDE core) type IAccessInfo: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>How a cross reference accesses its symbol.</summary>
    public interface IAccessInfo
    {
        AccessFlag Access { get; }

        /// <summary>Where the access is.</summary>
        ISourcePosition Position { get; }
    }
}
