// Stand-in of the host (IDE core) type TargetDescriptionIdents: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia
{
    /// <summary>
    /// The identification a scanned target reported, as 247 and 261 read it from <see cref="ITargetDescription"/> (an
    /// extension member: the interface has implementers in the repository without it; in the root namespace, so that
    /// every caller below it sees it). A target that is an <see cref="ITargetDescription3"/> has it; another reported
    /// none (type and id 0).
    /// </summary>
    public static class TargetDescriptionIdents
    {
        static readonly TargetIdent s_none = new TargetIdent(0, 0, string.Empty);

        extension(ITargetDescription target)
        {
            public TargetIdent Ident
            {
                get { return (target as ITargetDescription3)?.Ident ?? s_none; }
            }
        }
    }
}
