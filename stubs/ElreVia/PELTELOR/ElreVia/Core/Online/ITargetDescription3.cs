// Stand-in of the host (IDE core) type ITargetDescription3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>A target of a network scan with the identification it reported.</summary>
    public interface ITargetDescription3 : ITargetDescription2
    {
        TargetIdent Ident { get; }
    }
}
